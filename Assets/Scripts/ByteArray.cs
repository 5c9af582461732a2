/*
 * Collects bytes written one at a time into an in-memory stream and returns a copy of everything
 * written as one array.
 */
using System.IO;

public class ByteArray
{
    private MemoryStream stream;
    private BinaryWriter writer;

    public ByteArray()
    {
        stream = new MemoryStream();
        writer = new BinaryWriter(stream);
    }

    public void writeByte(byte value)
    {
        writer.Write(value);
    }

    public byte[] GetAllBytes()
    {
        byte[] data = new byte[stream.Length];
        // Rewinds so the read starts at the first byte written.
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        return data;
    }
}
