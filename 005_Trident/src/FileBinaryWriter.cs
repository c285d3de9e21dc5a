/*
 * Implements FileIO.IFileWriter by passing each Write overload to a BinaryWriter over the given
 * stream. Numbers, bools and raw char or byte arrays go out in BinaryWriter's binary form, and
 * strings get a length prefix. Objects and format calls are first turned into text and then
 * written as one length-prefixed string. Close closes the writer and clears it, so calling Close
 * again does nothing.
 */
using System;
using System.IO;

/// <summary>
/// バイナリファイルライター. FileBinaryReaderで読める形で書く(文字列は長さ付き, objectと書式は文字列にして書く)
/// </summary>
public class FileBinaryWriter : FileIO.IFileWriter
{
    private BinaryWriter    writer;

    public FileBinaryWriter(Stream stream)
    {
        // The writer takes over the stream; Close on this object also closes it.
        this.writer = new BinaryWriter(stream);
    }

    // 抽象インターフェース実装.

    public void Write(bool value) { this.writer.Write(value); }
    public void Write(char value) { this.writer.Write(value); }
    public void Write(char[] buffer) { this.writer.Write(buffer); }
    public void Write(byte[] buffer) { this.writer.Write(buffer); }
    public void Write(decimal value) { this.writer.Write(value); }
    public void Write(double value) { this.writer.Write(value); }
    public void Write(int value) { this.writer.Write(value); }
    public void Write(Int64 value) { this.writer.Write(value); }
    /// <summary>
    /// Requires a non-null value, since ToString is called on it.
    /// </summary>
    public void Write(Object value) { this.writer.Write(value.ToString()); }
    public void Write(float value) { this.writer.Write(value); }
    public void Write(string value) { this.writer.Write(value); }
    public void Write(UInt32 value) { this.writer.Write(value); }
    public void Write(UInt64 value) { this.writer.Write(value); }
    /// <summary>
    /// The formatted result is written as a single length-prefixed string; the arguments themselves
    /// are not written.
    /// </summary>
    public void Write(string format, Object arg0) { this.writer.Write(string.Format(format, arg0)); }
    public void Write(string format, Object[] arg) { this.writer.Write(string.Format(format, arg)); }
    public void Write(char[] buffer, int index, int count) { this.writer.Write(buffer, index, count); }
    public void Write(string format, Object arg0, Object arg1) { this.writer.Write(string.Format(format, arg0, arg1)); }
    public void Write(string format, Object arg0, Object arg1, Object arg2) { this.writer.Write(string.Format(format, arg0, arg1, arg2)); }

    public void Close()
    {
        if( this.writer != null )
        {
            this.writer.Close();
            this.writer = null;
        }
    }
}
