// Stand-in for CRIWARE ADX2 (CriAtom): the registry of cue sheets; the sheet files aren't read.
using System.Collections.Generic;

public static class CriAtom
{
    private static readonly Dictionary<string, string> cueSheets = new Dictionary<string, string>();

    public static void AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
    {
        cueSheets[name] = acbFile;
    }

    public static void RemoveCueSheet(string name)
    {
        cueSheets.Remove(name);
    }
}
