// Stand-in for CRIWARE File System (CriFsBinder): binds packed (CPK) files so that names inside them can
// be opened. A path not rooted is read under the streaming assets folder, as the library does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriFsBinder : IDisposable
{
    private static readonly Dictionary<uint, CriFsBinder> binds = new Dictionary<uint, CriFsBinder>();
    private static uint lastBindId;

    internal string cpkPath;

    internal static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(Application.streamingAssetsPath, path);
    }

    internal uint Bind(string path)
    {
        cpkPath = path;
        lock (binds)
        {
            binds.Add(++lastBindId, this);
            return lastBindId;
        }
    }

    public static void Unbind(uint bindId)
    {
        lock (binds)
        {
            CriFsBinder binder;
            if (binds.TryGetValue(bindId, out binder))
            {
                binds.Remove(bindId);
                binder.cpkPath = null;
            }
        }
    }

    public void Dispose()
    {
        cpkPath = null;
    }
}
