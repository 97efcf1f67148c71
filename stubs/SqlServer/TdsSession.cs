// Stand-in for SQL Server: one client connection speaking TDS 7.4 (prelogin without TLS, login, SQL
// batches and sp_executesql RPCs). Each request runs on this connection's own PostgreSQL connection,
// to the database named in the login, and is answered with rowsets, row counts or errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    internal class TdsSession
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private NpgsqlConnection postgres;
        private int packetSize = 4096;

        public TdsSession(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] body;
                while ((body = ReadMessage(out type)) != null)
                {
                    // Only prelogin, login, SQL batch and RPC messages are answered; any other
                    // type, such as an attention that cancels a request, is read and dropped with
                    // none of the reply SQL Server sends.
                    switch (type)
                    {
                        case 0x12:
                            Send(Prelogin());
                            break;
                        case 0x10:
                            Send(Login(body));
                            break;
                        case 0x01:
                            Send(Execute(Encoding.Unicode.GetString(body, BitConverter.ToInt32(body, 0), body.Length - BitConverter.ToInt32(body, 0)), new List<NpgsqlParameter>()));
                            break;
                        case 0x03:
                            Send(Rpc(body));
                            break;
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (postgres != null)
                {
                    postgres.Dispose();
                }
                client.Close();
            }
        }

        // A message is one or more packets; the last has the end-of-message bit (0x01) set.
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(header))
                {
                    return null;
                }
                type = header[0];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(data))
                {
                    return null;
                }
                message.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            int chunk = packetSize - 8;
            byte id = 1;
            for (int offset = 0; offset < payload.Length || offset == 0; offset += chunk)
            {
                int length = Math.Min(chunk, payload.Length - offset);
                bool last = offset + length >= payload.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = id++;
                Buffer.BlockCopy(payload, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last)
                {
                    break;
                }
            }
        }

        // VERSION, ENCRYPTION (not supported, so the client skips TLS), INSTOPT, THREADID, MARS.
        private static byte[] Prelogin()
        {
            return new byte[]
            {
                0x00, 0, 26, 0, 6,
                0x01, 0, 32, 0, 1,
                0x02, 0, 33, 0, 1,
                0x03, 0, 34, 0, 0,
                0x04, 0, 34, 0, 1,
                0xFF,
                0x10, 0x00, 0x03, 0xE8, 0x00, 0x00,
                0x02,
                0x00,
                0x00,
            };
        }

        private byte[] Login(byte[] body)
        {
            // No user name or password is checked: the login succeeds whenever PostgreSQL, as the
            // postgres user, opens the database named here, where SQL Server would authenticate
            // the login.
            string database = Encoding.Unicode.GetString(body, BitConverter.ToUInt16(body, 68), BitConverter.ToUInt16(body, 70) * 2);
            TokenWriter tokens = new TokenWriter();
            try
            {
                postgres = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Database=" + database.ToLowerInvariant());
                postgres.Open();
            }
            catch (Exception ex)
            {
                tokens.Error(ex.Message);
                tokens.Done(0x02, 0, 0);
                return tokens.ToArray();
            }
            tokens.EnvChange(1, database, "master");
            tokens.Bytes(0xE3, 0x08, 0x00, 0x07, 0x05).Bytes(Collation).Bytes(0x00);
            MemoryStream ack = new MemoryStream();
            ack.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 }, 0, 5);
            byte[] name = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            ack.WriteByte((byte)(name.Length / 2));
            ack.Write(name, 0, name.Length);
            ack.Write(new byte[] { 0x10, 0x00, 0x03, 0xE8 }, 0, 4);
            tokens.Bytes(0xAD).UShort((int)ack.Length).Bytes(ack.ToArray());
            // The packet size is always set to 8000, whatever size the client asked for in its
            // login, where SQL Server takes the requested size.
            tokens.EnvChange(4, "8000", "4096");
            tokens.Done(0, 0, 0);
            packetSize = 8000;
            return tokens.ToArray();
        }

        // sp_executesql: @stmt, @params (the declarations, not needed here), then the values by name.
        private byte[] Rpc(byte[] body)
        {
            RpcReader reader = new RpcReader(body, BitConverter.ToInt32(body, 0));
            // The procedure's name or number is passed over unread, so every RPC runs as
            // sp_executesql, whichever procedure the client called.
            reader.SkipProcedure();
            string statement = (string)reader.NextParameter().Value;
            reader.NextParameter();
            List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
            while (!reader.AtEnd)
            {
                parameters.Add(reader.NextParameter());
            }
            return Execute(statement, parameters);
        }

        private byte[] Execute(string sql, List<NpgsqlParameter> parameters)
        {
            TokenWriter tokens = new TokenWriter();
            try
            {
                using (NpgsqlCommand command = new NpgsqlCommand(TSqlRewriter.Rewrite(sql, parameters), postgres))
                {
                    command.CommandTimeout = 0;
                    command.Parameters.AddRange(parameters.ToArray());
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                WriteRows(tokens, reader, sql);
                            }
                        }
                        while (reader.NextResult());
                        int affected = reader.RecordsAffected;
                        tokens.Done(affected >= 0 ? 0x10 : 0x00, 0xC3, Math.Max(affected, 0));
                    }
                }
            }
            catch (Exception ex)
            {
                tokens.Error(ex.Message);
                tokens.Done(0x02, 0, 0);
            }
            return tokens.ToArray();
        }

        private static void WriteRows(TokenWriter tokens, NpgsqlDataReader reader, string sql)
        {
            Type[] types = new Type[reader.FieldCount];
            tokens.Bytes(0x81).UShort(reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                types[i] = reader.GetFieldType(i);
                tokens.UInt(0).UShort(0x0009);
                // Columns go out as just four types: dates as datetime, any float or decimal as an
                // 8-byte float, 16- and 32-bit integers as int, and all else, 64-bit integers and
                // booleans among them, as text, where SQL Server sends each column's own type.
                if (types[i] == typeof(DateTime))
                {
                    tokens.Bytes(0x6F, 0x08);
                }
                else if (types[i] == typeof(double) || types[i] == typeof(float) || types[i] == typeof(decimal))
                {
                    tokens.Bytes(0x6D, 0x08);
                }
                else if (types[i] == typeof(int) || types[i] == typeof(short))
                {
                    tokens.Bytes(0x26, 0x04);
                }
                else
                {
                    types[i] = typeof(string);
                    tokens.Bytes(0xE7).UShort(8000).Bytes(Collation);
                }
                tokens.BVarChar(ColumnName(reader.GetName(i), sql));
            }
            long rows = 0;
            while (reader.Read())
            {
                rows++;
                tokens.Bytes(0xD1);
                for (int i = 0; i < types.Length; i++)
                {
                    object value = reader.GetValue(i);
                    if (types[i] == typeof(string))
                    {
                        if (value is DBNull)
                        {
                            tokens.UShort(0xFFFF);
                        }
                        else
                        {
                            string text = Convert.ToString(value);
                            // Text is cut to 4000 characters, which in UTF-16 fills the 8000-byte
                            // maximum declared for the column; SQL Server does not cut returned
                            // values.
                            byte[] bytes = Encoding.Unicode.GetBytes(text.Length > 4000 ? text.Substring(0, 4000) : text);
                            tokens.UShort(bytes.Length).Bytes(bytes);
                        }
                    }
                    else if (value is DBNull)
                    {
                        tokens.Bytes(0x00);
                    }
                    else if (types[i] == typeof(DateTime))
                    {
                        DateTime date = (DateTime)value;
                        tokens.Bytes(0x08).UInt((uint)(date.Date - SqlEpoch).Days).UInt((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    else if (types[i] == typeof(int) || types[i] == typeof(short))
                    {
                        tokens.Bytes(0x04).Bytes(BitConverter.GetBytes(Convert.ToInt32(value)));
                    }
                    else
                    {
                        tokens.Bytes(0x08).Bytes(BitConverter.GetBytes(Convert.ToDouble(value)));
                    }
                }
            }
            tokens.Done(0x11, 0xC1, rows);
        }

        // PostgreSQL folds unquoted names to lower case; SQL Server keeps them as the query spells them.
        private static string ColumnName(string name, string sql)
        {
            // The spelling comes from the first whole-word, case-insensitive match anywhere in the
            // statement, string literals included; a name not found keeps PostgreSQL's form.
            Match spelled = Regex.Match(sql, @"\b" + Regex.Escape(name) + @"\b", RegexOptions.IgnoreCase);
            return spelled.Success ? spelled.Value : name;
        }

        private class RpcReader
        {
            private readonly byte[] body;
            private int position;

            public RpcReader(byte[] body, int position)
            {
                this.body = body;
                this.position = position;
            }

            public bool AtEnd
            {
                get { return position >= body.Length; }
            }

            public void SkipProcedure()
            {
                int length = UShort();
                position += length == 0xFFFF ? 2 : length * 2;
                position += 2;
            }

            public NpgsqlParameter NextParameter()
            {
                int nameLength = body[position++];
                string name = Encoding.Unicode.GetString(body, position, nameLength * 2);
                position += nameLength * 2 + 1;
                byte type = body[position++];
                object value;
                switch (type)
                {
                    case 0xE7:
                        position += 2 + 5;
                        value = ReadNVarChar();
                        break;
                    case 0x6D:
                        position++;
                        value = body[position] == 0 ? (object)DBNull.Value : body[position] == 4 ? BitConverter.ToSingle(body, position + 1) : BitConverter.ToDouble(body, position + 1);
                        position += 1 + body[position];
                        break;
                    case 0x6C:
                        byte scale = body[position + 2];
                        position += 3;
                        value = ReadDecimal(scale);
                        break;
                    default:
                        throw new InvalidOperationException("Parameter type 0x" + type.ToString("X2") + " is not served by the SQL Server stand-in");
                }
                NpgsqlParameter parameter = new NpgsqlParameter(name, value);
                if (value is string || value is DBNull)
                {
                    parameter.NpgsqlDbType = NpgsqlDbType.Unknown;
                }
                return parameter;
            }

            private object ReadNVarChar()
            {
                int length = UShort();
                if (length == 0xFFFF)
                {
                    return DBNull.Value;
                }
                position += length;
                return Encoding.Unicode.GetString(body, position - length, length);
            }

            private object ReadDecimal(byte scale)
            {
                int length = body[position++];
                if (length == 0)
                {
                    return DBNull.Value;
                }
                bool positive = body[position] == 1;
                decimal magnitude = 0;
                for (int i = length - 1; i >= 1; i--)
                {
                    magnitude = magnitude * 256 + body[position + i];
                }
                position += length;
                for (int i = 0; i < scale; i++)
                {
                    magnitude /= 10;
                }
                return positive ? magnitude : -magnitude;
            }

            private int UShort()
            {
                position += 2;
                return BitConverter.ToUInt16(body, position - 2);
            }
        }
    }
}
