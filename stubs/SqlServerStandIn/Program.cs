// A stand-in for SQL Server, for running the setup where no SQL Server can be had.
// Usage: SqlServerStandIn <port> <folder>; each database is the SQLite file <folder>/<name>.db.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: SqlServerStandIn <port> <folder>");
                return 2;
            }
            using (var server = new TdsServer(port, args[1]))
            {
                server.Start();
                Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{server.Port}, databases in {args[1]}.");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
