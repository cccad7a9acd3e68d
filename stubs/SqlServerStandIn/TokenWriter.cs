// A stand-in for SQL Server: builds the TDS reply tokens that System.Data.SqlClient reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal enum TdsType
    {
        Int,
        BigInt,
        Bit,
        Guid,
        Float,
        NVarChar,
        VarBinary
    }

    internal sealed class Column
    {
        public string Name;
        public TdsType Type;
    }

    internal sealed class TokenWriter
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() => buffer.ToArray();

        public void Byte(byte value) => buffer.WriteByte(value);

        public void Bytes(params byte[] values) => buffer.Write(values, 0, values.Length);

        public void UShort(int value) => Bytes((byte)value, (byte)(value >> 8));

        public void Int(int value) => Bytes(BitConverter.GetBytes(value));

        public void Long(long value) => Bytes(BitConverter.GetBytes(value));

        public void BVarChar(string value)
        {
            Byte((byte)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void Done(byte token, int status, int command, long rowCount)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(rowCount);
        }

        public void DatabaseChange(string newName, string oldName = "master")
        {
            Byte(0xE3);
            UShort(1 + 1 + newName.Length * 2 + 1 + oldName.Length * 2);
            Byte(0x01);
            BVarChar(newName);
            BVarChar(oldName);
        }

        public void Error(int number, string message)
        {
            const string server = "standin";
            Byte(0xAA);
            UShort(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
            Int(number);
            Bytes(1, 16);
            UShort(message.Length);
            Bytes(Encoding.Unicode.GetBytes(message));
            BVarChar(server);
            Byte(0);
            Int(1);
        }

        /// <summary>
        /// COLMETADATA, then a ROW per row, every column nullable.
        /// </summary>
        public void Result(IList<Column> columns, IList<object[]> rows)
        {
            Byte(0x81);
            UShort(columns.Count);
            foreach (var column in columns)
            {
                Bytes(0, 0, 0, 0, 0x09, 0x00);
                switch (column.Type)
                {
                    case TdsType.Int: Bytes(0x26, 4); break;
                    case TdsType.BigInt: Bytes(0x26, 8); break;
                    case TdsType.Bit: Bytes(0x68, 1); break;
                    case TdsType.Guid: Bytes(0x24, 16); break;
                    case TdsType.Float: Bytes(0x6D, 8); break;
                    // Variable-length columns always declare 8000 bytes, whereas SQL Server
                    // reports each column's declared size.
                    case TdsType.VarBinary: Bytes(0xA5, 0x40, 0x1F); break;
                    default: Bytes(0xE7, 0x40, 0x1F); Bytes(Collation); break;
                }
                BVarChar(column.Name);
            }
            foreach (var row in rows)
            {
                Byte(0xD1);
                for (var i = 0; i < columns.Count; i++)
                {
                    Value(columns[i].Type, row[i]);
                }
            }
        }

        private void Value(TdsType type, object value)
        {
            if (value == null || value is DBNull)
            {
                if (type == TdsType.NVarChar || type == TdsType.VarBinary)
                {
                    Bytes(0xFF, 0xFF);
                }
                else
                {
                    Byte(0);
                }
                return;
            }
            switch (type)
            {
                case TdsType.Int:
                    Byte(4);
                    Int(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    break;
                case TdsType.BigInt:
                    Byte(8);
                    Long(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case TdsType.Bit:
                    Bytes(1, (byte)(Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0 ? 1 : 0));
                    break;
                case TdsType.Float:
                    Byte(8);
                    Bytes(BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture)));
                    break;
                case TdsType.Guid:
                    Byte(16);
                    Bytes((value is byte[] raw ? new Guid(raw) : Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture))).ToByteArray());
                    break;
                default:
                    var data = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    UShort(data.Length);
                    Bytes(data);
                    break;
            }
        }
    }
}
