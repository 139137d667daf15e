// Stand-in for Microsoft SQL Server (not on these machines), as far as the project's System.Data.SqlClient
// calls reach it: a TDS 7.4 listener on 127.0.0.1 that answers pre-login (no encryption) and login, runs SQL
// batches, sp_executesql and the transaction requests of SqlTransaction. The work is handed on to the local
// PostgreSQL (one PostgreSQL database per SQL Server database name, lower case); TSqlBatch runs the control
// statements and TSqlRewriter rewrites the others into PostgreSQL. Results go back as TDS tokens (column
// metadata, rows, done); PostgreSQL errors go back as error tokens, so the client raises SqlException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServer
{
    /// <summary>
    /// Accepts TDS clients and serves each one on its own background thread until the client
    /// disconnects or the server is disposed. The constructor starts the listener and an accept
    /// thread. Every accepted client becomes a TdsSession, which stays in a locked list until the
    /// session removes itself through Closed. A session joins packets until the end-of-message bit
    /// is set, dispatches on the message type and sends the reply built in a TdsWriter, cut into
    /// packets. TdsReader and TdsWriter handle the little-endian fields, and Dispose stops the
    /// listener and closes the sessions still open.
    /// </summary>
    public class TdsServer : IDisposable
    {
        private readonly TcpListener m_listener;
        private readonly string m_postgres;
        private readonly List<TdsSession> m_sessions = new List<TdsSession>();
        private volatile bool m_stopped;

        /// <summary>Listens on 127.0.0.1:port (0: a free port) and hands the work on to the PostgreSQL
        /// server of the Npgsql connection string (its user must be allowed to create databases).</summary>
        public TdsServer(int port, string postgresConnectionString)
        {
            m_postgres = postgresConnectionString;
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "TDS listener" }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        /// <summary>An SqlClient connection string to this server and the given database.</summary>
        public string ConnectionString(string database)
        {
            return string.Format("Data Source=127.0.0.1,{0};Initial Catalog={1};User ID=sa;Password=sa;Connect Timeout=15", Port, database);
        }

        /// <summary>Npgsql connection string of the PostgreSQL database that stands for an SQL Server database.</summary>
        public string PostgresConnectionString(string database)
        {
            var builder = new NpgsqlConnectionStringBuilder(m_postgres)
            {
                Database = string.IsNullOrEmpty(database) ? "master" : database.ToLowerInvariant(),
                Pooling = false,
                SearchPath = "dbo,public"
            };
            return builder.ToString();
        }

        private void Accept()
        {
            while (!m_stopped)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var session = new TdsSession(this, client);
                lock (m_sessions)
                    m_sessions.Add(session);
                new Thread(session.Run) { IsBackground = true, Name = "TDS session" }.Start();
            }
        }

        internal void Closed(TdsSession session)
        {
            lock (m_sessions)
                m_sessions.Remove(session);
        }

        public void Dispose()
        {
            m_stopped = true;
            m_listener.Stop();
            lock (m_sessions)
            {
                foreach (TdsSession session in m_sessions.ToArray())
                    session.Close();
            }
        }
    }

    /// <summary>One client connection: its TDS messages and its PostgreSQL connection.</summary>
    internal class TdsSession
    {
        private const int PacketSize = 4096;
        private readonly TdsServer m_server;
        private readonly TcpClient m_client;
        private readonly Stream m_stream;
        private readonly TSqlBatch m_batch;

        public TdsSession(TdsServer server, TcpClient client)
        {
            m_server = server;
            m_client = client;
            m_stream = client.GetStream();
            m_batch = new TSqlBatch(server);
        }

        public void Close()
        {
            try { m_client.Close(); } catch (Exception) { }
            m_batch.Close();
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while (ReadMessage(out type, out message))
                {
                    var output = new TdsWriter();
                    switch (type)
                    {
                        case 0x12: PreLogin(output); break;
                        case 0x10: Login(message, output); break;
                        case 0x01: m_batch.RunBatch(new TdsReader(message, true).ReadRest(), output); break;
                        case 0x03: m_batch.RunRpc(new TdsReader(message, true), output); break;
                        case 0x0E: m_batch.RunTransactionRequest(new TdsReader(message, true), output); break;
                        // An attention is read only after the previous request has fully run on
                        // this single session thread, so nothing is cancelled and only the
                        // acknowledging DONE goes back, whereas SQL Server stops the request that
                        // is still running.
                        case 0x06: output.Done(0x0020, 0, 0); break;
                        default: throw new InvalidDataException("TDS message type " + type);
                    }
                    Send(output);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
            catch (Exception e)
            {
                // A session's failure ends that session only, as a server's would.
                Console.Error.WriteLine("SqlServer stand-in: session ended: " + e);
            }
            finally
            {
                Close();
                m_server.Closed(this);
            }
        }

        private bool ReadMessage(out byte type, out byte[] message)
        {
            var body = new MemoryStream();
            type = 0;
            message = null;
            while (true)
            {
                byte[] header = ReadExactly(8);
                if (header == null)
                    return false;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] data = ReadExactly(length - 8);
                if (data == null)
                    return false;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                    break;
            }
            message = body.ToArray();
            return true;
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = m_stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        private void Send(TdsWriter output)
        {
            byte[] data = output.ToArray();
            int offset = 0;
            byte packetId = 1;
            do
            {
                int chunk = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + chunk >= data.Length;
                var packet = new byte[chunk + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((chunk + 8) >> 8);
                packet[3] = (byte)(chunk + 8);
                // The SPID bytes of every header stay zero here, whereas SQL Server puts the
                // session's id in them.
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, chunk);
                m_stream.Write(packet, 0, packet.Length);
                offset += chunk;
            } while (offset < data.Length);
            m_stream.Flush();
        }

        private static void PreLogin(TdsWriter output)
        {
            // VERSION, ENCRYPTION (2 = not supported: the whole session, login included, stays plain), MARS off.
            byte[][] options = { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                output.Byte(tokens[i]);
                output.UShortBE(offset);
                output.UShortBE(options[i].Length);
                offset += options[i].Length;
            }
            output.Byte(0xFF);
            foreach (byte[] option in options)
                output.Bytes(option);
        }

        private void Login(byte[] message, TdsWriter output)
        {
            // Only the database name is read from the LOGIN7 record: user name and password are
            // never checked, and a login fails only when the PostgreSQL side cannot be opened,
            // unlike SQL Server, which authenticates the credentials.
            var reader = new TdsReader(message, false);
            int databaseOffset = reader.UShortAt(68);
            int databaseLength = reader.UShortAt(70);
            string database = Encoding.Unicode.GetString(message, databaseOffset, databaseLength * 2);
            if (database.Length == 0)
                database = "master";
            try
            {
                if (!m_batch.Open(database, output))
                    return;
            }
            catch (NpgsqlException e)
            {
                output.Error(18456, 1, 14, "Login failed: " + e.Message, 1);
                output.Done(0x0002, 0, 0);
                return;
            }
            output.EnvChange(1, database, "master");
            output.EnvChangeCollation();
            // The packet size is always reported as 4096, whatever the client asked for in its
            // login, whereas SQL Server grants the size the client requested.
            output.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            // LOGINACK: SQL interface, TDS 7.4, program name and version.
            var ack = new TdsWriter();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("Microsoft SQL Server");
            ack.Bytes(new byte[] { 12, 0, 0x07, 0xD0 });
            output.Byte(0xAD);
            output.UShort(ack.Length);
            output.Bytes(ack.ToArray());
            output.Done(0, 0, 0);
        }
    }

    /// <summary>Reads the little-endian fields of a TDS message.</summary>
    internal class TdsReader
    {
        private readonly byte[] m_data;
        public int Position;

        /// <summary>skipHeaders: the message starts with ALL_HEADERS (batch, RPC, transaction request).</summary>
        public TdsReader(byte[] data, bool skipHeaders)
        {
            m_data = data;
            if (skipHeaders && data.Length >= 4)
                Position = BitConverter.ToInt32(data, 0);
        }

        public bool AtEnd
        {
            get { return Position >= m_data.Length; }
        }

        public int UShortAt(int offset)
        {
            return m_data[offset] | (m_data[offset + 1] << 8);
        }

        public byte Byte()
        {
            return m_data[Position++];
        }

        public int UShort()
        {
            int value = UShortAt(Position);
            Position += 2;
            return value;
        }

        public int Int()
        {
            int value = BitConverter.ToInt32(m_data, Position);
            Position += 4;
            return value;
        }

        public long Long()
        {
            long value = BitConverter.ToInt64(m_data, Position);
            Position += 8;
            return value;
        }

        public byte[] Bytes(int count)
        {
            var result = new byte[count];
            Buffer.BlockCopy(m_data, Position, result, 0, count);
            Position += count;
            return result;
        }

        public string Unicode(int chars)
        {
            string value = Encoding.Unicode.GetString(m_data, Position, chars * 2);
            Position += chars * 2;
            return value;
        }

        public string BVarChar()
        {
            return Unicode(Byte());
        }

        public string UsVarChar()
        {
            return Unicode(UShort());
        }

        public string ReadRest()
        {
            return Unicode((m_data.Length - Position) / 2);
        }

        /// <summary>A partially length-prefixed value: total length, then chunks up to a zero chunk; null if the total is all ones.</summary>
        public byte[] Plp()
        {
            long total = Long();
            if (total == -1)
                return null;
            var result = new MemoryStream();
            int chunk;
            while ((chunk = Int()) != 0)
                result.Write(Bytes(chunk), 0, chunk);
            return result.ToArray();
        }
    }

    /// <summary>Builds the token stream of a TDS response.</summary>
    internal class TdsWriter
    {
        // Latin1_General_CI_AS, as the server and column collation.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly MemoryStream m_data = new MemoryStream();

        public int Length
        {
            get { return (int)m_data.Length; }
        }

        public byte[] ToArray()
        {
            return m_data.ToArray();
        }

        public void Byte(int value) { m_data.WriteByte((byte)value); }
        public void Bytes(byte[] value) { m_data.Write(value, 0, value.Length); }
        public void UShort(int value) { Byte(value); Byte(value >> 8); }
        public void UShortBE(int value) { Byte(value >> 8); Byte(value); }
        public void Int(int value) { Bytes(BitConverter.GetBytes(value)); }
        public void Long(long value) { Bytes(BitConverter.GetBytes(value)); }

        public void BVarChar(string value)
        {
            Byte(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void UsVarChar(string value)
        {
            UShort(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            Byte(0xE3);
            UShort(3 + 2 * (newValue.Length + oldValue.Length));
            Byte(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void EnvChangeCollation()
        {
            Byte(0xE3);
            UShort(3 + Collation.Length);
            Byte(7);
            Byte(Collation.Length);
            Bytes(Collation);
            Byte(0);
        }

        /// <summary>Begin (8), commit (9) or rollback (10) of a transaction, with its 8-byte descriptor.</summary>
        public void EnvChangeTransaction(int type, long descriptor)
        {
            Byte(0xE3);
            UShort(11);
            Byte(type);
            if (type == 8)
            {
                Byte(8);
                Long(descriptor);
                Byte(0);
            }
            else
            {
                Byte(0);
                Byte(8);
                Long(descriptor);
            }
        }

        public void Done(int status, int command, long rowCount)
        {
            Done(0xFD, status, command, rowCount);
        }

        public void Done(int token, int status, int command, long rowCount)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(rowCount);
        }

        public void Error(int number, int state, int severity, string message, int line)
        {
            var body = new TdsWriter();
            body.Int(number);
            body.Byte(state);
            body.Byte(severity);
            body.UsVarChar(message);
            body.BVarChar("SqlServer");
            body.BVarChar("");
            body.Int(line);
            Byte(0xAA);
            UShort(body.Length);
            Bytes(body.ToArray());
        }

        public void Plp(byte[] value)
        {
            if (value == null)
            {
                Long(-1);
                return;
            }
            Long(value.Length);
            if (value.Length > 0)
            {
                Int(value.Length);
                Bytes(value);
            }
            Int(0);
        }
    }
}
