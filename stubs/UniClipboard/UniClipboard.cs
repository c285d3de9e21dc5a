// Stand-in for the UniClipboard plugin (the device clipboard): the clipboard is kept in this process.
public static class UniClipboard
{
    private static string text = string.Empty;

    public static void SetText(string str)
    {
        text = str;
    }

    public static string GetText()
    {
        return text;
    }
}
