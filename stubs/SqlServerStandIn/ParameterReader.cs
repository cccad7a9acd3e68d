// A stand-in for SQL Server: reads the parameters of an RPC request (sp_executesql).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class ParameterReader
    {
        private readonly byte[] data;
        private int position;

        public ParameterReader(byte[] data, int position)
        {
            this.data = data;
            this.position = position;
        }

        /// <summary>
        /// Name (with its '@') and value of each parameter, in order; values are what SQLite
        /// stores: long, double, string (a Guid as its lower-case text), byte[] or DBNull.
        /// </summary>
        public List<KeyValuePair<string, object>> ReadProcedureCall()
        {
            // The procedure's name or number is skipped unread, so every request is handled as
            // sp_executesql, whereas SQL Server runs the procedure the request names.
            var nameLength = UShort();
            if (nameLength == 0xFFFF)
            {
                UShort();
            }
            else
            {
                position += nameLength * 2;
            }
            UShort();
            var result = new List<KeyValuePair<string, object>>();
            while (position < data.Length)
            {
                var name = Encoding.Unicode.GetString(Take(data[position++] * 2));
                // Status 0x02 asks for the parameter's default, which a parameterized query has not.
                if ((data[position++] & 0x02) != 0)
                {
                    throw new StandInException(8178, $"The parameterized query expects the parameter '{name}', which was not supplied.");
                }
                result.Add(new KeyValuePair<string, object>(name, Value()));
            }
            return result;
        }

        private object Value()
        {
            var type = data[position++];
            switch (type)
            {
                case 0x26:
                case 0x68:
                case 0x24:
                case 0x6D:
                    position++;
                    var length = data[position++];
                    if (length == 0)
                    {
                        return DBNull.Value;
                    }
                    var bytes = Take(length);
                    if (type == 0x24)
                    {
                        return new Guid(bytes).ToString();
                    }
                    if (type == 0x6D)
                    {
                        return length == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                    }
                    return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : BitConverter.ToInt64(bytes, 0);
                case 0xE7:
                case 0xA5:
                    var maxLength = UShort();
                    if (type == 0xE7)
                    {
                        position += 5;
                    }
                    var value = maxLength == 0xFFFF ? Plp() : Counted(UShort(), 0xFFFF);
                    return value == null ? DBNull.Value : type == 0xE7 ? Encoding.Unicode.GetString(value) : (object)value;
                case 0x63:
                    position += 4 + 5;
                    var text = Counted(BitConverter.ToInt32(Take(4), 0), -1);
                    return text == null ? DBNull.Value : (object)Encoding.Unicode.GetString(text);
                default:
                    // Types not handled above fail with error 50000, while SQL Server accepts
                    // them.
                    throw new StandInException(50000, $"Parameter type 0x{type:X2} is not supported.");
            }
        }

        private byte[] Counted(int length, int nullLength)
        {
            return length == nullLength ? null : Take(length);
        }

        private byte[] Plp()
        {
            if (BitConverter.ToUInt64(Take(8), 0) == ulong.MaxValue)
            {
                return null;
            }
            var result = new MemoryStream();
            for (var chunk = BitConverter.ToInt32(Take(4), 0); chunk > 0; chunk = BitConverter.ToInt32(Take(4), 0))
            {
                result.Write(Take(chunk), 0, chunk);
            }
            return result.ToArray();
        }

        private int UShort()
        {
            return BitConverter.ToUInt16(Take(2), 0);
        }

        private byte[] Take(int count)
        {
            var result = new byte[count];
            Array.Copy(data, position, result, 0, count);
            position += count;
            return result;
        }
    }
}
