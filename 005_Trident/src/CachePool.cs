/*
 * Keeps one process-wide last-in, first-out list per element type. The static methods forward to a
 * single shared instance created with the type, and the private constructor stops any other
 * instance being made.
 */
using System.Collections.Generic;

/// <summary>
/// キャッシュプール.
/// </summary>
public sealed class CachePool<T> {
    /// <summary>
    /// As a static field of a generic class there is one pool for each T, so CachePool&lt;int&gt;
    /// and CachePool&lt;string&gt; never share entries.
    /// </summary>
    static CachePool<T> sCachePool = new CachePool<T>();
    List<T> mCacheList;

    CachePool() {
        mCacheList = new List<T>();
    }

    /// <summary>
    /// キャッシュデータを最後に追加します.
    /// </summary>
    /// <param name="value">キャッシュデータ.</param>
    public static void Add(T value) {
        sCachePool.AddCache(value);
    }
    internal void AddCache(T value) {
        mCacheList.Add(value);
    }

    /// <summary>
    /// キャッシュデータ列を最後に追加します.
    /// </summary>
    /// <param name="valueList">キャッシュデータ列.</param>
    public static void AddRange(IEnumerable<T> valueList) {
        sCachePool.AddRangeCache(valueList);
    }
    internal void AddRangeCache(IEnumerable<T> valueList) {
        foreach(var value in valueList) {
            AddCache(value);
        }
    }

    /// <summary>
    /// キャッシュデータを最後の要素から取得します.
    /// </summary>
    /// <returns>キャッシュデータ.</returns>
    public static T Get() {
        return sCachePool.GetCache();
    }
    internal T GetCache() {
        if(Exist() == false) {
            // An empty pool returns default(T) rather than throwing, which is null for reference
            // types.
            return default(T);
        }

        // Entries come off the end, so the most recently added value is returned first.
        int lastIndex = mCacheList.Count - 1;
        var value = mCacheList[lastIndex];
        mCacheList.RemoveAt(lastIndex);
        return value;
    }

    /// <summary>
    /// キャッシュデータ列を最後の要素から取得します.
    /// </summary>
    /// <param name="count">キャッシュデータ数</param>
    /// <returns>キャッシュデータ列.</returns>
    public static List<T> GetRange(int count) {
        return sCachePool.GetRangeCache(count);
    }
    internal List<T> GetRangeCache(int count) {
        var list = new List<T>();
        // Always returns count entries, padded with default(T) once the pool is empty; with a then
        // b added, GetRange(3) gives [b, a, default]. A count of zero or less gives an empty list.
        for(int i = 0; i < count; ++i) {
            list.Add(GetCache());
        }

        return list;
    }

    /// <summary>
    /// キャッシュデータが存在するかを判定します.
    /// </summary>
    /// <returns><c>true</c>キャッシュデータが存在する, <c>false</c>キャッシュデータが存在しない</returns>
    public static bool Exist() {
        return sCachePool.ExistCache();
    }
    internal bool ExistCache() {
        if(mCacheList.Count == 0) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// キャッシュデータをクリアします.
    /// </summary>
    public static void Clear() {
        sCachePool.ClearCache();
    }
    internal void ClearCache() {
        mCacheList.Clear();
    }
}
