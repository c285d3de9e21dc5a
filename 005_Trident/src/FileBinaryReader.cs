/*
 * Wraps a BinaryReader over a stream to serve the FileIO.IFileReader interface, passing each typed
 * read directly to the BinaryReader. The constructor buffers a stream that cannot seek into
 * memory, so GetSize can always report a Length. Close releases the reader once and sets it to
 * null; after that GetSize returns 0 and the read methods have no reader left to use.
 */
using System;
using System.IO;

/// <summary>
/// バイナリファイルリーダー
/// </summary>
public class FileBinaryReader : FileIO.IFileReader
{
 /// <summary>
 /// Set in the constructor and nulled by Close.
 /// </summary>
 private BinaryReader    reader;

    public FileBinaryReader(Stream stream)
    {
        // The reader takes over the stream; a stream that cannot seek is read into memory and closed here,
        // otherwise Close on this object closes it.
        if( stream != null && !stream.CanSeek )
        {
            MemoryStream memory = new MemoryStream();
            // The copy starts at the stream's current position, and rewinding the memory stream
            // afterwards makes reads begin at that copied data.
            stream.CopyTo(memory);
            stream.Close();
            memory.Position = 0;
            stream = memory;
        }
        this.reader = new BinaryReader(stream);
    }

    // 抽象インターフェース実装.

    public bool ReadBoolean(){ return this.reader.ReadBoolean(); }
    public byte ReadByte() { return this.reader.ReadByte(); }
    public byte[] ReadBytes(int count) { return this.reader.ReadBytes(count); }
    /// <summary>
    /// Asks for Length bytes from the current position; BinaryReader returns fewer when fewer
    /// remain, e.g. after reading a 4-byte header of a 100-byte stream, 96 bytes.
    /// </summary>
    public byte[] ReadBytes() { return this.ReadBytes((int)this.GetSize()); }
    public char ReadChar() { return this.reader.ReadChar(); }
    public char[] ReadChars(int count) { return this.reader.ReadChars(count); }
    public decimal ReadDecimal() { return this.reader.ReadDecimal(); }
    public double ReadDouble() { return this.reader.ReadDouble(); }
    public Int16 ReadInt16() { return this.reader.ReadInt16(); }
    public Int32 ReadInt32() { return this.reader.ReadInt32(); }
    public Int64 ReadInt64() { return this.reader.ReadInt64(); }
    public SByte ReadSByte() { return this.reader.ReadSByte(); }
    public float ReadSingle() { return this.reader.ReadSingle(); }
    public string ReadString() { return this.reader.ReadString(); }
    public UInt16 ReadUInt16() { return this.reader.ReadUInt16(); }
    public UInt32 ReadUInt32() { return this.reader.ReadUInt32(); }
    public UInt64 ReadUInt64()  { return this.reader.ReadUInt64(); }

    /// <summary>
    /// Reads a single length-prefixed string the way BinaryReader.ReadString does, rather than all
    /// remaining bytes.
    /// </summary>
    public string ReadToEnd(){  return this.ReadString(); }

    public void Close()
    {
        // The null check lets Close be called more than once without error.
        if( this.reader != null )
        {
            this.reader.Close();
            this.reader = null;
        }
    }
    public long GetSize()
    {
        if( this.reader != null && this.reader.BaseStream != null )
        {
            return this.reader.BaseStream.Length;
        }
        return 0;
    }
}
