// Stand-in for the WebMediator plugin (the device's web view, shown over the game). The web view is a
// host that isn't rebuilt: this keeps the URL, history, visibility and margins it is given, the loading
// flags the game sets, and hands back the messages the host queues for it (QueueMessage). The page shown
// is fetched (GET): it is loading until the answer comes, and a load error when none comes.
using System.Collections.Generic;
using UnityEngine.Networking;

public static class WebMediator
{
    private static readonly List<string> history = new List<string>();
    private static int current = -1;
    private static readonly Queue<string> messages = new Queue<string>();
    private static bool installed, visible, transparent, nowLoading, loadEnd, loadError;
    private static int marginLeft, marginTop, marginRight, marginBottom;
    private static UnityWebRequest page;
    private static bool loaded;

    public static void Install()
    {
        installed = true;
    }

    public static string Url { get { return current < 0 ? null : history[current]; } }

    public static void LoadUrl(string url)
    {
        // The page already shown is fetched again, with no new history entry.
        if (url == Url) { Fetch(); return; }
        if (current + 1 < history.Count)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
        }
        history.Add(url);
        current = history.Count - 1;
        Fetch();
    }

    private static void Fetch()
    {
        if (page != null) page.Dispose();
        loaded = false;
        page = UnityWebRequest.Get(Url);
        page.SendWebRequest();
    }

    // On the frame thread: the fetch's end, once. An answer (an HTTP error page too) shows; no answer is a load error.
    private static void Poll()
    {
        if (page == null || !page.isDone) return;
        if (page.error != null && page.responseCode == 0) loadError = true;
        else loaded = true;
        page.Dispose();
        page = null;
    }

    public static void SetMargin(int left, int top, int right, int bottom)
    {
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }

    public static void Show()
    {
        visible = installed;
    }

    public static void Hide(bool immediately)
    {
        visible = false;
    }

    public static bool IsVisible()
    {
        return visible;
    }

    public static void setBackgroundTransparent()
    {
        transparent = true;
    }

    /// <summary>Host side: queues a message ("path?key=value&...") for the game to poll.</summary>
    public static void QueueMessage(string rawMessage)
    {
        lock (messages)
        {
            messages.Enqueue(rawMessage);
        }
    }

    public static WebMediatorMessage PollMessage()
    {
        lock (messages)
        {
            return messages.Count == 0 ? null : new WebMediatorMessage(messages.Dequeue());
        }
    }

    public static bool GetPageLoaded()
    {
        Poll();
        return loaded;
    }

    public static float GetProgress()
    {
        return GetPageLoaded() ? 100f : 0f;
    }

    public static bool CanGoBack()
    {
        return current > 0;
    }

    public static bool CanGoForward()
    {
        return current + 1 < history.Count;
    }

    public static void GoBack()
    {
        if (CanGoBack()) { current--; Fetch(); }
    }

    public static void GoFoward()
    {
        if (CanGoForward()) { current++; Fetch(); }
    }

    public static void SetTrueNowLoading() { nowLoading = true; }
    public static void SetFalseNowLoading() { nowLoading = false; }
    public static bool IsNowLoading() { return nowLoading; }
    public static void SetTrueLoadEnd() { loadEnd = true; }
    public static void SetFalseLoadEnd() { loadEnd = false; }
    public static bool IsLoadEnd() { return loadEnd; }
    public static void SetTrueLoadError() { loadError = true; }
    public static void SetFalseLoadError() { loadError = false; }
    public static bool IsLoadError() { Poll(); return loadError; }
}
