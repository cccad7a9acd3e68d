// A stand-in for SQL Server: accepts TDS connections on 127.0.0.1 and serves each in a thread.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public sealed class TdsServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;

        /// <summary>
        /// Port 0 takes a free port; Port tells which once started.
        /// </summary>
        public TdsServer(int port, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(this.folder);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => new TdsSession(client, folder).Run()) { IsBackground = true }.Start();
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
