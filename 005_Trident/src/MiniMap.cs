/*
 * Draws the race progress mini map: a gauge that fills as the treasure team nears the goal, a
 * treasure marker on that gauge, and a four-digit readout of the player's team's remaining
 * distance. Awake picks the map width from the screen aspect and reads the gauge width.
 * SetGoalPositionX must be called before UpdateObject, which reads team positions from
 * BattleManager shifted by its OffsetX. A one-shot listener set with SetOnDistanceListener fires
 * the first time the remaining distance reaches its threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniMap : MonoBehaviour
{
    private const string CONST_NUM_FORMAT = "D4";

    private const float SHORT_WIDTH = 180f;
    private const float LONG_WIDTH = 250f;
    private const float BG_OFFSET = 55f;

    [SerializeField]
    private RectTransform m_GaugeBackground;

    [SerializeField]
    private RectTransform m_GaugeForeground;

    [SerializeField]
    private RectTransform m_TreasureIcon;

    [SerializeField]
    private Text m_RemainDistanceText;

    [SerializeField]
    private RectTransform m_Background;

    [SerializeField]
    private GameObject m_RootDistanceObject;

    [SerializeField]
    private RectTransform[] m_VariableWidthTransformList = new RectTransform[0];

    private float m_GaugeWidth;

    private float m_GoalPositionX;

    private float m_DistanceThreshold;

    private System.Action<int> m_OnDistanceListener;

    private float m_OffsetX;

    private float m_RemainDistance;
    /// <summary>
    /// Last value computed by SetDistance, already clamped to 0..9999; it stays 0 until the first
    /// update that finds my team.
    /// </summary>
    public float RemainDistance { get { return m_RemainDistance; } }
    
    private Dictionary<int, string> m_SpriteNameDict = new Dictionary<int, string>();

    private void Awake()
    {
        float widthHeightRatio = SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth / SingletonMonoBehaviour<MenuManager>.Instance.ScreenHeight;

        // Aspect ratios up to 1.667 get 180 and wider ones get 250; for example, a ratio of 1.78
        // gives 250, with a background of 305.
        float resultWidth = widthHeightRatio <= 1.667f ? SHORT_WIDTH : LONG_WIDTH;
        for( int i=0; i<this.m_VariableWidthTransformList.Length; i++ )
        {
            this.m_VariableWidthTransformList[ i ].SetWidth(resultWidth);
        }
        this.m_Background.SetWidth(resultWidth + BG_OFFSET);
        // Full gauge length, used as the 100% width by SetGauge and SetTreasureIcon.
        this.m_GaugeWidth = this.m_GaugeBackground.GetWidth();
    }

    public void UpdateObject()
    {
        BattleTeam treasure = SingletonMonoBehaviour<BattleManager>.Instance.treasureTeam;
        if(treasure != null)
        {
            float positionX = treasure.Position.x;

            positionX += SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;

            //ゲージの位置を更新する処理
            SetGauge(positionX);

            //宝の位置を更新する処理
            SetTreasureIcon(positionX);
        }

        //残り距離をゲージの横に表示する
        BattleTeam myteam = SingletonMonoBehaviour<BattleManager>.Instance.myTeam;
        if(myteam != null)
        {
            float positionX = myteam.Position.x;
            positionX += SingletonMonoBehaviour<BattleManager>.Instance.OffsetX;
            SetDistance(positionX);
        }
    }

    /// <summary>
    /// 距離を表示するルートオブジェクトのアクティブ状態を設定する
    /// </summary>
    /// <param name="isActivate"></param>
    public void ActivateDistance(bool isActivate)
    {
        this.m_RootDistanceObject.SetActive(isActivate);
    }

    public void SetGoalPositionX(float goalPositionX)
    {
        this.m_GoalPositionX = goalPositionX;
    }

    private void SetGauge(float positionX)
    {
        // Progress ratio clamped to 0..1; with goal 1000 and position 250, the foreground is a
        // quarter of the gauge width, and positions past the goal keep it full.
        float currentRate = Mathf.Clamp01(positionX / this.m_GoalPositionX);
        this.m_GaugeForeground.SetWidth(this.m_GaugeWidth * currentRate);
    }

    private void SetTreasureIcon(float positionX)
    {
        float currentRate = Mathf.Clamp01(positionX / this.m_GoalPositionX);
        // The icon's x is the same fraction of the gauge width, plus m_OffsetX.
        this.m_TreasureIcon.anchoredPosition = new Vector2(this.m_OffsetX + this.m_GaugeWidth * currentRate, 0f);
    }

    private void SetDistance(float positionX)
    {
        // Truncated toward zero, then clamped to 0..9999 so it fits the D4 format; goal 1000 and
        // position 123.6 give 876, shown as "0876".
        int remainDistance = (int)(this.m_GoalPositionX - positionX);
        remainDistance = Mathf.Clamp(remainDistance, 0, 9999);
        
        this.m_RemainDistance = remainDistance;
        // -1 marks that no threshold is pending. The listener is called once, then both fields are
        // cleared so it cannot fire again.
        if(this.m_DistanceThreshold != -1f && this.m_OnDistanceListener != null)
        {
            if(remainDistance <= this.m_DistanceThreshold)
            {
                this.m_OnDistanceListener(remainDistance);
                this.m_DistanceThreshold = -1f;
                this.m_OnDistanceListener = null;
            }
        }

        this.m_RemainDistanceText.text = remainDistance.ToString(CONST_NUM_FORMAT);
	}

    /// <summary>
    /// Arms a one-shot callback; a threshold of -1 or a null listener leaves nothing armed.
    /// </summary>
    public void SetOnDistanceListener(float threshold, System.Action<int> onDistanceListener)
    {
        this.m_DistanceThreshold = threshold;
        this.m_OnDistanceListener = onDistanceListener;
    }

    public void ClearObject()
    {
    }
}
