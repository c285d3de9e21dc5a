// Stand-in for CRIWARE ADX2 (CriAtomEx): the global sound settings file (ACF); it isn't read.
public static class CriAtomEx
{
    private static string acfPath;

    public static void RegisterAcf(CriFsBinder binder, string path)
    {
        acfPath = path;
    }

    public static void UnregisterAcf()
    {
        acfPath = null;
    }
}
