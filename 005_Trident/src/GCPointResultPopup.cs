/*
 * Shows a point total rising or falling as five rolling digit columns. Init splits the starting
 * points into digits from ten-thousands down to ones. After the popup is shown, a coroutine moves
 * the value one point at a time. For each step it gives every column its old and new digit, slides
 * the text pairs down until none is moving, then swaps the pairs back into place. Bigger gaps run
 * more slide updates per frame. When the end value is reached a tap prompt appears, and the tap
 * dismisses the popup. Closing the popup stops a coroutine that is still running.
 */
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 攻略ポイント上昇結果ポップアップ
/// </summary>
public class GCPointResultPopup : BasePopupView
{
    /// <summary>
    /// 数値を一つ動かすクラス
    /// </summary>
    [System.Serializable]
    private class NumberDegit
    {
        /// <summary>旧ポイント</summary>
        private int m_BeforePoint;
        /// <summary>新ポイント</summary>
        private int m_AfterPoint;
        /// <summary>旧ポイント</summary>
        public Text m_BeforeText;
        /// <summary>新ポイント</summary>
        public Text m_AfterText;

        /// <summary>参照リスト</summary>
        private List<Text> m_TextList = new List<Text>();

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="point"></param>
        public void Init(int point)
        {
            // Init must run before SetPoint, Update or After, because those read m_TextList by
            // index.
            m_TextList.Add(m_BeforeText);
            m_TextList.Add(m_AfterText);

            m_TextList[0].text = point.ToString();
            m_TextList[1].text = point.ToString();
        }

        /// <summary>
        /// ポイントのセット
        /// </summary>
        /// <param name="beforePoint">旧</param>
        /// <param name="afterPoint">新</param>
        public void SetPoint(int beforePoint, int afterPoint)
        {
            m_BeforePoint = beforePoint;
            m_AfterPoint = afterPoint;

            m_TextList[0].text = beforePoint.ToString();
            m_TextList[1].text = afterPoint.ToString();
            
        }

        /// <summary>
        /// 動かす
        /// </summary>
        /// <returns>ポイント動かしている数</returns>
        public int Update(float deltaTime)
        {
            // A column whose digit does not change does not move and reports 0 at once.
            if(m_BeforePoint == m_AfterPoint)
            {
                return 0;
            }

            // 動かす領域内
            if(m_TextList[1].rectTransform.anchoredPosition.y >= -4f)
            {
                // The deltaTime parameter is not used; Time.deltaTime is read instead. Several
                // calls in one frame therefore move the text several frame-steps, which is how
                // waitskip speeds up the roll.
                float offset = Time.deltaTime * -200f;
                Vector2 vec = m_TextList[0].rectTransform.anchoredPosition;
                vec.y += offset;  
                m_TextList[0].rectTransform.anchoredPosition = vec;

                vec = m_TextList[1].rectTransform.anchoredPosition;
                vec.y += offset;
                m_TextList[1].rectTransform.anchoredPosition = vec;

                return 1;
            }

            return 0;
        }

        public void After()
        {
            // The text that slid out moves to the end of the list and goes back up to 48. The
            // incoming text settles at -4 as the one on view, ready for the next step.
            Text oldText = m_TextList[0];
            m_TextList.RemoveAt(0);
            m_TextList.Add(oldText);

            m_TextList[0].transform.SetPosY(-4f);
            m_TextList[1].transform.SetPosY(48f);
        }
    }

    [Header("----- GCPointResultPopup -----------------")]
    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private GameObject m_TapScreen;

    [SerializeField]
    private List<NumberDegit> m_NumberList;

    /// <summary>タップアクションを受け付けるかどうか</summary>
    private bool m_IsTapEnable = false;

    /// <summary>バトルレベル</summary>
    private int m_BattlePoint = 0;
    /// <summary>バトルレベル</summary>
    private int m_EndBattlePoint = 0;

    /// <summary>スコア</summary>
    private int m_Point = 0;
    /// <summary>スコア</summary>
    private int m_EndPoint = 0;

    /// <summary>
    /// Kept so that OnPostClose can stop the animation if the popup closes early.
    /// </summary>
    private Coroutine m_Coroutine = null;

    /// <summary>
    /// Times the whole count for the log line at its end.
    /// </summary>
    private Stopwatch m_Stopwatch = new Stopwatch();

    /// <summary>
    /// ポップアップが表示された後に呼び出される.
    /// </summary>
    public override void OnPostShow()
    {
        // The count starts only after the popup has finished showing.
        m_Coroutine = StartCoroutine(StartAnimationCoroutine());
    }

    /// <summary>ポップアップが閉じた後に呼び出される.</summary>
    public override void OnPostClose()
    {
        base.OnPostClose();

        // 停止
        if(m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }
    }

    /// <summary>
    /// ポップアップ初期化.
    /// </summary>
    /// <param name="beforePoint">戦闘前ポイント.</param>
    /// <param name="afterPoint">戦闘後ポイント.</param>
    public void Init(int beforePoint, int afterPoint)
    {
        // 初期値
        m_Point = beforePoint;
        m_EndPoint = afterPoint;

        int restPoint = m_Point;
        // Always splits into five digits (10000, 1000, 100, 10, 1), so m_NumberList needs at least
        // five entries. For example 1234 gives 0,1,2,3,4. A value of 100000 or more leaves more
        // than 9 in the first digit, so 123456 gives 12.
        int degit = 10000;
        int index = 0;
        do
        {
            int point = restPoint / degit;
            restPoint -= point * degit;
            
            degit /= 10;

            var n = m_NumberList[index];
            n.Init(point);

            index++;
        }
        while (degit >= 1);

        m_TapScreen.SetActive(false);
    }

    /// <summary>
    /// 演出の開始
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartAnimationCoroutine()
    {
        yield return new WaitForSeconds(0.8f);

        var interval = new WaitForSeconds(0f);

        int waitskip = 1;

        // どのくらいのしたで数を決めよう
        int sabun = m_EndPoint - m_Point;
        // The gap chooses how many slide updates run per frame. For example a gap of 25 gives 4,
        // and any gap of 50 or more gives 10. A falling count has a negative gap, so it always
        // uses 1.
        if(sabun < 10)
        {
            waitskip = 1;
        }
        else if(sabun < 20)
        {
            waitskip = 2;
        }
        else if(sabun < 30)
        {
            waitskip = 4;
        }
        else if (sabun < 40)
        {
            waitskip = 5;
        }
        else if (sabun < 50)
        {
            waitskip = 8;
        }
        else
        {
            waitskip = 10;
        }

        m_Stopwatch.Start();

        // ポイントが異なる限りずれループ
        while (m_Point != m_EndPoint)
        {
            // ひとつずつ増やす処理
            int beforePoint = m_Point;
            int afterPoint = m_Point;
            // The value moves one point toward the end value each pass, up or down.
            if(beforePoint < m_EndPoint)
            {
                afterPoint++;
            }
            else if(m_EndPoint < beforePoint)
            {
                afterPoint--;
            }

            // 最後のポイントは毎フレーム待って動かす
            if (m_Point == m_EndPoint - 1)
            {
                waitskip = 1;
            }


            // The old and new values are split digit by digit in the same way as Init, so only the
            // columns whose digit changes will move.
            int degit = 10000;
            int index = 0;
            int bf = beforePoint;
            int af = afterPoint;
            do
            {
                int before = bf / degit;
                bf -= before * degit;

                int after = af / degit;
                af -= after * degit;

                degit /= 10;

                var n = m_NumberList[index];
                n.SetPoint(before, after);

                index++;
            }
            while (degit >= 1);

            int sum = 0;
            int wait = 0;
            // Calls Update on every column and yields once every waitskip calls. It repeats until
            // no column reports movement, so one step ends only when every changing digit has
            // settled.
            do
            {
                sum = 0;
                foreach (var n in m_NumberList)
                {
                    sum += n.Update(Time.deltaTime);
                }

                wait++;
                if (wait % waitskip == 0)
                {
                    yield return null;
                }
            } while (sum > 0);

            // Every column is swapped, even the ones that did not move, so the text on view stays
            // at index 0 for the next step.
            foreach(var n in m_NumberList)
            {
                n.After();
            }

            // ポイントの更新
            m_Point = afterPoint;
        }

        m_Stopwatch.Stop();
        UnityEngine.Debug.Log("ProcessTime : " + m_Stopwatch.ElapsedMilliseconds + "[ms]");

        // 処理待ち
        yield return new WaitForSeconds(0.4f);
        // Cleared before the tap prompt so that OnPostClose does not try to stop a coroutine that
        // has already ended.
        m_Coroutine = null;

        // タップ受け付け解除
        m_TapScreen.SetActive(true);
        m_IsTapEnable = true;
    }

    /// <summary>
    /// タップ受付.
    /// </summary>
    public void OnTapScreen()
    {
        // Taps before the count finishes are ignored.
        if (m_IsTapEnable)
        {
            this.Dismiss();
        }
    }
}
