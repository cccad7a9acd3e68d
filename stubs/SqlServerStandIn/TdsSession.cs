// A stand-in for SQL Server: one client connection, spoken in TDS 7.4 as System.Data.SqlClient uses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class TdsSession
    {
        private const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E;
        /// <summary>
        /// Replies are always cut into packets of at most 4096 bytes and the login sends no
        /// packet-size change, unlike SQL Server, which agrees a packet size with the client.
        /// </summary>
        private const int PacketSize = 4096;

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly SqlEngine engine;
        private long transactionId;

        public TdsSession(TcpClient client, string folder)
        {
            this.client = client;
            client.NoDelay = true;
            stream = client.GetStream();
            engine = new SqlEngine(folder);
        }

        public void Run()
        {
            try
            {
                while (ReadMessage(out var type, out var status, out var payload))
                {
                    var reply = new TokenWriter();
                    // A request on a connection taken back from the pool starts a fresh session.
                    if ((status & 0x08) != 0 && !Guard(reply, engine.Reset))
                    {
                        Send(reply, 0x04);
                        continue;
                    }
                    switch (type)
                    {
                        case PreLogin: SendPreLogin(); continue;
                        case Login7: DoLogin(payload, reply); break;
                        case SqlBatch: DoBatch(payload, reply); break;
                        case Rpc: DoRpc(payload, reply); break;
                        case TransactionManager: DoTransaction(payload, reply); break;
                        // Only a DONE with the attention bit is sent: each request here runs to
                        // the end before the next packet is read, so nothing is cancelled, unlike
                        // SQL Server, which stops the running request.
                        case Attention: reply.Done(0xFD, 0x20, 0, 0); break;
                        default: return;
                    }
                    Send(reply, 0x04);
                }
            }
            catch (Exception)
            {
                // A broken or unexpected request ends this connection only.
            }
            finally
            {
                engine.Dispose();
                client.Dispose();
            }
        }

        private bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            var body = new MemoryStream();
            type = status = 0;
            var header = new byte[8];
            for (var first = true; ; first = false)
            {
                if (!ReadExactly(header))
                {
                    payload = null;
                    return false;
                }
                if (first)
                {
                    type = header[0];
                    status = header[1];
                }
                var data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(data))
                {
                    payload = null;
                    return false;
                }
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    payload = body.ToArray();
                    return true;
                }
            }
        }

        private bool ReadExactly(byte[] buffer)
        {
            for (var read = 0; read < buffer.Length;)
            {
                var n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void Send(TokenWriter message, byte type)
        {
            var data = message.ToArray();
            var offset = 0;
            do
            {
                var length = Math.Min(PacketSize - 8, data.Length - offset);
                var last = offset + length == data.Length;
                var packet = new byte[length + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                // Every packet carries id 1, where SQL Server counts packet ids up modulo 256.
                packet[6] = 1;
                Array.Copy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Version 16.0.1000, no encryption, no MARS.
        /// </summary>
        private void SendPreLogin()
        {
            var reply = new TokenWriter();
            reply.Bytes(0x00, 0x00, 0x1A, 0x00, 0x06, 0x01, 0x00, 0x20, 0x00, 0x01, 0x02, 0x00, 0x21, 0x00, 0x01,
                0x03, 0x00, 0x22, 0x00, 0x00, 0x04, 0x00, 0x22, 0x00, 0x01, 0xFF,
                0x10, 0x00, 0x03, 0xE8, 0x00, 0x00, 0x02, 0x00, 0x00);
            Send(reply, 0x04);
        }

        /// <summary>
        /// Any user and password are let in; Windows authentication is not offered, and the
        /// database named in the login must exist.
        /// </summary>
        private void DoLogin(byte[] payload, TokenWriter reply)
        {
            if ((payload[25] & 0x80) != 0)
            {
                reply.Error(18452, "Login failed. The stand-in does not offer Windows authentication.");
                reply.Done(0xFD, 0x02, 0, 0);
                return;
            }
            var offset = BitConverter.ToUInt16(payload, 68);
            var length = BitConverter.ToUInt16(payload, 70);
            var database = Encoding.Unicode.GetString(payload, offset, length * 2);
            if (!Guard(reply, () => engine.Login(database)))
            {
                return;
            }
            reply.DatabaseChange(engine.Database);
            reply.Bytes(0xE3, 0x08, 0x00, 0x07, 0x05, 0x09, 0x04, 0xD0, 0x00, 0x34, 0x00);
            var program = "SQL Server stand-in";
            reply.Byte(0xAD);
            reply.UShort(1 + 4 + 1 + program.Length * 2 + 4);
            reply.Bytes(0x01, 0x74, 0x00, 0x00, 0x04);
            reply.BVarChar(program);
            reply.Bytes(0x10, 0x00, 0x03, 0xE8);
            reply.Done(0xFD, 0, 0, 0);
        }

        private void DoBatch(byte[] payload, TokenWriter reply)
        {
            var headers = BitConverter.ToInt32(payload, 0);
            var text = Encoding.Unicode.GetString(payload, headers, payload.Length - headers);
            Execute(text, new Dictionary<string, object>(), reply, false);
        }

        /// <summary>
        /// sp_executesql: the statement, the declarations, then the parameters.
        /// </summary>
        private void DoRpc(byte[] payload, TokenWriter reply)
        {
            var reader = new ParameterReader(payload, BitConverter.ToInt32(payload, 0));
            List<KeyValuePair<string, object>> parameters;
            try
            {
                parameters = reader.ReadProcedureCall();
            }
            catch (StandInException ex)
            {
                Fail(ex, reply, true);
                return;
            }
            var text = (string)parameters[0].Value;
            var values = new Dictionary<string, object>();
            // The declarations at index 1 are skipped, so each value keeps the type the reader
            // gave it, unlike SQL Server, which converts each parameter to its declared type.
            for (var i = 2; i < parameters.Count; i++)
            {
                values[parameters[i].Key] = parameters[i].Value;
            }
            Execute(text, values, reply, true);
        }

        private void Execute(string text, Dictionary<string, object> parameters, TokenWriter reply, bool rpc)
        {
            var done = rpc ? (byte)0xFF : (byte)0xFD;
            var database = engine.Database;
            try
            {
                foreach (var result in engine.Execute(text, parameters))
                {
                    if (result.Columns != null)
                    {
                        reply.Result(result.Columns, result.Rows);
                    }
                    reply.Done(done, 0x11, 0xC1, result.RowCount);
                }
                if (engine.Database != database)
                {
                    reply.DatabaseChange(engine.Database, database);
                }
                if (rpc)
                {
                    reply.Bytes(0x79, 0, 0, 0, 0);
                    reply.Done(0xFE, 0, 0xE0, 0);
                }
                else
                {
                    reply.Done(0xFD, 0, 0xC3, 0);
                }
            }
            catch (StandInException ex)
            {
                Fail(ex, reply, rpc);
            }
        }

        private static void Fail(StandInException ex, TokenWriter reply, bool rpc)
        {
            reply.Error(ex.Number, ex.Message);
            if (rpc)
            {
                reply.Done(0xFF, 0x03, 0xE0, 0);
                reply.Bytes(0x79, 0, 0, 0, 0);
                reply.Done(0xFE, 0x02, 0xE0, 0);
            }
            else
            {
                reply.Done(0xFD, 0x02, 0xC1, 0);
            }
        }

        /// <summary>
        /// Begin (5), commit (7) and rollback (8), each answered with its transaction change.
        /// </summary>
        private void DoTransaction(byte[] payload, TokenWriter reply)
        {
            var request = BitConverter.ToUInt16(payload, BitConverter.ToInt32(payload, 0));
            var old = transactionId;
            switch (request)
            {
                case 5:
                    if (!Guard(reply, engine.Begin))
                    {
                        return;
                    }
                    transactionId = old + 1;
                    reply.Bytes(0xE3, 0x0B, 0x00, 0x08, 0x08);
                    reply.Long(transactionId);
                    reply.Byte(0x00);
                    break;
                case 7:
                case 8:
                    if (!Guard(reply, request == 7 ? (Action)engine.Commit : engine.Rollback))
                    {
                        return;
                    }
                    reply.Bytes(0xE3, 0x0B, 0x00, (byte)(request == 7 ? 0x09 : 0x0A), 0x00, 0x08);
                    reply.Long(old);
                    break;
                default:
                    // Savepoints (9) and the other requests SQL Server accepts, such as promote,
                    // are refused here with error 50000.
                    reply.Error(50000, "Transaction request " + request + " is not supported.");
                    reply.Done(0xFD, 0x02, 0, 0);
                    return;
            }
            reply.Done(0xFD, 0, 0, 0);
        }

        /// <summary>
        /// Runs one step; a failure is written as an error with its final DONE.
        /// </summary>
        private static bool Guard(TokenWriter reply, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (StandInException ex)
            {
                reply.Error(ex.Number, ex.Message);
                reply.Done(0xFD, 0x02, 0, 0);
                return false;
            }
        }
    }
}
