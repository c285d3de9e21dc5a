/*
 * Shows up to as many reward balloons as m_BalloonList holds on the goal result screen. Callers
 * first add marks with SetFirst, SetTreasure, SetMDT and SetLST; each writes a sprite into the
 * next balloon slot and advances mSetCount. The first-clear, MDT and LST marks are skipped in
 * tournament battles and tutorials. Show then activates the root, picks a left, center or right
 * background for each balloon by how many were set, queues each balloon's animator to be enabled
 * after a short delay, and hides unused balloons. Update enables queued animators once their
 * delays elapse, and SetSpeedRate scales every balloon animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;


public class TeamGoalResult : MonoBehaviour
{
    #region 定数
    //--------------------------------------------------------------
    // 定数
    //--------------------------------------------------------------

    private const string FIRST_MARK = "mark_1st";
    private const string TREASURE_MARK = "mark_treasure";
    private const string FAIRY_LANTHANUM_MARK = "mark_fLantern";
    private const string MVP_MARK = "mark_mvp";
    private const string MDT_MARK = "mark_mdt_1";   // 個人訓練成否(第1部隊)
    private const string LST_MARK = "mark_lst_1";   // 個人訓練成否(第1部隊)

    #endregion // 定数


    #region インスペクタ
    //--------------------------------------------------------------
    // インスペクタ
    //--------------------------------------------------------------

    [SerializeField]
    private Transform m_Root = null;

    /// <summary>
    /// Balloon slots are filled in order, with mSetCount indexing the next free one, so more marks
    /// than slots would throw.
    /// </summary>
    [SerializeField]
    private List<Balloon> m_BalloonList = null;

    /// <summary>
    /// Per-slot references: the animator enabled after Show, the background chosen by position, and
    /// the image for the result mark.
    /// </summary>
    [Serializable]
    public class Balloon
    {
        public Animator m_Animator = null;
        public AlphaSplitImage m_Background = null;
        public AlphaSplitImage m_Result = null;
    }

    #endregion // インスペクタ


    #region メンバ変数

    /// <summary>
    /// Count of marks set so far, which is also the index of the next slot to fill; OwnReward
    /// becomes true once any mark is set.
    /// </summary>
    private int mSetCount = 0;
    /// <summary>
    /// Pending delayed starts created by Show and drained by Update.
    /// </summary>
    private List<BalloonExecutor> m_ExecutorList = new List<BalloonExecutor>();

    #endregion // メンバ変数


    #region プロパティ
    //--------------------------------------------------------------
    // プロパティ
    //--------------------------------------------------------------

    public bool OwnReward
    {
        get{ return mSetCount > 0; }
    }
    #endregion // プロパティ


    #region 破棄
    //--------------------------------------------------------------
    // 破棄
    //--------------------------------------------------------------

    /// <summary>
    /// 終了. ただし任意で呼ぶ必要無い (終了エフェクトが完了したら自動で Close()する)
    /// </summary>
    public void Close()
    {
        // Animators are turned off so a balloon only animates again once Show queues an executor
        // that re-enables it.
        this.m_Root.gameObject.SetActive(false);

        for( int i=0; i<this.m_BalloonList.Count; i++ )
        {
            this.m_BalloonList[ i ].m_Animator.enabled = false;
        }
    }

    #endregion // 破棄


    #region 表示
    //--------------------------------------------------------------
    // 表示
    //--------------------------------------------------------------

    /// <summary>
    /// 初達成報酬.
    /// </summary>
    public void SetFirst()
    {
        if( !this.DoShowFirst() ) return;

        this.m_BalloonList[ this.mSetCount ].m_Result.SetSprite( FIRST_MARK, false );
        this.mSetCount++;
    }

    /// <summary>
    /// お宝報酬.
    /// </summary>
    public void SetTreasure()
    {
        string spriteName;

        // Unlike the other setters there is no skip check, so the treasure mark always takes a
        // slot, with a rare treasure using the lantern sprite.
        BattleTreasure fairyLanthanum = SingletonMonoBehaviour<BattleManager>.Instance.BattleTreasure;

        if (fairyLanthanum.IsRare)
        {
            spriteName = FAIRY_LANTHANUM_MARK;
        }
        else
        {
            spriteName = TREASURE_MARK;
        }


        this.m_BalloonList[ this.mSetCount ].m_Result.SetSprite( spriteName, false );
        this.mSetCount++;
    }

    /// <summary>
    /// 個人選抜成否.
    /// </summary>
    public void SetMDT()
    {
        if(!this.DoShowMDT()) return;

        this.m_BalloonList[ this.mSetCount ].m_Result.SetSprite( MDT_MARK, false );
        this.mSetCount++;
    }
    /// <summary>
    /// 個人訓練成否.
    /// </summary>
    public void SetLST()
    {
        if(!this.DoShowLST()) return;

        this.m_BalloonList[ this.mSetCount ].m_Result.SetSprite( LST_MARK, false );
        this.mSetCount++;
    }

    /// <summary>
    /// 初達成報酬が存在するか判定.
    /// </summary>
    private bool DoShowFirst()
    {
        // Tournament battles and tutorials show no first-clear mark; DoShowMDT and DoShowLST apply
        // the same two checks.
        if( SingletonMonoBehaviour<BattleManager>.Instance.battleKind == eBattleKind.TournamentBattle ) return false;
        if(SingletonMonoBehaviour<BattleManager>.Instance.isTutorial) return false;
        return true;
    }

    /// <summary>
    /// 個人選抜成否が存在するか判定.
    /// </summary>
    private bool DoShowMDT()
    {
        if( SingletonMonoBehaviour<BattleManager>.Instance.battleKind == eBattleKind.TournamentBattle ) return false;
        if(SingletonMonoBehaviour<BattleManager>.Instance.isTutorial) return false;
        return true;
    }
    /// <summary>
    /// 個人訓練成否が存在するか判定.
    /// </summary>
    private bool DoShowLST()
    {
        if( SingletonMonoBehaviour<BattleManager>.Instance.battleKind == eBattleKind.TournamentBattle ) return false;
        if(SingletonMonoBehaviour<BattleManager>.Instance.isTutorial) return false;
        return true;
    }

    /// <summary>
    /// 全て表示し終わったらコレを呼ぶ.
    /// </summary>
    public void Show()
    {
        this.m_Root.gameObject.SetActive(true);

        int i = 0;
        for( ; i<this.mSetCount; i++ )
        {
            // Layout by total count: one balloon is centered, two go left and right, and three go
            // left, center and right. With mSetCount above 3, no branch matches and no executor is
            // queued.
            if( this.mSetCount == 1 )
            {
                if( i == 0 )
                {
                    this.m_BalloonList[ i ].m_Background.SetSprite( "achieveBG_center", false );
                    // Every balloon gets the same 0.1 second delay and all executors are created
                    // together, so all animators are enabled on the same frame.
                    var executor0 = new BalloonExecutor( this.m_BalloonList[ i ].m_Animator, 0.1f );
                    this.m_ExecutorList.Add( executor0 );
                }
            }
            else if( this.mSetCount == 2 )
            {
                if( i == 0 )
                {
                    this.m_BalloonList[ i ].m_Background.SetSprite( "achieveBG_left", false );
                    var executor0 = new BalloonExecutor( this.m_BalloonList[ i ].m_Animator, 0.1f );
                    this.m_ExecutorList.Add( executor0 );
                }
                else
                if( i == 1 )
                {
                    this.m_BalloonList[ 1 ].m_Background.SetSprite( "achieveBG_right", false );
                    var executor1 = new BalloonExecutor( this.m_BalloonList[ i ].m_Animator, 0.1f);
                    this.m_ExecutorList.Add( executor1 );
                }
            }
            else
            if( this.mSetCount == 3 )
            {
                if( i == 0 )
                {
                    this.m_BalloonList[ i ].m_Background.SetSprite( "achieveBG_left", false );
                    var executor0 = new BalloonExecutor( this.m_BalloonList[ i ].m_Animator, 0.1f );
                    this.m_ExecutorList.Add( executor0 );
                }
                else
                if( i == 1 )
                {
                    this.m_BalloonList[ i ].m_Background.SetSprite( "achieveBG_center", false );
                    var executor1 = new BalloonExecutor( this.m_BalloonList[ i ].m_Animator, 0.1f );
                    this.m_ExecutorList.Add( executor1 );
                }
                else
                if( i == 2 )
                {
                    this.m_BalloonList[ i ].m_Background.SetSprite( "achieveBG_right", false );
                    var executor2 = new BalloonExecutor( this.m_BalloonList[ i ].m_Animator, 0.1f );
                    this.m_ExecutorList.Add( executor2 );
                }
            }
        }

        // i equals mSetCount here, so every slot after the last filled one is hidden.
        for( int j=i; j<this.m_BalloonList.Count; j++ )
        {
            this.m_BalloonList[ j ].m_Animator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// バルーンの逐次開始処理.
    /// </summary>
    private void Update()
    {
        // Iterates backward so removing a finished executor does not shift the next one out of
        // reach.
        for( int i=this.m_ExecutorList.Count-1; i>=0; --i )
        {
            BalloonExecutor executor = this.m_ExecutorList[ i ];

            if( executor.CheckExecute() ) this.m_ExecutorList.Remove( executor );
        }
    }

    #endregion // 表示

    /// <summary>
    /// Enables one animator after a countdown; Show creates one per laid-out balloon.
    /// </summary>
    private class BalloonExecutor
    {
        private Animator m_Target;
        private float m_Delay;

        public BalloonExecutor(Animator target, float delay)
        {
            this.m_Target = target;
            this.m_Delay = delay;
        }

        /// <summary>
        /// Returns true on the frame the animator is enabled, so Update can drop this executor.
        /// </summary>
        public bool CheckExecute()
		{
            // Counts down by frame time; at 60 fps a 0.1 delay elapses around the sixth frame.
            this.m_Delay -= Time.deltaTime;
            if( this.m_Delay <= 0f )
            {
                this.m_Target.enabled = true;
                return true;
            }
			return false;
		}
    }

    #region 演出速度操作
    /// <summary>
    /// 演出速度変更.
    /// </summary>
    public void SetSpeedRate(float speedRate)
    {
        // Balloons run 10% faster than the given rate; a rate of 2 gives animator speed 2.2.
        const float BALLOON_SPEED = 1.1f;

        for( int i=0; i<this.m_BalloonList.Count; i++ )
        {
            this.m_BalloonList[ i ].m_Animator.speed = (BALLOON_SPEED * speedRate);
        }
    }
    #endregion // 演出速度操作
}
