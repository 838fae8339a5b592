// SQL Server 的替身（stand-in for SQL Server）：只为测试和示例而写，不是 SQL Server。
// 在 127.0.0.1 上讲 System.Data.SqlClient 所需的那一小部分 TDS，
// 把每条语句原样连同按名绑定的参数交给内存中的 SQLite 数据库执行。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    public class TdsServer
    {
        private static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private readonly TcpListener listener;

        /// <summary>
        /// 用法：SqlServer PORT schema.sql
        /// </summary>
        public static void Main(string[] args)
        {
            new TdsServer(int.Parse(args[0]), args[1]);
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 建库、执行建表脚本并开始监听
        /// </summary>
        public TdsServer(int port, string schemaFile)
        {
            db.Open();
            SqliteCommand com = db.CreateCommand();
            // This stub rewrites the T-SQL identity column to SQLite's integer primary key; SQL
            // Server accepts the script as written.
            com.CommandText = File.ReadAllText(schemaFile).Replace("int identity(1,1) primary key", "integer primary key", StringComparison.OrdinalIgnoreCase);
            com.ExecuteNonQuery();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client.GetStream()));
                }
            });
        }

        private void Serve(NetworkStream stream)
        {
            using (stream)
            {
                byte[] msg;
                while ((msg = ReadMessage(stream, out byte type)) != null)
                {
                    MemoryStream reply = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(reply);
                    if (type == 0x12)
                    {
                        // PRELOGIN：版本与加密（NOT_SUP）
                        w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
                    }
                    else if (type == 0x10)
                    {
                        // LOGIN7：ENVCHANGE 排序规则，LOGINACK，DONE
                        w.Write((byte)0xE3);
                        w.Write((short)8);
                        w.Write(new byte[] { 7, 5 });
                        w.Write(collation);
                        w.Write((byte)0);
                        w.Write((byte)0xAD);
                        w.Write((short)18);
                        w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                        WriteBVarChar(w, "stub");
                        w.Write(new byte[] { 1, 0, 0, 0 });
                        // This stub accepts any login without reading the name or password, unlike
                        // SQL Server, which rejects a login it does not know.
                        WriteDone(w, 0, 0, 0);
                    }
                    else if (type == 0x01 || type == 0x03)
                    {
                        int p = BitConverter.ToInt32(msg, 0);
                        if (type == 0x01)
                        {
                            // The batch text goes to SQLite unchanged, so statements run in
                            // SQLite's dialect, not T-SQL as on SQL Server.
                            Execute(w, Encoding.Unicode.GetString(msg, p, msg.Length - p), new List<KeyValuePair<string, object>>());
                        }
                        else
                        {
                            ExecuteRpc(w, msg, p + 6);
                        }
                    }
                    Send(stream, reply.ToArray());
                }
            }
        }

        /// <summary>
        /// sp_executesql：语句、参数声明，然后是按名的字符串参数
        /// </summary>
        private void ExecuteRpc(BinaryWriter w, byte[] msg, int p)
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            while (p < msg.Length)
            {
                string name = Encoding.Unicode.GetString(msg, p + 1, 2 * msg[p]);
                p += 1 + 2 * msg[p] + 2;
                int max = BitConverter.ToUInt16(msg, p);
                p += 7;
                object value = DBNull.Value;
                if (max == 0xFFFF)
                {
                    long total = BitConverter.ToInt64(msg, p);
                    p += 8;
                    if (total != -1)
                    {
                        MemoryStream text = new MemoryStream();
                        int chunk;
                        while ((chunk = BitConverter.ToInt32(msg, p)) != 0)
                        {
                            text.Write(msg, p + 4, chunk);
                            p += 4 + chunk;
                        }
                        p += 4;
                        value = Encoding.Unicode.GetString(text.ToArray());
                    }
                }
                else
                {
                    int length = BitConverter.ToUInt16(msg, p);
                    p += 2;
                    if (length != 0xFFFF)
                    {
                        value = Encoding.Unicode.GetString(msg, p, length);
                        p += length;
                    }
                }
                values.Add(new KeyValuePair<string, object>(name, value));
            }
            Execute(w, (string)values[0].Value, values.GetRange(2, values.Count - 2));
        }

        /// <summary>
        /// 交给 SQLite 执行，结果以 nvarchar(max) 列返回
        /// </summary>
        private void Execute(BinaryWriter w, string sql, List<KeyValuePair<string, object>> values)
        {
            lock (db)
            {
                try
                {
                    SqliteCommand com = db.CreateCommand();
                    com.CommandText = sql;
                    foreach (KeyValuePair<string, object> value in values)
                    {
                        com.Parameters.AddWithValue(value.Key, value.Value);
                    }
                    using (SqliteDataReader sdr = com.ExecuteReader())
                    {
                        if (sdr.FieldCount == 0)
                        {
                            WriteDone(w, 0x10, 0, sdr.RecordsAffected);
                            return;
                        }
                        w.Write((byte)0x81);
                        w.Write((short)sdr.FieldCount);
                        for (int i = 0; i < sdr.FieldCount; i++)
                        {
                            // SQL Server describes each column with its own type; this stub
                            // declares every column as text, so numbers and decimals reach the
                            // client as invariant-culture strings.
                            w.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0xFF, 0xFF });
                            w.Write(collation);
                            WriteBVarChar(w, sdr.GetName(i));
                        }
                        long rows = 0;
                        for (; sdr.Read(); rows++)
                        {
                            w.Write((byte)0xD1);
                            for (int i = 0; i < sdr.FieldCount; i++)
                            {
                                if (sdr.IsDBNull(i))
                                {
                                    w.Write(-1L);
                                    continue;
                                }
                                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(sdr.GetValue(i), CultureInfo.InvariantCulture));
                                w.Write((long)text.Length);
                                if (text.Length > 0)
                                {
                                    w.Write(text.Length);
                                    w.Write(text);
                                }
                                w.Write(0);
                            }
                        }
                        WriteDone(w, 0x10, 0xC1, rows);
                    }
                }
                catch (SqliteException ex)
                {
                    string server = "stub";
                    w.Write((byte)0xAA);
                    w.Write((short)(4 + 1 + 1 + 2 + 2 * ex.Message.Length + 1 + 2 * server.Length + 1 + 4));
                    // The error number sent is SQLite's error code, not a SQL Server error number.
                    w.Write(ex.SqliteErrorCode);
                    w.Write(new byte[] { 1, 16 });
                    w.Write((short)ex.Message.Length);
                    w.Write(Encoding.Unicode.GetBytes(ex.Message));
                    WriteBVarChar(w, server);
                    w.Write((byte)0);
                    w.Write(1);
                    WriteDone(w, 0x02, 0, 0);
                }
            }
        }

        private static void WriteBVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void WriteDone(BinaryWriter w, short status, short command, long count)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        /// <summary>
        /// 读一条消息：把多个包（状态 0x04…，最后一个 0x01）连起来
        /// </summary>
        private static byte[] ReadMessage(NetworkStream stream, out byte type)
        {
            MemoryStream msg = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            try
            {
                do
                {
                    stream.ReadExactly(header);
                    type = header[0];
                    byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                    stream.ReadExactly(body);
                    msg.Write(body);
                }
                while ((header[1] & 0x01) == 0);
            }
            catch (IOException)
            {
                return null;
            }
            return msg.ToArray();
        }

        /// <summary>
        /// 回复分成至多 4096 字节的包
        /// </summary>
        private static void Send(NetworkStream stream, byte[] data)
        {
            int p = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(4096 - 8, data.Length - p);
                bool last = p + n == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 });
                stream.Write(data, p, n);
                p += n;
            }
            while (p < data.Length);
        }
    }
}
