/*
 * Wraps FileIO in a static facade that lets callers choose the reader or writer type, sync or
 * async, and whether a file is encrypted. CRYPTO_SEED is the only seed passed for encryption, and
 * -1 is passed for plain files, so the encrypted writers and readers pair up through that one
 * shared value.
 */
using UnityEngine;

using System.Collections;
using System;

public static class FileManager
{
    /// <summary>
    /// ファイルへデータを書く口
    /// </summary>
    /// <param name="path"></param>
    /// <param name="writer"></param>
    /// <param name="faild"></param>
    /// <param name="end"></param>
    /// <param name="isAsync"></param>
    /// <param name="isBinary"></param>
    /// <param name="isCrypto"></param>
    public static void WriteEx(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false, bool isBinary = false, bool isCrypto = false)
    {
        // With isCrypto false this passes -1, the same value the CryptoNo and Binary methods use;
        // for example, WriteEx(path, w, isCrypto: true) and Write(path, w) pass the same seed.
        int cr = isCrypto ? CRYPTO_SEED :-1;
        if (isBinary)
            FileIO.WriteFile<FileBinaryWriter>(path, cr, writer, faild, end, isAsync);
        else
            FileIO.WriteFile<FileStreamWriter>(path, cr, writer, faild, end, isAsync);
    }
    public static void Write(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
    {
        // Always encrypted, unlike the default of WriteEx; Read and Read2 pass the same seed to
        // read these files back.
        FileIO.WriteFile<FileStreamWriter>(path, CRYPTO_SEED, writer, faild, end, isAsync);
    }
    public static void WriteCryptoNo(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
    {
        FileIO.WriteFile<FileStreamWriter>(path, -1, writer, faild, end, isAsync);
    }
    public static void WriteBinary(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
    {
        FileIO.WriteFile<FileBinaryWriter>(path, -1, writer, faild, end, isAsync);
    }


    /// <summary>
    /// ファイルからデータを読む口
    /// </summary>
    /// <param name="path"></param>
    /// <param name="reader"></param>
    /// <param name="faild"></param>
    /// <param name="end"></param>
    /// <param name="isAsync"></param>
    public static void Read(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
    {
        // Decrypts with CRYPTO_SEED, so it pairs with Write and encrypted WriteEx; files written
        // through WriteCryptoNo or WriteBinary pair with ReadCryptoNo or ReadBinary, which pass
        // -1.
        FileIO.ReadFile<FileStreamReader>(path, CRYPTO_SEED, reader, faild, end, isAsync);
    }
    public static string Read2(string path)
    {
        // Returns the file's text directly instead of through callbacks, using the same seed as
        // Read.
        return FileIO.ReadFile2<FileStreamReader>(path, CRYPTO_SEED);

    }
    public static void ReadCryptoNo(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
    {
        FileIO.ReadFile<FileStreamReader>(path, -1, reader, faild, end, isAsync);
    }
    public static void ReadBinary(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
    {
        FileIO.ReadFile<FileBinaryReader>(path, -1, reader, faild, end, isAsync);
    }

    /// <summary>
    /// その他ファイルへの処理
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool IsFileExists(string path)
    {
        return FileIO.IsFileExists(path);
    }
    public static bool DeleteFile(string path)//保存、読込み不可フォルダには使わない
    {
        return FileIO.DeleteFile(path);
    }
    public static void MoveFile(string src, string dst)
    {
        FileIO.MoveFile(src, dst);
    }
    /// <summary>
    /// The caller's list is handed to FileIO by ref, so results arrive in that list rather than as
    /// a return value.
    /// </summary>
    public static void GetAllFiles(string folder, string searchPattern, ref ArrayList files, bool isSubFolderCheck = false)
    {
        FileIO.GetAllFiles(folder, searchPattern, ref files, isSubFolderCheck);
    }
    public static bool IsDirctoryExists(string folder)
    {
        return FileIO.IsDirctoryExists(folder);
    }
    public static bool DeleteDirectory(string path)//保存、読込み不可フォルダには使わない
    {
        return FileIO.DeleteDirectory(path);
    }
    public static long GetFileSize(string path)
    {
        return FileIO.GetFileSize(path);
    }

    /// <summary>
    /// The only seed passed for encryption here; Read, Read2, Write and WriteEx with isCrypto all
    /// use it, which is what lets dllist.txt written through WriteEx be read back through Read.
    /// </summary>
    private static readonly int CRYPTO_SEED = 78995253;
}
