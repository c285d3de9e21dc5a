/*
 * Adapts a Stream to FileIO.IFileWriter through a StreamWriter. Every value overload writes its
 * text form, so Write(42) adds the characters "42", and the format overloads follow string.Format.
 * Only Write(byte[]) puts raw bytes on the underlying stream. Close closes the StreamWriter, which
 * flushes buffered text and closes the stream it wraps.
 */
using System.IO;

public class FileStreamWriter : FileIO.IFileWriter
{
    private StreamWriter write;

    public FileStreamWriter(Stream stream)
    {
        write = new StreamWriter(stream);
    }

    public void Write(bool value)
    {
        write.Write(value);
    }

    public void Write(char value)
    {
        write.Write(value);
    }

    public void Write(char[] buffer)
    {
        write.Write(buffer);
    }

    public void Write(byte[] buffer)
    {
        // A null buffer writes nothing.
        if (buffer == null)
            return;
        // Flushes first so text written earlier, still held in the StreamWriter's buffer, lands in
        // the stream before these bytes and the output keeps call order.
        write.Flush();
        write.BaseStream.Write(buffer, 0, buffer.Length);
    }

    public void Write(decimal value)
    {
        write.Write(value);
    }

    public void Write(double value)
    {
        write.Write(value);
    }

    public void Write(int value)
    {
        write.Write(value);
    }

    public void Write(System.Int64 value)
    {
        write.Write(value);
    }

    public void Write(System.Object value)
    {
        write.Write(value);
    }

    public void Write(float value)
    {
        write.Write(value);
    }

    public void Write(string value)
    {
        write.Write(value);
    }

    public void Write(System.UInt32 value)
    {
        write.Write(value);
    }

    public void Write(System.UInt64 value)
    {
        write.Write(value);
    }

    public void Write(string format, System.Object arg0)
    {
        write.Write(format, arg0);
    }

    public void Write(string format, System.Object[] arg)
    {
        write.Write(format, arg);
    }

    public void Write(char[] buffer, int index, int count)
    {
        write.Write(buffer, index, count);
    }

    public void Write(string format, System.Object arg0, System.Object arg1)
    {
        write.Write(format, arg0, arg1);
    }

    public void Write(string format, System.Object arg0, System.Object arg1, System.Object arg2)
    {
        write.Write(format, arg0, arg1, arg2);
    }

    public void Close()
    {
        // FileIO closes the writer before its stream, so this flush is what moves the last
        // buffered text into the file.
        write.Close();
    }
}
