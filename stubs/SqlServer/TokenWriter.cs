// Stand-in for SQL Server: writes the TDS reply tokens (little-endian fields).
using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal class TokenWriter
    {
        private readonly MemoryStream buffer = new MemoryStream();

        public TokenWriter Bytes(params byte[] bytes)
        {
            buffer.Write(bytes, 0, bytes.Length);
            return this;
        }

        public TokenWriter UShort(int value)
        {
            return Bytes((byte)value, (byte)(value >> 8));
        }

        public TokenWriter UInt(uint value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        public TokenWriter BVarChar(string text)
        {
            return Bytes((byte)text.Length).Bytes(Encoding.Unicode.GetBytes(text));
        }

        public TokenWriter EnvChange(byte type, string newValue, string oldValue)
        {
            int length = 3 + 2 * (newValue.Length + oldValue.Length);
            return Bytes(0xE3).UShort(length).Bytes(type).BVarChar(newValue).BVarChar(oldValue);
        }

        public TokenWriter Done(int status, int command, long rows)
        {
            return Bytes(0xFD).UShort(status).UShort(command).Bytes(BitConverter.GetBytes(rows));
        }

        public TokenWriter Error(string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("stand-in");
            int length = 4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4;
            // Every error is number 50000, class 16. SQL Server reports each error's own number.
            return Bytes(0xAA).UShort(length).UInt(50000).Bytes(1, 16).UShort(message.Length).Bytes(text)
                .BVarChar("stand-in").Bytes(0).UInt(1);
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }
    }
}
