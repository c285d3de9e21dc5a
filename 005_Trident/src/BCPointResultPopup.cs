/*
 * Shows the battle-point result after a campaign battle: up to three battle entries with their
 * result icons and '+points', then a digit-rolling count from the previous BP total to the new
 * one. Init builds the icons and texts from BattleCampaignPointData and starts
 * AnimationNewNowResult. That coroutine fades in the earlier entries, animates the latest one,
 * then runs PlayBPCountUp. Update drives the spinning effect and an eight-particle burst every
 * frame, using counters the coroutine resets when it activates them. Each NumberDegit rolls one
 * digit between two stacked texts; a tap closes the popup only after the count-up has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// BaseCampaignResult_1のポップア
/// </summary>
public class BCPointResultPopup : BasePopupView
{
    /// <summary>
    /// One digit of the BP display, made of two texts that scroll together: m_TextList[0] is the
    /// one showing and m_TextList[1] the one entering from above (y 48 against the resting y −4).
    /// </summary>
    [Serializable]
    private class NumberDegit
    {
        private int m_BeforePoint;

        private int m_AfterPoint;

        public Text m_BeforeText;

        public Text m_AfterText;

        private List<Text> m_TextList = new List<Text>();

        /// <summary>
        /// Appends both texts to the list, so it must run only once per instance; both start on the
        /// same digit.
        /// </summary>
        public void Init(int point)
        {
            m_TextList.Add(m_BeforeText);
            m_TextList.Add(m_AfterText);
            m_TextList[0].text = point.ToString();
            m_TextList[1].text = point.ToString();
        }

        /// <summary>
        /// Writes the digit being left and the digit being entered; Update compares the two to
        /// decide whether to scroll.
        /// </summary>
        public void SetPoint(int beforePoint, int afterPoint)
        {
            m_BeforePoint = beforePoint;
            m_AfterPoint = afterPoint;

            m_TextList[0].text = beforePoint.ToString();
            m_TextList[1].text = afterPoint.ToString();
        }

        /// <summary>
        /// Returns 1 while this digit is still scrolling and 0 once it is done or unchanged. Both
        /// texts move down 200 units per second of Time.deltaTime until the incoming text drops
        /// below y −4; a digit whose value does not change never moves.
        /// </summary>
        public int Update(float deltaTime)
        {
            if (m_BeforePoint == m_AfterPoint)
            {
                return 0;
            }

            if (m_TextList[1].rectTransform.anchoredPosition.y >= -4.0f)
            {
                var change = Time.deltaTime * -200.0f;

                var anchoredPos = m_TextList[0].rectTransform.anchoredPosition;
                anchoredPos.y += change;
                m_TextList[0].rectTransform.anchoredPosition = anchoredPos;

                anchoredPos = m_TextList[1].rectTransform.anchoredPosition;
                anchoredPos.y += change;
                m_TextList[1].rectTransform.anchoredPosition = anchoredPos;

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Swaps the roles of the two texts after a scroll and snaps them back: the text now
        /// showing goes to y −4, the spare to y 48, ready for the next SetPoint. It runs on every
        /// digit, changed or not.
        /// </summary>
        public void After()
        {
            var tempText = m_TextList[0];
            m_TextList.RemoveAt(0);
            m_TextList.Add(tempText);

            m_TextList[0].transform.SetPosY(-4.0f);
            m_TextList[1].transform.SetPosY(48.0f);
        }
    }

	[Header("----- BCPointResultPopup -----------------")]
    [SerializeField]
    private GameObject m_TapScreen = null;

    [SerializeField]
    private List<NumberDegit> m_NumberList = null;

    [SerializeField]
    private GraphicFontText[] m_txtBattlePoint = null;
    
    [SerializeField]
    private AlphaSplitImage[] m_imgBPIcon = null;

    [SerializeField]
    private GameObject[] m_drawBpObject = null;

    [SerializeField]
    private AlphaSplitImage[] m_img1stResultIcon = null;

    [SerializeField]
    private AlphaSplitImage[] m_img2ndResultIcon = null;

    [SerializeField]
    private AlphaSplitImage[] m_img3rdResultIcon = null;

    [SerializeField]
    private GameObject[] m_objResultIconRoot = null;

    [SerializeField]
    private AlphaSplitImage[] m_imgResultIconRoot = null;

    [SerializeField]
    private AlphaSplitImage m_imgKurukuruEffect = null;

    [SerializeField]
    private Image[] m_imgParticle = null;

    [SerializeField]
    private GameObject m_objParticleRoot = null;

    /// <summary>
    /// One row per battle entry, filled in Init from the three serialized arrays; the columns are
    /// treasure, then MVP or left flag, then first place or right flag.
    /// </summary>
    private AlphaSplitImage[][] m_imgResultIcon = new AlphaSplitImage[3][];

    /// <summary>
    /// Set only when the count-up ends; OnTapScreen checks it.
    /// </summary>
    private bool m_IsTapEnable = false;

    private int m_StartPoint;

    private int m_EndPoint;

    private BattleCampaignPointData m_data;

    /// <summary>
    /// Frame counters read by Update: the particle counter stops at 24, and the spin counter keeps
    /// counting.
    /// </summary>
    private uint m_uiParticleCount;
    private uint m_uiKurukuruCount;

    private void Update()
    {
        if(m_data == null)
        {
            return;
        }

        // くるくるアニメーションしてから縮む
        if (m_imgKurukuruEffect.gameObject.activeSelf)
        {
            // Over its first six frames the spin effect grows by 0.2 per frame (0, 0.2 … 1.0),
            // then stays at full size while it keeps turning 3° per frame.
            if (m_uiKurukuruCount < 6)
            {
                var scale = m_uiKurukuruCount * 0.2f;
                m_imgKurukuruEffect.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
            }
            m_imgKurukuruEffect.gameObject.transform.Rotate(new Vector3(0.0f, 0.0f, -3.0f));
            m_uiKurukuruCount++;
        }

        // パーティクル回して消す
        if (m_objParticleRoot.activeSelf)
        {
            // Without battle data the particle step is skipped.
            if (m_data.BattleSetList == null)
            {
                return;
            }

            // Places eight particles at 45° steps on a circle. For counter values 0–3 the radius
            // is 20 × count at full alpha. From 4 the radius stays at 80 and alpha is (24 − count)
            // × 0.05, reaching 0 at 24, where the counter stops, so the particles end invisible.
            // m_imgParticle needs at least eight entries.
            for (int i = 0; i < 8; i++)
            {
                var cnt = m_uiParticleCount % 25;
                uint ex = 0;

                if (cnt < 4)
                {
                    ex = cnt;
                    m_imgParticle[i].color = getColor(m_imgParticle[i].color, 1.0f);
                }
                else
                {
                    var alpha = (24 - cnt) * 0.05f;
                    ex = 4;
                    m_imgParticle[i].color = getColor(m_imgParticle[i].color, alpha);
                }

                var posX = Mathf.Cos(45 * i * Mathf.PI / 180) * 20 * ex;
                var posY = Mathf.Sin(45 * i * Mathf.PI / 180) * 20 * ex;
                m_imgParticle[i].transform.localPosition = new Vector3(posX, posY, 0);
                m_imgParticle[i].gameObject.SetActive(true);
            }

            if (m_uiParticleCount < 24)
            {
                m_uiParticleCount++;
            }
        }
    }

    /// <summary>
    /// A null argument is replaced with an empty data object. BattleSetList[0] is read below only
    /// when the list has entries.
    /// </summary>
    public void Init(BattleCampaignPointData _data)
    {
        if(_data == null)
        {
            _data = new BattleCampaignPointData();
        }

        this.m_data = _data;

        // BP初期化
        for (int i=0; i<m_txtBattlePoint.Length; i++)
        {
            m_txtBattlePoint[i].text = "";
        }

        // 表示オブジェ
        for (int i = 0; i < m_drawBpObject.Length; i++)
        {
            m_drawBpObject[i].SetActive(false);
        }

        // リザルトアイコン初期化
        this.m_imgResultIcon[0] = m_img1stResultIcon;
        this.m_imgResultIcon[1] = m_img2ndResultIcon;
        this.m_imgResultIcon[2] = m_img3rdResultIcon;
        // All three root icons take their sprite from the first entry's icon type.
        if (_data.BattleSetList != null && _data.BattleSetList.Count > 0)
        {
            for (int i=0; i<3; i++)
            {
                this.m_imgResultIconRoot[i].SetSprite(BattleCampaignChallengeHistoryListItem.GetResultIconName(_data.BattleSetList[0].IconType, 0, true));
            }
        }

        // All nine result icons start hidden; AnimationNewNowResult shows them.
        for (int i = 0; i < 3; i++)
        {
            this.m_imgResultIcon[i][0].gameObject.SetActive(false);
            this.m_imgResultIcon[i][1].gameObject.SetActive(false);
            this.m_imgResultIcon[i][2].gameObject.SetActive(false);
        }

        this.m_imgKurukuruEffect.gameObject.SetActive(false);

        m_objParticleRoot.SetActive(false);
        m_uiParticleCount = 0;

        for (int i = 0; i < m_imgParticle.Length; i++ )
        {
            m_imgParticle[i].color = getColor(m_imgParticle[i].color, 1.0f);
            m_imgParticle[i].gameObject.SetActive(false);
        }


        // 最初は赤玉にする
        if (m_data.BattleSetList != null)
        {
            // Entry i fills row i of the icon grid and BP text i, so at most three entries fit.
            // IconType 1 uses treasure, MVP and first-place icons; any other type uses treasure
            // plus the left and right flag icons. A nonzero flag picks the colour sprite, zero the
            // mono one.
            for ( int i=0; i<m_data.BattleSetList.Count; i++)
            {
                if (m_data.BattleSetList[i].IconType == 1u) // 戦隊戦
                {
                    if( m_data.BattleSetList[i].TreasureFlag != 0) { this.m_imgResultIcon[i][0].SetSprite("BC_treasure_color", false); }
                    else																{ this.m_imgResultIcon[i][0].SetSprite("BC_treasure_mono", false); }

                    if ( m_data.BattleSetList[i].MvpFlag != 0 )	{ this.m_imgResultIcon[i][1].SetSprite("BC_MVP_color", false); }
                    else										{ this.m_imgResultIcon[i][1].SetSprite("BC_MVP_mono", false); }

                    if (m_data.BattleSetList[i].FirstFlag != 0)	{ this.m_imgResultIcon[i][2].SetSprite("BC_1st_color", false); }
                    else                                        { this.m_imgResultIcon[i][2].SetSprite("BC_1st_mono", false); }
                }
                else																// 蹂躙戦
                {
                    if (m_data.BattleSetList[i].TreasureFlag != 0)	{ this.m_imgResultIcon[i][0].SetSprite("BC_treasure_color", false); }
                    else																{ this.m_imgResultIcon[i][0].SetSprite("BC_treasure_mono", false); }

                    if (m_data.BattleSetList[i].LeftFlag(m_data.BattleSetList[i].IconType) != 0)		{ this.m_imgResultIcon[i][1].SetSprite("BC_MDT_color", false); }
                    else														{ this.m_imgResultIcon[i][1].SetSprite("BC_MDT_mono", false); }

                    if ( m_data.BattleSetList[i].RightFlag(m_data.BattleSetList[i].IconType) != 0 )		{ this.m_imgResultIcon[i][2].SetSprite("BC_LST_color", false); }
                    else														{ this.m_imgResultIcon[i][2].SetSprite("BC_LST_mono", false); }
                }

                // Shown as '+' and the entry's points, e.g. '+12'.
                this.m_txtBattlePoint[i].text = string.Format("+{0}", _data.BattleSetList[i].Point);
            }
        }

        // 開始/終了ポイント取得
        m_StartPoint = _data.beforePoint;
        m_EndPoint = _data.afterPoint;

        // ポイント設定
        int point = m_StartPoint;

        // Splits the start point into two digits, tens first, with the divider going 10 → 1 → 0:
        // 47 gives 4, then 7. Only two NumberDegit entries are used, and a value of 100 or more
        // puts the whole quotient into the first one (e.g. 12 for 123).
        int divider = 10; // 割る数
        int index = 0;

        do
        {
            int temp = point / divider;
            point -= temp * divider;

            divider /= 10;

            var number = m_NumberList[index];
            number.Init(temp);
            index++;
        }
        while (divider >= 1);

        // 完了したら開くので誤爆防止
        m_TapScreen.SetActive( false );

        // The tap screen was hidden just above and stays hidden until PlayBPCountUp finishes.
        StartCoroutine(AnimationNewNowResult());
    }

    private IEnumerator AnimationNewNowResult()
    {
        float fDelayTime = 0.05f; // 演出少し速く.

        yield return new WaitForSeconds(1.0f);

        // With no entries the icon animation is skipped and the count-up follows the one-second
        // wait.
        if (m_data.BattleSetList == null || m_data.BattleSetList.Count == 0)
        {
            yield return StartCoroutine(PlayBPCountUp());
            yield break;
        }

        // 1回目から徐々にフェードイン
        {
            // Every entry except the latest fades in together over five steps (alpha 0.2, 0.4 …
            // 1.0), one step every 0.05 s.
            int frame = 0;
            while (frame < 5)
            {
                for (int i = 0; i < m_data.BattleSetList.Count - 1; i++)
                {
                    float alpha = (frame + 1) * 0.2f;

                    for (int j = 0; j < 3; j++)
                    {
                        m_imgResultIcon[i][j].ShowingImage.color = getColor(m_imgResultIcon[i][j].ShowingImage.color, alpha);
                        m_imgResultIcon[i][j].gameObject.SetActive(true);
                    }
                    
                    m_txtBattlePoint[i].color = getColor(m_txtBattlePoint[i].color, alpha);

                    m_imgBPIcon[i].ShowingImage.color = getColor(m_imgBPIcon[i].ShowingImage.color, alpha);
                    m_drawBpObject[i].SetActive(true);
                }

                yield return new WaitForSeconds(fDelayTime);
                frame++;
            }
        }
   
        yield return new WaitForSeconds(fDelayTime * 4);

        // 最新の結果のみ見せる
        {
            // The latest entry is the last in the list; its three icons appear one after another.
            int index = m_data.BattleSetList.Count - 1;

            var data = m_data.BattleSetList[index];

            // 宝、MVP、1位獲得判定表示演出
            float[] fScaleBaseWin = new float[]
            {
                1.3f,
				1.15f,
				1.0f,
				0.95f,
				1.0f,
			};

            // Five scale keyframes per icon, one every 0.05 s: a won icon overshoots to 1.3 and
            // settles through 0.95 to 1.0, while a lost one eases from 1.04 to 1.0.
            float[] fScaleBaseLose = new float[]
            {
                1.04f,
				1.03f,
				1.02f,
				1.01f,
				1.0f,
			};

            // Win or lose comes from the treasure, MVP and first-place flags for every icon type,
            // and only a value of exactly 1 counts as a win.
            var winFlag = new uint[]
            {
                data.TreasureFlag,
                data.MvpFlag,
                data.FirstFlag,
            };


            for (int i = 0; i < 3; i++)
            {
                // Before the third icon, if the entry earned any points, the spin effect starts at
                // the entry's root from scale 0, and its counter is reset so Update grows it.
                if (i == 2 && data.Point != 0)
                {
                    var pos =  m_objResultIconRoot[index].transform.localPosition;
                    m_imgKurukuruEffect.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
                    m_imgKurukuruEffect.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

                    m_imgKurukuruEffect.gameObject.SetActive(true);
                    m_uiKurukuruCount = 0;
                }

                for (int j = 0; j < 5; j++)
                {
                    float fScale;

                    if (winFlag[i] == 1)
                    {
                        fScale = fScaleBaseWin[j];
                    }
                    else
                    {
                        fScale = fScaleBaseLose[j];
                    }

                    m_imgResultIcon[index][i].gameObject.transform.localScale = new Vector3(fScale, fScale, 1.0f);
                    m_imgResultIcon[index][i].gameObject.SetActive(true);

                    yield return new WaitForSeconds(fDelayTime);
                }
            }

            yield return new WaitForSeconds(1.0f);

            m_drawBpObject[index].SetActive(true);
            
            // Particles burst 120 units below the entry's root, with the stamp sound, only for a
            // positive point gain.
            if (data.Point > 0)
            {
                var pos = m_objResultIconRoot[index].transform.localPosition;
                m_objParticleRoot.transform.localPosition = new Vector3(pos.x, pos.y - 120.0f, pos.z);

                SoundManager.PlaySE(SoundConst.GuildBingoStamp);
                m_objParticleRoot.SetActive(true);
            }
            
        }

        yield return StartCoroutine(PlayBPCountUp());
    }

    private IEnumerator PlayBPCountUp()
    {
        // 少し待たせる
        yield return new WaitForSeconds(1.0f);

        // One WaitForSeconds instance is reused for every step.
        var interval = new WaitForSeconds(0.2f);

        // Counts one point per step toward m_EndPoint, up or down. Each step waits 0.2 s plus the
        // roll time, so a gain of 30 takes more than six seconds; equal start and end go straight
        // to the tap screen.
        while (m_StartPoint != m_EndPoint)
        {
            // 次のBP設定
            int beforePoint = m_StartPoint;
            int afterPoint  = m_StartPoint;

            if (beforePoint < m_EndPoint)
            {
                afterPoint++;
            }
            else if (m_EndPoint < beforePoint)
            {
                afterPoint--;
            }

            // 加算SE
            SoundManager.PlaySE(SoundConst.HunterLvGaugeUp, 3.5f, false, 0.4f);

            // Both values are split into digits as in Init. For 39 → 40 the tens go 3→4 and the
            // units 9→0, so both digits roll; for 38 → 39 only the units roll.
            int placeValue = 10; // 割る数
            int index = 0;

            int bf = beforePoint;
            int af = afterPoint;

            do
            {
                int beforeDigit = bf / placeValue;
                bf -= beforeDigit * placeValue;

                int afterDigit = af / placeValue;
                af -= afterDigit * placeValue;

                placeValue /= 10;

                var number = m_NumberList[index];
                number.SetPoint(beforeDigit, afterDigit);
                index++;
            }
            while (placeValue >= 1);

            // 次のカウントに進む前に待つ
            yield return interval;

            // 値の思考概念が終わるまで動かす
            int sum = 0;
            // Lets every digit scroll until none reports movement, taking at least one frame.
            do
            {
                sum = 0;
                foreach (var number in m_NumberList)
                {
                    sum += number.Update(Time.deltaTime);
                }
                yield return null;
            }
            while (sum > 0);

            // 全てを次のカウントに設定
            foreach (var number in m_NumberList)
            {
                // Resets every digit's texts for the next step.
                number.After();
            }

            m_StartPoint = afterPoint;
        }

        yield return new WaitForSeconds(0.4f);
        // Only from here on can a tap dismiss the popup.
        m_TapScreen.SetActive(true);
        m_IsTapEnable = true;

        yield return null;
    }

    /// <summary>
    /// Returns a copy of the colour with only alpha replaced.
    /// </summary>
    private Color getColor(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public void OnTapScreen()
    {
        if (m_IsTapEnable)
        {
            Dismiss();
        }
    }
}
