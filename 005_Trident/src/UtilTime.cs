/*
 * Computes the time left until an end time, using the device clock corrected by a server offset,
 * then formats it as localized text. The size of the remaining time picks one of three templates:
 * days and hours, hours and minutes, or minutes and seconds, with an optional prefix. All text
 * comes from TextGetter keys, and one static StringBuilder is reused by each call.
 */
using System;
using System.Text;

public static class UtilTime
{
    public enum eLocale
    {
        Japanese,   // 日本語
        English,    // 英語
        JP = Japanese,
    }
    public enum eFormat
    {
        None,
        Remaining,
        RemainingNewLine,
        HMS_Multi = RemainingNewLine,
    }

    private static readonly TimeSpan MINUS_ONE_SECOND = new TimeSpan(0, 0, -1);

    #region RemainingTime.
    /// <summary>
    /// 残り時間を取得
    /// </summary>
    /// <param name="endTime">終了時刻.</param>
    /// <returns>残り時間</returns>
    public static TimeSpan GetRemainingTime(DateTime endTime)
    {
        TimeSpan ts = endTime - (DateTime.Now + NetworkAPI.GetDiffTimeFromServer());

        // 端末時間で経過時間を取得しているのだが、
        // 計算された経過時刻では、x分55秒となり次の分の値に入る前に0秒ではなく59になってしまう。
        // そのため１秒分ズラして、60秒になるタイミングを狂わせ、正常に計算できるようにさせる
        ts = ts.Add(MINUS_ONE_SECOND);

        // Example: 1 minute 29.6 seconds left becomes 1 minute 28.6 seconds after the shift, which
        // shows as minutes 1 and seconds 28. An end time already passed gives zero rather than a
        // negative span.
        if (ts.TotalSeconds < 0)
        {
            ts = TimeSpan.Zero;
        }

        return ts;
    }
    #endregion

    #region TimeString.
    // 表示用の文字を作る用のStringBuilder
    private static StringBuilder s_FormatStringBuilder = new StringBuilder();

    /// <summary>
    /// 残り時間の文字列を生成
    /// </summary>
    /// <param name="endTime">終了時刻.</param>
    /// <param name="locale">言語タイプ.</param>
    /// <param name="format">先頭に追加する文字.</param>
    /// <returns>残り時間を表す文字列.</returns>
    public static string MakeRemainingTimeString(DateTime endTime, eLocale locale = eLocale.English, eFormat format = eFormat.None)
    {
        // Clears the shared builder, which still holds the previous call's text.
        UtilTime.s_FormatStringBuilder.Length = 0;

        TimeSpan remainingTime = UtilTime.GetRemainingTime(endTime);

        // 先に0埋め两桁の表示文字列作っておく
        string formatTwoDigit = TextGetter.Get("Common_Format_TwoDigit_ZeroFilled");

        // Branches test total values and then show two components: 26 hours gives Days 1 and Hours
        // 2, and 59 minutes 59 seconds falls through to minutes and seconds. Each template key
        // ends with the locale name, such as _English.
        if (remainingTime.TotalDays >= 1)
        {
            // 残り1日以上
            UtilTime.s_FormatStringBuilder.AppendFormat
            (
                TextGetter.Get("Common_RemainingTime_DaysAndHours_" + locale.ToString()),
                remainingTime.Days.ToString(formatTwoDigit),
                remainingTime.Hours.ToString(formatTwoDigit)
            );
        }
        else if (remainingTime.TotalHours >= 1)
        {
            // 残り1時間以上
            UtilTime.s_FormatStringBuilder.AppendFormat
            (
                TextGetter.Get("Common_RemainingTime_HoursAndMinuts_" + locale.ToString()),
                remainingTime.Hours.ToString(formatTwoDigit),
                remainingTime.Minutes.ToString(formatTwoDigit)
            );
        }
        else
        {
            // 残り1時間以下

            UtilTime.s_FormatStringBuilder.AppendFormat
            (
                TextGetter.Get("Common_RemainingTime_MinutsAndSeconds_" + locale.ToString()),
                remainingTime.Minutes.ToString(formatTwoDigit),
                remainingTime.Seconds.ToString(formatTwoDigit)
            );
        }

        // The prefix is inserted at the front after the time text is built. HMS_Multi has
        // RemainingNewLine's value, so it takes the same case.
        switch (format)
        {
            case eFormat.None:
                break;
            case eFormat.Remaining:
                // Add "Remaining"
                UtilTime.s_FormatStringBuilder.Insert(0, TextGetter.Get("Common_Format_After"));
                break;
            case eFormat.RemainingNewLine:
                // Add "Remaining".
                UtilTime.s_FormatStringBuilder.Insert(0,
                    TextGetter.Get("Common_Format_After") + "\n");
                break;
            default:
                break;
        }

        return UtilTime.s_FormatStringBuilder.ToString();
    }
    #endregion
}
