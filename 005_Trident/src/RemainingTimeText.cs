/*
 * Label that rewrites its countdown every frame from a stored end time, using the configured
 * locale and format. Nothing is written until SetTime has been called.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemainingTimeText : MonoBehaviour {
    [SerializeField]
    private Text m_Text = null;
    [SerializeField]
    private UtilTime.eLocale m_Locale = UtilTime.eLocale.JP;
    [SerializeField]
    private UtilTime.eFormat m_Format = UtilTime.eFormat.HMS_Multi;

    private System.DateTime m_EndTime;
    private bool m_IsTimeSet = false;

    private void Update()
    {
        if(false == this.m_IsTimeSet)
        {
            return;
        }
        
        // Recomputed on every Update, so the text keeps counting down without further calls.
        m_Text.text = UtilTime.MakeRemainingTimeString(this.m_EndTime, m_Locale, m_Format);
    }

    /// <summary>
    /// 表示を変更します。この呼び出しが無いと表示は変更されません
    /// </summary>
    /// <param name="endTime">終了時間</param>
    public void SetTime(System.DateTime endTime)
    {
        this.m_EndTime = endTime;
        this.m_IsTimeSet = true;
    }
}
