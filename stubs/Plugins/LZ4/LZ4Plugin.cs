// Stand-in for the native LZ4 plug-in's LZ4Plugin: LZ4 block decompression by the K4os.Compression.LZ4 package.
// The input is the decompressed length (4 bytes, little-endian) followed by one LZ4 block.
using System;
using System.Buffers.Binary;
using System.IO;
using K4os.Compression.LZ4;

public static class LZ4Plugin
{
    /// <summary>Decompresses input into a new array put in output; throws InvalidDataException on malformed input.</summary>
    public static void decompressSafe(ref byte[] output, byte[] input)
    {
        if (input == null || input.Length < 4)
        {
            throw new InvalidDataException("LZ4 data is too short");
        }
        int length = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(input, 0, 4));
        if (length < 0)
        {
            throw new InvalidDataException("LZ4 data has a negative length");
        }
        byte[] result = new byte[length];
        int decoded = LZ4Codec.Decode(input, 4, input.Length - 4, result, 0, length);
        if (decoded != length)
        {
            throw new InvalidDataException("LZ4 data is corrupt");
        }
        output = result;
    }
}
