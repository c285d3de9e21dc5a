/*
 * Adapts a Stream to FileIO.IFileReader by wrapping it in a StreamReader created in the
 * constructor. ReadToEnd returns the stream's remaining text and is the member ReadFile2 relies
 * on. Close releases the StreamReader, which also closes the stream it wraps, and clears the field
 * so a second Close does nothing. ReadToEnd must therefore be called before Close.
 */
using System.IO;

public class FileStreamReader : FileIO.IFileReader
{
    private StreamReader reader;

    public FileStreamReader(Stream stream)
    {
        // The stream may be the plain FileStream or the decrypting wrapper FileIO puts around it;
        // either way the text is decoded here.
        reader = new StreamReader(stream);
    }

    public bool ReadBoolean()
    {
        return false;
    }

    public byte ReadByte()
    {
        return 0;
    }

    public byte[] ReadBytes(int count)
    {
        return null;
    }

    public byte[] ReadBytes()
    {
        return ReadBytes(0);
    }

    public char ReadChar()
    {
        return '0';
    }

    public char[] ReadChars(int count)
    {
        return null;
    }

    public decimal ReadDecimal()
    {
        return 0;
    }

    public double ReadDouble()
    {
        return 0;
    }

    public System.Int16 ReadInt16()
    {
        return 0;
    }

    public int ReadInt32()
    {
        return 0;
    }

    public System.Int64 ReadInt64()
    {
        return 0;
    }

    public sbyte ReadSByte()
    {
        return 0;
    }

    public float ReadSingle()
    {
        return 0.0f;
    }

    public string ReadString()
    {
        return string.Empty;
    }

    public System.UInt16 ReadUInt16()
    {
        return 0;
    }

    public System.UInt32 ReadUInt32()
    {
        return 0;
    }

    public System.UInt64 ReadUInt64()
    {
        return 0;
    }

    public string ReadToEnd()
    {
        return reader.ReadToEnd();
    }

    public void Close()
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
    }

    public long GetSize()
    {
        return 0;
    }
}
