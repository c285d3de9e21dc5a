/*
 * Plays the banner shown when new enemies or new allied users join a battle. PlayEntryEnemy and
 * PlayEntryUser fill preset slot objects from the given data, hide spare slots, pick the title
 * sprite and restart the Animator. Animation events then call OnFinishEntryAnimation, which waits
 * m_DisplayTime (scaled by the speed rate) before firing the Leave trigger, and
 * OnFinishEntryLeaveAnimation, which hides everything and calls the listener given to Initialize.
 * Visibility is switched by scale, not by deactivating objects. Initialize must run before a leave
 * animation completes, since the listener is called without a null check.
 */
using System;
using UnityEngine;
using UnityUI;


/// <summary>
/// バトルでの新敵・新味方出現時の画面演出用スクリプト.
/// </summary>
public class BattleNewEntry : MonoBehaviour
{
    /// <summary>
    /// アニメーションの設定されている状態
    /// </summary>
    [SerializeField]
    private Animator m_Animator;
	
    /// <summary>
	/// ユーザ情報の親
	/// </summary>
	[SerializeField]
    private Transform m_RootUser;
    
    /// <summary>
	/// 敵情報の親
	/// </summary>
	[SerializeField]
    private Transform m_RootEnemy;

    /// <summary>
    /// 出現時間
    /// </summary>
    [SerializeField]
    private float m_DisplayTime = 1f;

    /// <summary>
    /// タイトル画像
    /// </summary>
    [SerializeField]
    private AlphaSplitImage m_TitleImage;

    /// <summary>
    /// ユーザー出現パーツのリスト
    /// </summary>
    [SerializeField]
    private BattleNewEntryUser[] m_NewEntryUserList = new BattleNewEntryUser[0];

    /// <summary>
    /// Flat pool of enemy icon slots; PlayEntryEnemy fills them in order across every user's player
    /// list.
    /// </summary>
    [SerializeField]
    private BattleNewEntryPlayer[] m_EntryEnemyList = new BattleNewEntryPlayer[0];

    /// <summary>
    /// 親オブジェクトのキャッシュ
    /// </summary>
    private Transform m_CachedParentTransform;

    /// <summary>
    /// 終了時のリスナ
    /// </summary>
    private Action m_OnFinishEntryAnimation;
    /// <summary>
    /// Multiplier applied both to the Animator speed and to the hold in Delay; 1 means normal
    /// speed.
    /// </summary>
    private float m_SpeedRate = 1f;

    private static readonly int LEAVE_TRIGGER_HASH = Animator.StringToHash("Leave"); 
    private static readonly int START_ANIMATION_HASH = Animator.StringToHash("NewEntry");

    private static readonly string NEW_ENEMY_TITLE_SPRITE_NAME = "newEnemy_text";
    private static readonly string NEW_PLAYER_TITLE_SPRITE_NAME = "newEntry_text";

    private void Awake()
    {
        // Cached in Awake so the whole banner can be shown or hidden by scaling its parent.
        this.m_CachedParentTransform = this.transform.parent;
    }

    public void Initialize(Action onFinishEntryAnimation)
    {
        if(onFinishEntryAnimation == null)
        {
            // An empty action stands in for null so OnFinishEntryLeaveAnimation can call the
            // listener unconditionally.
            this.m_OnFinishEntryAnimation = () => {};
        }
        else
        {
            this.m_OnFinishEntryAnimation = onFinishEntryAnimation;
        }
    }

    public void PlayEntryEnemy(System.Collections.Generic.IList<BattleNewEntryPlayer.NewEntryUserData> userDataList)
    {
        this.m_CachedParentTransform.SetScale(1f);
        this.m_RootUser.SetScale(0f);
        this.m_RootEnemy.SetScale(1f);
        this.m_Animator.enabled = true;

        // playerCount keeps running across users, so two users with 2 and 3 units fill slots 0 to
        // 4. The total must not exceed m_EntryEnemyList.Length, or the indexing throws.
        int playerCount = 0;
        for (int i = 0; i < userDataList.Count; i++)
        {
            var userData = userDataList[i];
            var playerList = userData.PlayerList;
            for (var j = 0; j < playerList.Count; j++)
            {
                var playerData = this.m_EntryEnemyList[playerCount];
                playerData.gameObject.SetActive(true);
                playerData.Initialize(playerList[j], userData.TeamType);
                playerCount++;
            }
        }

        // Continues from where filling stopped and disables leftover slots, which may still be
        // active from an earlier call.
        for (; playerCount < this.m_EntryEnemyList.Length; playerCount++)
        {
            this.m_EntryEnemyList[playerCount].gameObject.SetActive(false);
        }
        
        this.m_TitleImage.SetSprite(NEW_ENEMY_TITLE_SPRITE_NAME, true);
        // Layer 0 at normalized time 0 restarts the entry clip from the beginning even if it is
        // already playing.
        this.m_Animator.Play( START_ANIMATION_HASH, 0, 0f);
    }

    public void PlayEntryUser(System.Collections.Generic.IList<BattleNewEntryPlayer.NewEntryUserData> userDataList)
    {
        this.m_CachedParentTransform.SetScale(1f);
        this.m_Animator.enabled = true;
        this.m_RootUser.SetScale(1f);
        this.m_RootEnemy.SetScale(0f);


        // One slot per user; more users than m_NewEntryUserList entries would index past the
        // array.
        int i = 0;
        for( ; i < userDataList.Count; i++ ) 
        {
            BattleNewEntryUser dst = this.m_NewEntryUserList[ i ];
            dst.gameObject.SetActive( true );
            dst.Initialize( userDataList[i] );
        }

        for( ; i < this.m_NewEntryUserList.Length; i++ ) 
        {
            this.m_NewEntryUserList[ i ].gameObject.SetActive( false );
        }
        
        this.m_TitleImage.SetSprite( NEW_PLAYER_TITLE_SPRITE_NAME, true );

        this.m_Animator.Play( START_ANIMATION_HASH, 0, 0f );
    }

    private System.Collections.IEnumerator Delay()
    {
        var elapsedTime = 0f;
        // Elapsed time grows by deltaTime times the speed rate, so with m_DisplayTime 1 and rate 2
        // the hold lasts about half a second.
        while( elapsedTime < this.m_DisplayTime )
        {
            elapsedTime += this.m_SpeedRate * Time.deltaTime;
            yield return null;
        }

        this.m_Animator.SetTrigger( LEAVE_TRIGGER_HASH );
    }

    /// <summary>
    /// ユーザー登場演出終了時のアニメーションイベント
    /// </summary>
    private void OnFinishEntryAnimation()
    {
        // Runs from an animation event at the end of the entry clip and starts the hold before the
        // Leave trigger.
        this.StartCoroutine( this.Delay() );
    }

    private void OnFinishEntryLeaveAnimation()
    {
        // Scaling to zero hides the banner without deactivating it, so the coroutine host and
        // Animator stay usable for the next Play call.
        this.m_CachedParentTransform.SetScale(0f);
        this.m_RootEnemy.SetScale(0f);
        this.m_RootUser.SetScale(0f);

        // The Animator stays off until the next PlayEntryEnemy or PlayEntryUser re-enables it.
        this.m_Animator.enabled = false;

        this.m_OnFinishEntryAnimation();
    }
    public void SetSpeedRate(float speedRate)
    {
        this.m_SpeedRate = speedRate;
        // Keeps the Animator and the hold in Delay on the same speed.
        this.m_Animator.speed = speedRate;
    }
}
