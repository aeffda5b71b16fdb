// Stand-in for the msgpack library's BoxingPacker: unpacks MessagePack bytes into plain object trees, read with the MessagePack package.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace MsgPack
{
    public class BoxingPacker
    {
        // Maps become Dictionary<string, object>, arrays object[], strings string, binaries byte[],
        // integers int (or long, or ulong when too big), floats double, booleans bool, nil null.
        public object Unpack(byte[] buf)
        {
            var reader = new MessagePackReader(new ReadOnlyMemory<byte>(buf));
            return ReadObject(ref reader);
        }

        private static object ReadObject(ref MessagePackReader reader)
        {
            switch (reader.NextMessagePackType)
            {
                case MessagePackType.Nil:
                    reader.ReadNil();
                    return null;
                case MessagePackType.Boolean:
                    return reader.ReadBoolean();
                case MessagePackType.Integer:
                    if (reader.NextCode == MessagePackCode.UInt64)
                    {
                        ulong u = reader.ReadUInt64();
                        if (u > long.MaxValue) return u;
                        return Narrow((long)u);
                    }
                    return Narrow(reader.ReadInt64());
                case MessagePackType.Float:
                    return reader.ReadDouble();
                case MessagePackType.String:
                    return reader.ReadString();
                case MessagePackType.Binary:
                    {
                        ReadOnlySequence<byte>? bytes = reader.ReadBytes();
                        return bytes.HasValue ? bytes.Value.ToArray() : null;
                    }
                case MessagePackType.Array:
                    {
                        int count = reader.ReadArrayHeader();
                        var array = new object[count];
                        for (int i = 0; i < count; i++) array[i] = ReadObject(ref reader);
                        return array;
                    }
                case MessagePackType.Map:
                    {
                        int count = reader.ReadMapHeader();
                        var map = new Dictionary<string, object>(count);
                        for (int i = 0; i < count; i++)
                        {
                            object key = ReadObject(ref reader);
                            string name = key as string;
                            if (name == null)
                            {
                                byte[] raw = key as byte[];
                                name = raw != null ? System.Text.Encoding.UTF8.GetString(raw) : Convert.ToString(key, CultureInfo.InvariantCulture);
                            }
                            map[name] = ReadObject(ref reader);
                        }
                        return map;
                    }
                case MessagePackType.Extension:
                    {
                        ExtensionResult ext = reader.ReadExtensionFormat();
                        return ext.Data.ToArray();
                    }
                default:
                    throw new FormatException("Unknown MessagePack code " + reader.NextCode);
            }
        }

        private static object Narrow(long value)
        {
            if (value >= int.MinValue && value <= int.MaxValue) return (int)value;
            return value;
        }
    }
}
