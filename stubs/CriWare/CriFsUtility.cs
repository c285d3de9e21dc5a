// Stand-in for CRIWARE File System (CriFsUtility): starts a bind of a CPK file; a file that exists binds,
// a missing one gives the request an error.
using System.IO;

public static class CriFsUtility
{
    public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
    {
        string path = CriFsBinder.FullPath(srcPath ?? string.Empty);
        if (targetBinder == null || !File.Exists(path))
        {
            return new CriFsBindRequest(0, "Failed to bind CPK: " + path);
        }
        return new CriFsBindRequest(targetBinder.Bind(path), null);
    }
}
