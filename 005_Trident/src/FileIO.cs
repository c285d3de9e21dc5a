/*
 * Wraps file-system access behind static helpers. ReadFile and WriteFile check the path, pack
 * their arguments into an object array, and run Read<T> or Write<T> either inline or on a new
 * thread. Those workers open a FileStream and, when seed is zero or more, put the shared crypto
 * wrapper around it. They then build the caller's IFileReader or IFileWriter type around the
 * stream by reflection and pass it to a callback. Finally they close everything and call end, with
 * errors going to the faild callback as eError values. DeleteFile and DeleteDirectory return
 * false, and GetFileSize returns 0, when they fail.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Object = System.Object;

public static class FileIO
{
    /// <summary>
    /// Reasons passed to the faild callbacks: FilePathIsOverLength comes from the length check,
    /// FileNotFound only from the read-side path check, and Etc from any exception thrown while
    /// opening, wrapping or using the stream.
    /// </summary>
    public enum eError
    {
        None,
        FileNotFound,
        FilePathIsOverLength,
        Etc,
    };

    /// <summary>
    /// Encrypt is applied around the open FileStream on write and Decrypt on read, each with the
    /// caller's seed; the returned CryptoStream replaces the FileStream for all later reads, writes
    /// and the final Close.
    /// </summary>
    public interface CryptoClass
    {
        System.Security.Cryptography.CryptoStream Encrypt(System.IO.Stream src, int seed);
        System.Security.Cryptography.CryptoStream Decrypt(System.IO.Stream src, int seed);

        System.Security.Cryptography.SymmetricAlgorithm GetInstance();
    }

    /// <summary>
    /// One instance shared by every read and write, including those running on background threads.
    /// </summary>
    private static CryptoClass mCrypto = new FileCrypto();

    /// <summary>
    /// Implementations are created by reflection through a public constructor taking exactly one
    /// Stream, so an implementing type without one makes the read fail with eError.Etc.
    /// </summary>
    public interface IFileReader
    {
        bool ReadBoolean();
        byte ReadByte();
        byte[] ReadBytes(int count);
        byte[] ReadBytes();
        char ReadChar();
        char[] ReadChars(int count);
        decimal ReadDecimal();
        double ReadDouble();
        Int16 ReadInt16();
        int ReadInt32();
        Int64 ReadInt64();
        sbyte ReadSByte();
        float ReadSingle();
        string ReadString();
        UInt16 ReadUInt16();
        UInt32 ReadUInt32();
        UInt64 ReadUInt64();
        string ReadToEnd();

        void Close();
        long GetSize();
    }
    /// <summary>
    /// Like IFileReader, implementations need a public constructor taking one Stream, because
    /// Write&lt;T&gt; builds them by reflection.
    /// </summary>
    public interface IFileWriter
    {
        void Write(bool value);
        void Write(char value);
        void Write(char[] buffer);
        void Write(byte[] buffer);
        void Write(decimal value);
        void Write(double value);
        void Write(int value);
        void Write(Int64 value);
        void Write(System.Object value);
        void Write(float value);
        void Write(string value);
        void Write(UInt32 value);
        void Write(UInt64 value);
        void Write(string format, Object arg0);
        void Write(string format, Object[] arg);
        void Write(char[] buffer, int index, int count);
        void Write(string format, Object arg0, Object arg1);
        void Write(string format, Object arg0, Object arg1, Object arg2);

        void Close();
    }
    /// <summary>
    /// param-----
    /// path   : フルパス
    /// seed : 暗号化に使うシード（負の値なら暗号化しない）
    /// writer : 書き込みのコールバック
    /// faild : 失敗した場合に呼ばれるコールバック
    /// end : 完了後に呼ばれるコールバック
    /// isAsync : 非同期かどうか
    /// 
    /// return : void
    /// </summary>
    public static void WriteFile<T>(string path, int seed,System.Action<IFileWriter> writer, System.Action<eError> faild, System.Action end, bool isAsync)
        where T : IFileWriter
    {
        // Only the length is checked here, since FileMode.Create makes a missing file. On failure
        // faild runs at once on the calling thread, even when isAsync is true, and end is not
        // called. Example: a 257-character path is rejected and a 256-character one passes.
        if (CheckFilePathErrorOverLength(path))
        {
            if (faild != null)
            {
                faild(eError.FilePathIsOverLength);
            }
			return;
        }

        // Packed into one object because ParameterizedThreadStart passes a single argument; the
        // order path, seed, writer, faild, end must match the unpacking in Write<T>.
        object[] args = new object[]
        {
            path,
            seed,
            writer,
            faild,
            end,
        };

        if (isAsync)
        {
            // The thread is not joined, so WriteFile returns before the file is written, and every
            // callback then runs on this new thread, not the caller's.
            System.Threading.Thread thread = new System.Threading.Thread(new ParameterizedThreadStart(FileIO.Write<T>));

            thread.Start(args);
        }
        else
        {
            FileIO.Write<T>(args);
        }
    }
    private static void Write<T>(object args)
        where T : IFileWriter
    {
        object[] args_ary = (object[])args;
        string path = (string)args_ary[0];
        int seed = (int)args_ary[1];
        System.Action<IFileWriter> writer = (System.Action<IFileWriter>)args_ary[2];
        System.Action<eError> faild = (System.Action<eError>)args_ary[3];
        System.Action end = (System.Action)args_ary[4];

        // Missing parent folders are made before the try block, so an exception here reaches the
        // caller (or the thread) without faild or end being called.
        string dir_path = Path.GetDirectoryName(path);

        if (!string.IsNullOrEmpty(dir_path) && !Directory.Exists(dir_path))
        {
            Directory.CreateDirectory(dir_path);
        }

        Stream stream = null;
        IFileWriter write = null;
        try
        {
            // FileMode.Create truncates an existing file; FileShare.None keeps other openers out
            // until the stream is closed.
            stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 8, true);

            // A negative seed writes plain data; zero or more replaces stream with the crypto
            // wrapper, so the later Close goes to that wrapper.
            if (0 <= seed)
            {
                stream = mCrypto.Encrypt(stream, seed);
            }

            if (writer != null)
            {
                // GetConstructor returns null when T lacks a public (Stream) constructor, and
                // Invoke then throws into the catch below. An exception from the writer callback
                // is likewise reported as eError.Etc. With a null writer the file is still created
                // or truncated.
                write = (IFileWriter)typeof(T).GetConstructor(new Type[] { typeof(Stream) }).Invoke(
                    new object[] { stream });
                writer(write);
            }
        }
        catch (Exception e)
        {
            if (faild != null)
            {
                faild(eError.Etc);
            }
            errorMsg("Write", path, e);
        }
        finally
        {
            // The writer is closed before the stream so text it still buffers reaches the stream
            // first. end runs on success and failure alike, so a failing write calls faild and
            // then end.
            if (write != null)
            {
                write.Close();
            }
            if (stream != null)
            {
                stream.Close();
            }
            if (end != null)
            {
                end();
            }
        }
    }

    public static void ReadFile<T>(string path,int seed, System.Action<IFileReader> reader, System.Action<eError> faild, System.Action end, bool isAsync)
         where T : IFileReader
    {
        // Unlike WriteFile, this also requires the file to exist; the failure is reported
        // synchronously, and end is not called.
        FileIO.eError error = CheckFilePathError(path, "ReadFile");
        if (error != FileIO.eError.None)
        {
            if (faild != null)
            {
                faild(error);
            }
			return;
        }

        object[] args = new object[]
        {
            path,
            seed,
            reader,
            faild,
            end,
        };

        if (isAsync)
        {
            Thread thread = new Thread(new ParameterizedThreadStart(FileIO.Read<T>));

            thread.Start(args);
        }
        else
        {
            FileIO.Read<T>(args);
        }
    }

    /// <summary>
    /// Mirrors Write&lt;T&gt; with Decrypt in place of Encrypt. Exceptions from opening, reflection
    /// or the reader callback become faild(eError.Etc), and the finally block closes the reader,
    /// then the stream, then calls end.
    /// </summary>
    private static void Read<T>(object args)
        where T : IFileReader
    {
        object[] args_ary = (object[])args;
        string path = (string)args_ary[0];
        int seed = (int)args_ary[1];
        System.Action<IFileReader> reader = (System.Action<IFileReader>)args_ary[2];
        System.Action<FileIO.eError> faild = (System.Action<FileIO.eError>)args_ary[3];
        System.Action end = (System.Action)args_ary[4];

        Stream stream = null;
        IFileReader read = null;
        try
        {
            // FileShare.Read lets other readers open the file at the same time but keeps writers
            // out while it is open.
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 8, true);

            if(0 <= seed)
            {
                stream = mCrypto.Decrypt(stream, seed);
            }

            if (reader != null)
            {
                read = (IFileReader)typeof(T).GetConstructor(new Type[] { typeof(Stream) }).Invoke(
                    new object[] { stream });
                reader(read);
            }
        }
        catch (Exception e)
        {
            if (faild != null)
            {
                faild(eError.Etc);
            }
            errorMsg("Read", path,e);
        }
        finally
        {
            if (read != null)
            {
                read.Close();
            }
            if (stream != null)
            {
                stream.Close();
            }
            if (end != null)
            {
                end();
            }
        }
    }


    /// <summary>
    /// True only for paths longer than 256 characters; a null path throws here.
    /// </summary>
    private static bool CheckFilePathErrorOverLength(string path)
    {
        if (path.Length > 256)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// The length check comes first and stops there, so an overlong path is reported as
    /// FilePathIsOverLength without its existence being tested.
    /// </summary>
    private static FileIO.eError CheckFilePathError(string path, string comment)
    {
        List<string> errorList = new List<string>();
        FileIO.eError ret = FileIO.eError.None;

        if (CheckFilePathErrorOverLength(path))
        {
            errorList.Add("path.Length > 256");
            ret = FileIO.eError.FilePathIsOverLength;
        }
        else if (!File.Exists(path))
        {
            errorList.Add("File not Exists[" + path + "]");
            ret = FileIO.eError.FileNotFound;
        }

        if (errorList.Count > 0)
        {
            FileIO.errorMsg("CheckFilePathError", path, null, errorList.ToArray());
        }

        return ret;
    }

    /// <summary>
    /// ファイル削除
    /// 
    /// param-----
    /// path : 削除するフルパス
    /// 
    /// return : true success : false fail
    /// </summary>
    public static bool DeleteFile(string path)
    {
        // Both checks run, so an overlong missing path collects two messages before false is
        // returned; File.Delete is tried only when both pass, and any exception from it also gives
        // false.
        List<string> errorList = new List<string>();
        if (path.Length > 256) errorList.Add("path.Length > 256");
        if (!File.Exists(path)) errorList.Add("File not Exists[" + path + "]");
        if (errorList.Count > 0)
        {
            FileIO.errorMsg("DeleteFile", path, null, errorList.ToArray());
            return false;
        }
        try
        {
            File.Delete(path);
        }
        catch (Exception e)
        {
            FileIO.errorMsg("DeleteFile", path, e);
            return false;
        }
        return true;
    }

    public static void MoveFile(string src, string dst)
    {
        // A missing source only produces a message, and the method returns. An existing
        // destination is deleted first because File.Move throws when dst exists. Exceptions from
        // File.Move are not caught and reach the caller.
        if (!IsFileExists(src))
        {
            FileIO.errorMsg("MoveFile", src, null, new string[] { "File Not Found." });
            return;
        }

        if (IsFileExists(dst))
        {
            DeleteFile(dst);
        }

        File.Move(src, dst);
    }

    public static bool IsFileExists(string fullPath)
    {
        return File.Exists(fullPath);
    }

    /// <summary>
    /// ファイル検索
    /// 
    /// param-----
    /// folder : 検索対象のフォルダ
    /// searchPattern : 検索パターン
    /// files : 検索結果
    /// isSubFolderCheck : サブフォルダもチェックするか否か
    /// 
    /// return : void
    /// </summary>
    public static void GetAllFiles(string folder, string searchPattern, ref ArrayList files, bool isSubFolderCheck = false)
    {
        // Results are appended, so entries already in files stay and files must not be null. Each
        // folder's own matches are added before its subfolders are searched depth-first. Example:
        // A holding a.txt and subfolder B holding b.txt gives A/a.txt then A/B/b.txt.
        string[] fileAttay = Directory.GetFiles(folder,searchPattern);
		files.AddRange(fileAttay);

        if (!isSubFolderCheck)
        {
            return;
        }

        string[] dirArray = Directory.GetDirectories(folder);
        foreach (string targetDir in dirArray)
        {
            GetAllFiles(targetDir, searchPattern, ref files, isSubFolderCheck);
        }
    }

    public static bool IsDirctoryExists(string folder)
    {
        return Directory.Exists(folder);
    }

    /// <summary>
    /// ディレクトリ作成
    /// </summary>
    /// <param name="folder"></param>
    public static void CreateDirectory(string folder)
    {
        // Directory.CreateDirectory also creates any missing parent folders.
        if (!IsDirctoryExists(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }

    public static bool DeleteDirectory(string path)
    {
        List<string> errorList = new List<string>();
        if (path.Length > 256) errorList.Add("path.Length > 256");
        if (!Directory.Exists(path)) errorList.Add("Directory not Exists[" + path + "]");
        if (errorList.Count > 0)
        {
            FileIO.errorMsg("DeleteDirectory", path, null, errorList.ToArray());
            return false;
        }
        try
        {
            // The true argument deletes all files and subfolders as well, not only an empty
            // directory.
            Directory.Delete(path, true);
        }
        catch (Exception e)
        {
            FileIO.errorMsg("DeleteDirectory", path, e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// ファイルのサイズを取得
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <returns>正常時：サイズを返す, エラー時：0</returns>
    public static long GetFileSize(string path)
    {
        try
        {
            // Any failure, such as a missing file, returns 0, which callers cannot tell apart from
            // an empty file.
            FileInfo finfo = new FileInfo(path);

            return finfo.Length;
        }
        catch (Exception e)
        {
            FileIO.errorMsg("GetFileSize", path, e);
        }

        return 0;
    }

    /// <summary>
    /// エラーメッセージ作成用
    /// </summary>
    private static void errorMsg(string func,string path, Exception e,string[] args = null)
    {
        // Example: func "MoveFile", path "a.txt", no exception, args {"File Not Found."} gives
        // "FileIO::MoveFile(path=a.txt)", then a newline and "File Not Found."; an exception adds
        // its Message line before the args lines.
        string msg = string.Format("FileIO::{0}(path={1})", func, path);

        if (e != null)
        {
            msg += "\n" + e.Message;
        }

        if (args != null)
        {
            foreach (string str in args)
            {
                msg += "\n" + str;
            }
        }
    }



    /// <summary>
    /// Synchronous variant that returns the whole text instead of using callbacks. It returns null
    /// on a path error or any exception, otherwise ReadToEnd's result, which is an empty string for
    /// an empty file. The return inside try still runs the finally block, so reader and stream are
    /// closed before the caller gets the text.
    /// </summary>
    static public string ReadFile2<T>(string path,int seed)
         where T : IFileReader
    {
        FileIO.eError error = CheckFilePathError(path, "ReadFile");
        if (error != FileIO.eError.None)
        {
            return null;
        }
        string fileData = string.Empty ;
        Stream stream = null;
        IFileReader read = null;
        try
        {
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 8, true);

            if (0 <= seed)
            {
                stream = mCrypto.Decrypt(stream, seed);
            }
            
            read = (IFileReader)typeof(T).GetConstructor(new Type[] { typeof(Stream) }).Invoke(
                new object[] { stream });
            fileData = read.ReadToEnd();
            return fileData;

        }
        catch (Exception e)
        {
            fileData = null;
            errorMsg("Read", path, e);
            return null;
        }
        finally
        {
            if (read != null)
            {
                read.Close();
            }
            if (stream != null)
            {
                stream.Close();
            }
        }
    }


}
