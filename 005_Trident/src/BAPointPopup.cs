/*
 * Shows how the arena points changed after a battle: a six-digit counter and a rank gauge move one
 * point per frame from the starting points toward the new total. Init works out the start value
 * and how far the gauge travels, OnPostShow starts the count in Update, and CheckEnd stops it and
 * schedules EndEffect. When the points cross a rank boundary, the first run stops at that boundary
 * and EndEffect calls Init again with the new class to count the rest. Otherwise EndEffect shows
 * the tap layer, and only then does OnClickClose close the popup. The training class uses tutorial
 * point data and always shows 0 as its number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BAPointPopup : BasePopupView
{
    /// <summary>
    /// A digit slot with two Text objects that can roll: the text at y -4 is the shown one, and the
    /// other waits at y 48.
    /// </summary>
    [System.Serializable]
    private class NumberDegit
    {
        private int m_BeforePoint = 0;
        private int m_AfterPoint = 0;

        /// <summary>
        /// Current order of the two texts: index 0 is the shown one and index 1 the incoming one.
        /// It is filled from the serialized texts on the first Init.
        /// </summary>
        private List<Text> m_TextList = new List<Text>();

        public Text m_BeforeText;
        public Text m_AfterText;


        public void Init(int point)
        {
            // Fills the list only once, so repeated Init calls reuse the same two texts.
            if (m_TextList.Count == 0)
            {
                m_TextList.Add(this.m_BeforeText);
                m_TextList.Add(this.m_AfterText);
            }

            // Both texts get the same digit, so a roll changes nothing until SetPoint gives them
            // different values.
            this.m_TextList[0].text = point.ToString();
            this.m_TextList[1].text = point.ToString();
        }

        public void SetPoint(int beforePoint, int afterPoint)
        {
            this.m_BeforePoint = beforePoint;
            this.m_AfterPoint = afterPoint;

            this.m_TextList[0].text = beforePoint.ToString();
            this.m_TextList[1].text = afterPoint.ToString();
        }



        /// <summary>
        /// Returns 1 while it still moves the texts. Returns 0 when before and after are equal, or
        /// once the incoming text has come down below y -4.
        /// </summary>
        public int Update(float deltaTime)
        {

            if (this.m_BeforePoint == this.m_AfterPoint)
            {
                return 0;
            }


            if (this.m_TextList[1].rectTransform.anchoredPosition.y >= -4)
            {
                // Moves both texts down by 200 units per second, taken from Time.deltaTime.
                float add = Time.deltaTime * -200;

                Vector2 pos = this.m_TextList[0].rectTransform.anchoredPosition;
                pos.y += add;
                this.m_TextList[0].rectTransform.anchoredPosition = pos;

                pos = this.m_TextList[1].rectTransform.anchoredPosition;
                pos.y += add;
                this.m_TextList[1].rectTransform.anchoredPosition = pos;

                return 1;
            }

            return 0;

        }

        /// <summary>
        /// After a roll, rotates the list so the incoming text becomes index 0, and puts the texts
        /// back at y -4 and 48 for the next roll.
        /// </summary>
        public void After()
        {
            Text tmp = this.m_TextList[0];
            this.m_TextList.RemoveAt(0);
            this.m_TextList.Add(tmp);

            this.m_TextList[0].transform.SetPosY(-4);
            this.m_TextList[1].transform.SetPosY(48);
        }
    }

    [Header("----- BAPointPopup -----------------")]
    /// <summary>
    /// 数字
    /// </summary>
    [SerializeField]
    private List<NumberDegit> m_NumberList;
    /// <summary>
    /// 数字オブジェ
    /// </summary>
    [SerializeField]
    private List<GameObject> m_NumberObjList;

    /// <summary>
    /// バッジ
    /// </summary>
    [SerializeField]
    private ArenaRankBadgeComponent m_RankBadge;

    /// <summary>
    /// ゲージ
    /// </summary>
    [SerializeField]
    private ArenaRankGaugeComponent m_RankGauge;

    /// <summary>
    /// テキスト
    /// </summary>
    [SerializeField]
    private GraphicFontText m_TopText;

    /// <summary>
    /// アニメーション後表示オブジェ
    /// </summary>
    [SerializeField]
    private GameObject m_TapScreenObj;

    /// <summary>
    /// ポイントゲージアニメーションの秒数
    /// </summary>
    [SerializeField]
    private float m_Second;

    /// <summary>
    /// Delay in seconds between the gauge reaching its target and EndEffect.
    /// </summary>
    private float m_EndDelay = 1f;


    private bool m_IsTapEnable = false;

    /// <summary>
    /// 開始時ポイント
    /// </summary>
    private int m_BeforePoint;
    /// <summary>
    /// openするときのゲージのポイント
    /// </summary>
    private int m_GaugePoint;

    /// <summary>
    /// 変動ポイント
    /// </summary>
    private int m_GetPoint;

    /// <summary>
    /// Signed distance the gauge travels in the current run; the run ends when m_GaugePoint equals
    /// m_BeforePoint plus this.
    /// </summary>
    private int m_PlusGaugePoint;

    /// <summary>
    /// 1フレームの変動圧
    /// </summary>
    private int m_IntervalPoint;

    /// <summary>
    /// True when the gauge's class boundaries differ before and after the battle; only then does
    /// the first run stop at a boundary and rerun Init.
    /// </summary>
    private bool m_IsChangeRank;

    /// <summary>
    /// Point span of the current class, RankUp minus RankDown, used as the gauge maximum.
    /// </summary>
    private int m_NextRankPoint;

    /// <summary>
    /// Point value at the lower end of the gauge for the current class.
    /// </summary>
    private int m_RankDownPoint;
    /// <summary>
    /// ランクアップ時の所属ポイント
    /// </summary>
    private int m_RankUpPoint;

    private ArenaRankBadgeComponent.eClass m_nowFirstClass;
    private uint m_nowSecondClass;

    private BattleArenaPointData m_data;

    /// <summary>
    /// Pitch cap and pitch step for the gauge sound in Update.
    /// </summary>
    private readonly int MAX_PITCH = 800;
    private readonly int PITCHUP_RATE = 10;


    /// <summary>
    /// Update counts only while this is true. OnPostShow and EndEffect (for a second run) set it,
    /// and CheckEnd clears it.
    /// </summary>
    private bool m_PlayFlag = false;


    /// <summary>
    /// Handle of the looping gauge sound; 0 means none is playing.
    /// </summary>
    private uint m_GaugeUpSoundId;

    public override void OnPreShow()
    {

    }

    public override void OnPostShow()
    {
        m_PlayFlag = true;
    }


    /// <summary>
    /// 番号の変動処理
    /// </summary>
    private void Update()
    {
        float pitchNum = 0;
        float upCountNum = 0;

        if (this.m_PlayFlag)
        {



            // Takes one step per frame while the gauge differs from the target, m_BeforePoint plus
            // m_PlusGaugePoint.
            if (this.m_GaugePoint != this.m_BeforePoint + this.m_PlusGaugePoint)
            {
                int value = 0;

                // value is always 0 here, so the step is -1 or +1 from the sign of
                // m_IntervalPoint. The gauge moves one point per frame, whatever m_Second is.
                if (value == 0)
                {
                    if (this.m_IntervalPoint < 0)
                    {
                        value = -1;
                    }
                    else
                    {
                        value = 1;
                    }
                }

                // These counters are locals, so each moving frame computes 1 / 2 * 10 = 5 as the
                // pitch, and the 800 cap is not reached.
                upCountNum += 1f;
                pitchNum = upCountNum/2;
                if(pitchNum*PITCHUP_RATE > MAX_PITCH)
                {
                    pitchNum = MAX_PITCH;
                }else
                {
                    pitchNum = pitchNum * PITCHUP_RATE;
                    
                }
                SoundManager.PitchSEDirect(m_GaugeUpSoundId, pitchNum);

                // The step snaps to the target instead of passing it. Example: before 100, plus 3:
                // the gauge goes 100, 101, 102; then 102 + 1 is not below 103, so it is set to
                // 103.
                if (m_PlusGaugePoint > 0)
                {
                    if (this.m_BeforePoint + this.m_PlusGaugePoint > value + this.m_GaugePoint)
                    {
                        this.m_GaugePoint += value;
                    }
                    else
                    {
                        this.m_GaugePoint = this.m_BeforePoint + this.m_PlusGaugePoint;
                    }

                }
                else
                {
                    if (this.m_BeforePoint + this.m_PlusGaugePoint < value + this.m_GaugePoint)
                    {
                        this.m_GaugePoint += value;
                    }
                    else
                    {
                        this.m_GaugePoint = this.m_BeforePoint + this.m_PlusGaugePoint;
                    }
                }



            }

            this.SetPointText(this.m_GaugePoint);

            // The training class always shows 0, overriding the text just set.
            if(m_nowFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
            {
                this.SetPointText(0);                
            }

            this.SetPoint();
            // Called on every playing frame; once it ends the run, m_PlayFlag is false and it is
            // not called again until a rerun.
            this.CheckEnd();

        }

    }


    /// <summary>
    /// data: バトルサーバーから帰ったきたPointの情報
    /// nowFirstClass: 視覚的に現在保持しているクラス
    /// nowSecondClass:        〃               の級(Classが明確になるまである意味がない)
    /// afterRankChange:ランク変動後の表記を行うか
    /// </summary>
    public void Init(BattleArenaPointData data, ArenaRankBadgeComponent.eClass nowFirstClass, uint nowSecondClass, bool afterRankChange)
    {
        // A null data object is replaced with a default-constructed one, so the rest of Init can
        // run.
        if (data == null)
        {
            Debug.Log("*** ダミーデータの生成");
            data = new BattleArenaPointData();
        }

        this.m_data = data;

        this.m_nowFirstClass = nowFirstClass;
        this.m_nowSecondClass = nowSecondClass;

        this.m_RankGauge.DispRankPoint(true, true);

        // The training class swaps in tutorial point data before any value is read.
        if(m_nowFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
        {
            m_data.SetTutorialPointData();
        }

        // The first run uses the class boundaries from before the battle; a rerun after a rank
        // change uses the boundaries from after it.
        if (!afterRankChange)
        {

            this.m_RankGauge.Initialize(this.m_data.beforeStartFirstClass, this.m_data.beforeStartSecondClass, true, true);
            this.m_RankGauge.Initialize(this.m_data.beforeEndFirstClass, this.m_data.beforeEndSecondClass, false, true);
            this.m_RankDownPoint = this.m_data.beforeStartPoint;
            this.m_RankUpPoint = this.m_data.beforeEndPoint;
        }
        else
        {
            this.m_RankGauge.Initialize(this.m_data.afterStartFirstClass, this.m_data.afterStartSecondClass, true, true);
            this.m_RankGauge.Initialize(this.m_data.afterEndFirstClass, this.m_data.afterEndSecondClass, false, true);
            this.m_RankDownPoint = this.m_data.afterStartPoint;
            this.m_RankUpPoint = this.m_data.afterEndPoint;
        }

        // For Gold class with second class 1, and for the training class, one end of the gauge is
        // set up again with 10000 and the point display is changed.
        if(nowFirstClass == ArenaRankBadgeComponent.eClass.Class_Gold && nowSecondClass == 1)
        {
            Debug.Log("---- パッチA処理が入りました。");
            this.m_RankGauge.Initialize(ArenaRankBadgeComponent.eClass.Class_Gold, 10000, false, true);
            this.m_RankGauge.DispRankPoint(true, false);
        }else
        if(nowFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
        {
            Debug.Log("---- パッチB処理が入りました。");
            this.m_RankGauge.Initialize(ArenaRankBadgeComponent.eClass.Class_Training, 10000, true, true);
            this.m_RankGauge.DispRankPoint(false, false);
        }
        
        this.m_RankBadge.Initialize(nowFirstClass, nowSecondClass);


        this.m_RankGauge.SetRankPoint(this.m_RankDownPoint, this.m_RankUpPoint);

        // Example: RankDown 1000 and RankUp 1500 give a 500-point span, and SetPoint then shows
        // gauge 1200 as 200 of 500.
        this.m_NextRankPoint = this.m_RankUpPoint - this.m_RankDownPoint;


        this.SetPoint();

        if (!afterRankChange)
        {

            this.m_BeforePoint = this.m_data.beforePoint;
            this.m_GaugePoint = this.m_data.beforePoint;
            this.m_GetPoint = this.m_data.addPoint;

            // The counted gain becomes 0 if it would take the total below 0 or if the points did
            // not change.
            if (this.m_data.beforePoint + this.m_data.addPoint < 0)
            {
                this.m_GetPoint = 0;
            }

            if (this.m_data.beforePoint == this.m_data.afterPoint)
            {
                this.m_GetPoint = 0;
            }


            // afterRankChange is false here, so a rank change means any difference in the gauge's
            // start or end class.
            if ((this.m_data.beforeStartFirstClass == this.m_data.afterStartFirstClass &&
                this.m_data.beforeStartSecondClass == this.m_data.afterStartSecondClass &&
                this.m_data.beforeEndFirstClass == this.m_data.afterEndFirstClass &&
                this.m_data.beforeEndSecondClass == this.m_data.afterEndSecondClass)|| afterRankChange)
            {
                this.m_IsChangeRank = false;
            }
            else
            {
                this.m_IsChangeRank = true;
            }

            // When a boundary is crossed, the first run stops at it. Example: before 1400, RankUp
            // 1500, after 1550: plus is 100, the gauge stops at 1500, and EndEffect reruns Init
            // with the new class.
            if (this.m_data.afterPoint <= this.m_RankDownPoint && this.m_IsChangeRank)
            {
                this.m_PlusGaugePoint = this.m_RankDownPoint - this.m_BeforePoint;
            }
            else if (this.m_data.afterPoint >= this.m_RankUpPoint && this.m_IsChangeRank)
            {
                this.m_PlusGaugePoint = this.m_RankUpPoint - this.m_BeforePoint;
            }
            else
            {
                this.m_PlusGaugePoint = this.m_GetPoint;
            }

            // Update uses only the sign of this value. The division is by a float, so for example
            // 30 / 2.0 = 15.
            this.m_IntervalPoint = Mathf.CeilToInt(this.m_PlusGaugePoint / this.m_Second);

        }
        else
        {
            // A rerun starts where the first run stopped (0 after a training reset) and counts to
            // the final afterPoint.
            this.m_BeforePoint = this.m_GaugePoint;

            this.m_GetPoint = this.m_data.afterPoint - this.m_BeforePoint;

            // afterRankChange is true here, so the condition always holds and m_IsChangeRank is
            // false. The rerun never stops at another boundary, and EndEffect then shows the tap
            // layer.
            if ((this.m_data.beforeStartFirstClass == this.m_data.afterStartFirstClass &&
                this.m_data.beforeStartSecondClass == this.m_data.afterStartSecondClass &&
                this.m_data.beforeEndFirstClass == this.m_data.afterEndFirstClass &&
                this.m_data.beforeEndSecondClass == this.m_data.afterEndSecondClass) || afterRankChange)
            {
                this.m_IsChangeRank = false;
            }
            else
            {
                this.m_IsChangeRank = true;
            }

            if (this.m_data.afterPoint <= this.m_RankDownPoint && this.m_IsChangeRank)
            {
                this.m_PlusGaugePoint = this.m_RankDownPoint - this.m_BeforePoint;
            }
            else if (this.m_data.afterPoint >= this.m_RankUpPoint && this.m_IsChangeRank)
            {
                this.m_PlusGaugePoint = this.m_RankUpPoint - this.m_BeforePoint;
            }
            else
            {
                this.m_PlusGaugePoint = this.m_GetPoint;
            }

            this.m_IntervalPoint = Mathf.CeilToInt(this.m_PlusGaugePoint / this.m_Second);
        }

        this.SetPointText(this.m_GaugePoint);

        m_TapScreenObj.SetActive(false);
        // The looping gauge sound starts at pitch 0 only if the gauge will move. With no movement,
        // Update ends the run on its first frame.
        if(m_PlusGaugePoint != 0)
        {
            m_GaugeUpSoundId = SoundManager.PlaySE(SoundConst.HunterLvGaugeUp, 3.5f, true);
            SoundManager.PitchSEDirect(m_GaugeUpSoundId, 0);
        }

    }


    /// <summary>
    /// 数字変更処理
    /// </summary>
    private void SetPointText(int _point)
    {
        // Splits the value into six digits, from the 100000 place down to 1, so m_NumberList needs
        // six entries. Example: 1234 gives 0, 0, 1, 2, 3, 4 and shows the last four digit objects.
        var restPoint = _point;
		
        var placeValue = 100000;
		
        int count = 0;
        do
        {
            var digit = restPoint / placeValue;
            restPoint -= digit * placeValue;
            placeValue /= 10;
			
            var obj = this.m_NumberList[count];
            obj.Init(digit);
			
            count++;
        } while (1 <= placeValue);
		
        // Hides every digit object except the last, then shows as many as the decimal length of
        // _point, counted back from the last index.
        for (int i = 0; i < m_NumberObjList.Count - 1; i++)
        {
            m_NumberObjList[i].SetActive(false);
        }
        for (int i = m_NumberObjList.Count - _point.ToString().Length; i < m_NumberObjList.Count; i++)
        {
            m_NumberObjList[i].SetActive(true);
        }

    }


    /// <summary>
    /// ポイントの反映が終了しているかチェックする
    /// </summary>
    private void CheckEnd()
    {
        // Ends the run by stopping the gauge sound. EndEffect then runs after m_EndDelay, called
        // by its method name, so renaming EndEffect breaks this call.
        if (this.m_GaugePoint == this.m_BeforePoint + this.m_PlusGaugePoint)
        {
            m_PlayFlag = false;
            if (m_GaugeUpSoundId != 0)
            {
                SoundManager.StopSEDirect(m_GaugeUpSoundId);
                m_GaugeUpSoundId = 0;
            }
            this.Invoke("EndEffect", this.m_EndDelay);
        }
    }

    private void EndEffect()
    {
        //変動フラグを通過したときの演出
        if (this.m_GaugePoint == this.m_RankUpPoint && this.m_IsChangeRank)
        {
            // Stopping exactly on a boundary with a rank change ends the first run. In training,
            // the tutorial data is reset and the rerun starts from 0.
            if(m_nowFirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
            {
                Debug.Log("**** リセットしました");
                m_data.ResetTutorialPointData();
                m_GaugePoint = 0;
            }
            // Reruns Init with the classes after the change and resumes counting toward the final
            // points.
            this.Init(this.m_data, m_data.afterFirstClass, m_data.afterSecondClass, true);
            this.m_NextRankPoint = this.m_RankUpPoint - this.m_RankDownPoint;
            this.SetPoint();

            this.m_PlayFlag = true;
        }
        else if (this.m_GaugePoint == this.m_RankDownPoint && this.m_IsChangeRank)
        {
            this.Init(this.m_data, m_data.afterFirstClass, m_data.afterSecondClass, true);
            this.m_NextRankPoint = this.m_RankUpPoint - this.m_RankDownPoint;
            this.SetPoint();

            this.m_PlayFlag = true;
        }
        else
        {
            // No further run is needed, so the tap layer appears and closing becomes possible.
            this.m_TapScreenObj.SetActive(true);
        }
    }

    /// <summary>
    /// ゲージの数字のセット
    /// </summary>
    private void SetPoint()
    {
        // Gauge value measured from the lower end of the current class.
        int gaugePoint = this.m_GaugePoint - this.m_RankDownPoint;

        this.m_RankGauge.SetGauge(gaugePoint, this.m_NextRankPoint);

    }




    public override void OnClickClose()
    {
        // Close is ignored until the tap layer is shown, so the popup cannot close while the count
        // is still running.
        if (this.m_TapScreenObj.activeSelf)
        {
            Dismiss();
            
            if (m_GaugeUpSoundId != 0)
            {
                SoundManager.StopSEDirect(m_GaugeUpSoundId);
                m_GaugeUpSoundId = 0;
            }
        }
    }
}
