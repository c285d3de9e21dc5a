/*
 * Runs the pre-battle countdown overlay, driven by the state and millisecond timer of one assigned
 * team. Create must run first: it binds one-shot delegates, hides the parts, loads the dungeon
 * emblem and shows the root. Each UpdateData call compares the team with the values it saw on the
 * previous call and fires a delegate when its time window is hit, then nulls it so that step runs
 * at most once until Create binds it again. Animation steps are chained through iTween ValueTo
 * callbacks that are named by string on this object, so those method names must stay in step with
 * the strings. Closing the overlay starts the battle BGM, and OnDestroy destroys the spawned
 * mission items and releases the emblem resource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;
using UnityUI;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// バトルスクリーン
/// カウントダウン
/// </summary>
public class BattleCountdownStart : MonoBehaviour {
	//--------------------------------------------------------------------------------------------
	//	宣言・定義
	//--------------------------------------------------------------------------------------------
	/// <summary>待ち状態から始める為のアニメーション秒数.</summary>
	private static readonly float DURATION_PRE_COUNTDOWN = 0.1f;
	/// <summary>カウント進めるアニメーション秒数.</summary>
	private static readonly float DURATION_COUNTDOWN = 0.002f;

	/// <summary>
	/// Emblem shown during the join-wait and lead-in phases; PreCountdown and Countdown hide it
	/// when the count panel appears.
	/// </summary>
	[SerializeField] private AlphaSplitImage m_DungeonImage;		//!< ダンジョン名.

	/// <summary>
	/// Shows sprite "ready{n}" for each count and is bounced by the tween chain that starts in
	/// Countdown.
	/// </summary>
	[SerializeField] private AlphaSplitImage m_CountdownImg;		//!< Readyとか.
	/// <summary>
	/// Set to "ready_s0" when each count starts and to "ready_s{n}" once the number has landed.
	/// </summary>
	[SerializeField] private AlphaSplitImage m_StandImg;            //!< 棒人間.
	/// <summary>
	/// Its active state is what IsCountdown reports.
	/// </summary>
	[SerializeField] private Transform m_RootTrans;					//!< root.

	[SerializeField] private Transform m_CountdownTrans;            //!< カウント専用Trans. .

	[SerializeField] private Image m_ReadyImg;						//!< カウントダウン.
	[SerializeField] private Text m_JoinwaitText;                   //!< 参加途中のｺﾒﾝﾄ
	
	[SerializeField] private Transform m_StartTrans;                //!< スタート専用Trans. .
	[SerializeField] private Image m_UpperStartImg;					//!< スタート.
	[SerializeField] private Image m_LowerStartImg;					//!< スタート.

	/// <summary>
	/// Shown only when Create gets isFirst true, and hidden again by CloseCountdown.
	/// </summary>
	[SerializeField] private GameObject m_Mask;						//!< マスク.

	/// <summary>
	/// Lets UpdateData react only on the call where the team state changes; it is reset to Invalid
	/// while no team is set.
	/// </summary>
	private TeamState mPrevMyTeamState;                             //!< 前フレームでのMyTeamState値.
	/// <summary>
	/// Whole-second value stored when a countdown window is handled; it starts at 0.
	/// </summary>
	private int mPrevCountDownTimerSecond;							//!< 前フレームでのTeam.CountDownTimerの値（秒）

	/// <summary>
	/// Lets the start SE play once for the component's lifetime, although PlayEnvSe can be reached
	/// both from the delayed Invoke and from the 4800–5200 ms window; Create does not reset it.
	/// </summary>
	private bool is_FirstSe = true;

	//カウントダウン演出再生中フラグ（想定外のタイミングでのBattleSceneの生成破棄防止）
	private bool mFromCountdownFlg;

	/// <summary>参加途中表示のデリゲート.</summary>
	private delegate void OnShowJoinwait();
	/// <summary>
	/// Left null when Create gets isFirst false, so the join-wait view is skipped for that run.
	/// </summary>
	private OnShowJoinwait mOnShowJoinwait;

	/// <summary>カウントダウン表示のデリゲート.</summary>
	private delegate void OnShowCountdown();
	private OnShowCountdown mOnShowCountdown;

	/// <summary>フェードアウトデリゲート.</summary>
	private delegate void OnFadeOutEmblem();
	private OnFadeOutEmblem mOnFadeOutEmblem;

	/// <summary>カウントダウン開始前のデリゲート.</summary>
	private delegate void OnPreCountdown();
	private OnPreCountdown mOnPreCountdown;

	/// <summary>環境音再生のデリゲート.</summary>
	private delegate void OnPlayEnvSe();
	private OnPlayEnvSe mOnPlayEnvSe;

	/// <summary>カウントダウンのデリゲート.</summary>
	private delegate void OnCountdown(int countdown);
	/// <summary>
	/// Three separate fields all bound to Countdown, so counts 3, 2 and 1 can each fire once and
	/// independently.
	/// </summary>
	private OnCountdown mOnCountdown3;
	private OnCountdown mOnCountdown2;
	private OnCountdown mOnCountdown1;

	/// <summary>バトル開始のデリゲート.</summary>
	private delegate void OnBattleStart();
	private OnBattleStart mOnBattleStart;

	/// <summary>カウントダウンを閉じるデリゲート.</summary>
	private delegate void OnCloseCountdown();
	private OnCloseCountdown mOnCloseCountdown;

	/// <summary>
	/// Created lazily in SetDungeonSprite and released in OnDestroy.
	/// </summary>
	private IconResource mDungeonResource;	//!< ダンジョンアイコンファイル.
	/// <summary>
	/// Keeps every instantiated mission item so that OnDestroy can destroy them.
	/// </summary>
	private List<MissionListItem> mMissionItemList = new List<MissionListItem>();

	/// <summary>
	/// When null, UpdateData only resets the stored previous state.
	/// </summary>
	private BattleTeam m_CountdownTeam;		//!< カウント中のチーム.

	//--------------------------------------------------------------------------------------------
	//	初期化
	//--------------------------------------------------------------------------------------------
	/// <summary>
	/// 構築
	/// </summary>
	public void Create(bool isFirst)
	{
		// マスク表示切替え.
		if (isFirst)
		{
			// With isFirst the full sequence is bound. Without it these four delegates stay null,
			// so UpdateData skips the join-wait view, the emblem view, the Ready lead-in and the
			// start SE, and shows only the counts, Start and the close.
			this.mOnShowJoinwait = new OnShowJoinwait(this.ShowJoinwait);
			this.mOnShowCountdown = new OnShowCountdown(this.ShowCountdown);
			this.mOnPreCountdown = new OnPreCountdown(this.PreCountdown);
			this.mOnPlayEnvSe = new OnPlayEnvSe(this.PlayStartSe);
			m_Mask.SetActive(true);
		}
		else
		{
			this.mOnShowJoinwait = null;
			this.mOnShowCountdown = null;
			this.mOnPreCountdown = null;
			this.mOnPlayEnvSe = null;
			m_Mask.SetActive(false);
		}

		// 非表示へ.
		m_DungeonImage.gameObject.SetActive(false);
		m_StartTrans.gameObject.SetActive(false);
		m_JoinwaitText.gameObject.SetActive(false);

		// deleget.
		this.mOnCountdown3 = new OnCountdown(this.Countdown);
		this.mOnCountdown2 = new OnCountdown(this.Countdown);
		this.mOnCountdown1 = new OnCountdown(this.Countdown);
		this.mOnBattleStart = new OnBattleStart(this.BattleStart);
		this.mOnCloseCountdown = new OnCloseCountdown(this.CloseCountdown);

		// ダンジョンエンブレムを透明にする.
		GraphicExtension.SetAlpha(m_DungeonImage.ShowingImage, 0);

		// SpriteSet.
		this.SetDungeonSprite();

		// The root is active from here until CloseCountdown hides it, which is the span in which
		// IsCountdown returns true.
		m_RootTrans.gameObject.SetActive(true);
	}

	/// <summary>ダンジョンアイコン差し替え</summary>
	private void SetDungeonSprite()
	{
		// The resource is created once and is given this same method as its callback argument.
		if (this.mDungeonResource == null) {
			this.mDungeonResource = new IconResource(
				eAssetType.DungeonAtlas,
				SingletonMonoBehaviour<TorokkoManager>.Instance,
				this.SetDungeonSprite,
				null,
				this.gameObject);
		}

		var dungeonSymbol = MasterDungeonSymbol.Get( SingletonMonoBehaviour<BattleManager>.Instance.DungeonKind.ToString() );
		// If LoadAtlas returns null, no sprite is set and the emblem keeps the alpha of 0 that
		// Create gave it.
		var atlas = this.mDungeonResource.LoadAtlas( dungeonSymbol.atlasName );
		if( atlas != null )
		{
			m_DungeonImage.Atlas = atlas;
			// Sprite name comes from formatting TorokkoConst.DUNGEON_EMBLEM_NAME with the current
			// dungeon kind.
			var spriteName = string.Format(TorokkoConst.DUNGEON_EMBLEM_NAME, SingletonMonoBehaviour<BattleManager>.Instance.DungeonKind);
			m_DungeonImage.SetSprite(spriteName, true);
			m_DungeonImage.ShowingImage.SetAlpha(1);
		}
    }

	/// <summary>カウント中のチームを設定する.</summary>
	public void SetCountdownTeam(BattleTeam countdownTeam)
	{
		m_CountdownTeam = countdownTeam;
	}


	//--------------------------------------------------------------------------------------------
	//	変更
	//--------------------------------------------------------------------------------------------
	/// <summary>
	/// データ更新
	/// </summary>
	public void UpdateData()
	{
		if (m_CountdownTeam != null)
		{
			// 途中参加.
			if(m_CountdownTeam.TeamState == TeamState.CountdownAndJoin && this.mPrevMyTeamState != TeamState.CountdownAndJoin) {
				// Runs only on the call where the state changes into CountdownAndJoin, and nulling
				// the delegate stops a later re-entry from showing it again.
				if(this.mOnShowJoinwait != null) {
					this.mOnShowJoinwait();
				}
				this.mOnShowJoinwait = null;
			}

			/// カウントダウン中のチームである.
			if (m_CountdownTeam.TeamState == TeamState.COUNTDOWN)
			{
				// This is set while in COUNTDOWN and never cleared by this class, so a later
				// CloseCountdown plays the jump SE.
				this.mFromCountdownFlg = true;
				if(this.mPrevMyTeamState != TeamState.COUNTDOWN) {
					if(this.mOnShowCountdown != null) {
						this.mOnShowCountdown();
					}
					this.mOnShowCountdown = null;
				}

				// Milliseconds are turned into whole seconds; for example, 3850 becomes 3.
				int timerSecond = m_CountdownTeam.CountDownTimer / 1000;
				// Missions are filled on COUNTDOWN calls while count 3 is still bound. An empty
				// list leaves mIsMissionSet false, so the attempt repeats on each call until count
				// 3 fires.
				if(!this.mIsMissionSet)
				{
					if(this.mOnCountdown3 != null) {
						var p = SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer;
						this.SetMissionList(p);
					}
				}

				// Comparing whole seconds keeps one second's window from being handled on every
				// frame. The stored second changes only when a window other than the emblem fade
				// matches, so later frames in
				// the same second still re-check the windows.
				if (this.mPrevCountDownTimerSecond != timerSecond) {
					// Each window is the 200 ms just below a whole second. For example, at 1900 ms
					// timerSecond is 1; if the value stored by count 2 is 2, this branch is
					// entered, 1800–2000 matches, 1 is stored and count 1 shows. At 1500 ms the
					// second still equals 1, so nothing runs. A frame that skips a whole window
					// means that step never runs.
					if (m_CountdownTeam.CountDownTimer>800 && m_CountdownTeam.CountDownTimer<1000) {
						this.mPrevCountDownTimerSecond = timerSecond;
						if(this.mOnBattleStart != null) {
							this.mOnBattleStart();
						}
						this.mOnBattleStart = null;
						
					}
					else if(m_CountdownTeam.CountDownTimer>1800 && m_CountdownTeam.CountDownTimer<2000) {
						this.mPrevCountDownTimerSecond = timerSecond;
						if(this.mOnCountdown1 != null) {
							this.mOnCountdown1(1);
						}
						this.mOnCountdown1 = null;
					}

					else if(m_CountdownTeam.CountDownTimer>2800 && m_CountdownTeam.CountDownTimer<3000) {
						this.mPrevCountDownTimerSecond = timerSecond;
						if(this.mOnCountdown2 != null) {
							this.mOnCountdown2(2);
						}
						this.mOnCountdown2 = null;
					}

					else if(m_CountdownTeam.CountDownTimer>3800 && m_CountdownTeam.CountDownTimer<4000) {
						this.mPrevCountDownTimerSecond = timerSecond;
						if(this.mOnCountdown3 != null) {
							this.mOnCountdown3(3);
						}
						this.mOnCountdown3 = null;
					}
					else if(m_CountdownTeam.CountDownTimer>4000 && m_CountdownTeam.CountDownTimer<4200) {
						this.mPrevCountDownTimerSecond = timerSecond;
						if(this.mOnPreCountdown != null) {
							this.mOnPreCountdown();
						}
						this.mOnPreCountdown = null;
					}
					else if(m_CountdownTeam.CountDownTimer>4300 && m_CountdownTeam.CountDownTimer<4500) {
						// This window does not store the second, so later calls within second 4
						// can still reach the 4000–4200 window.
						if(this.mOnFadeOutEmblem != null) {
							this.mOnFadeOutEmblem();
						}
						this.mOnFadeOutEmblem = null;
					}
					// This is a separate if that also stores nothing, so it is checked on every
					// call whose second differs from the stored one; PlayEnvSe plays at most once.
					if( m_CountdownTeam.CountDownTimer>4800 && m_CountdownTeam.CountDownTimer<5200 )
					{
						this.PlayEnvSe();
					}
				}
			}
			// バトル開始後.
			else if(
				m_CountdownTeam.TeamState == TeamState.PLAY_QUEST ||
				m_CountdownTeam.TeamState == TeamState.Finish )
			{
				// バトル開始してしまったプレイヤーはカットイン削除.
				if(this.mPrevMyTeamState < TeamState.PLAY_QUEST) {
					// The check compares the underlying enum values. The close runs once when the
					// team moves into play or finish from a state ordered before PLAY_QUEST.
					if(this.mOnCloseCountdown != null) {
						this.mOnCloseCountdown();
					}
					this.mOnCloseCountdown = null;
				}
			}

			// This is stored after all checks, so the next call can detect the transitions above.
			this.mPrevMyTeamState = m_CountdownTeam.TeamState;
		}
		else
		{
			this.mPrevMyTeamState = TeamState.Invalid;
		}
	}

	//--------------------------------------------------------------------------------------------
	//	取得
	//--------------------------------------------------------------------------------------------
	/// <summary>カウントダウン中か(カットシーン中も含む)</summary>
	public bool IsCountdown()
	{
		// This is true from Create until CloseCountdown deactivates the root.
		return m_RootTrans.gameObject.activeSelf;
	}

	/// <summary>参加途中表示のデリゲート.</summary>
	private void ShowJoinwait()
	{
		m_RootTrans.gameObject.SetActive(true);
		m_DungeonImage.gameObject.SetActive(true);
		m_CountdownTrans.gameObject.SetActive(false);
		m_StartTrans.gameObject.SetActive(false);

		this.SetJoinwait( true );

		// Schedules PlayEnvSe by name after 5 seconds. Together with the timer window, this still
		// gives one start SE.
		this.Invoke( "PlayEnvSe", 5f );
	}
	
	private void PlayEnvSe()
	{
		// Both the bound delegate and is_FirstSe are needed. The delegate is nulled on every call,
		// even if nothing played, so whichever call comes first decides.
		if( this.mOnPlayEnvSe != null && is_FirstSe )
		{
			this.mOnPlayEnvSe();
			is_FirstSe = false;
		}

		this.mOnPlayEnvSe = null;
	}

	/// <summary>カウントダウン表示のデリゲート.</summary>
	private void ShowCountdown()
	{
		// Same layout as the join-wait view but without the delayed SE. In tournament battles
		// SetJoinwait also shows the join-wait text here.
		m_RootTrans.gameObject.SetActive(true);
		m_DungeonImage.gameObject.SetActive(true);
		m_CountdownTrans.gameObject.SetActive(false);
		m_StartTrans.gameObject.SetActive(false);

		this.SetJoinwait(true);
	}
	
	/// <summary>参加途中表示を設定.</summary>
	private void SetJoinwait(bool isActivate)
	{
		// TB戦でのみ参加途中表示を切り替える.
		if(SingletonMonoBehaviour<BattleManager>.Instance.battleKind == eBattleKind.TournamentBattle) {
			// In other battle kinds the text keeps its current state, which Create left hidden.
			this.m_JoinwaitText.gameObject.SetActive(isActivate);
		}
	}

	/// <summary>カウントダウン終了前</summary>
	private void PreCountdown()
	{
		// Switches from the emblem view to the count panel.
		m_DungeonImage.gameObject.SetActive(false);
		m_CountdownTrans.gameObject.SetActive(true);

		this.SetJoinwait(false);

		// 上に移動させる.
		m_ReadyImg.gameObject.SetActive(true);
		// Ready slides from y 85 to y 65 over DURATION_PRE_COUNTDOWN; iTween calls
		// OnUpdateMoveReady by name with each interpolated position.
		m_ReadyImg.rectTransform.anchoredPosition = new Vector2(0, 85);
		Hashtable ht = new Hashtable();
		ht.Add("from", m_ReadyImg.rectTransform.anchoredPosition);
		ht.Add("to", new Vector2(0, 65));
		ht.Add("time", DURATION_PRE_COUNTDOWN);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateMoveReady");
		iTween.ValueTo(m_ReadyImg.gameObject, ht);

		// 棒人間.
		m_CountdownImg.gameObject.SetActive(false);
		m_StandImg.gameObject.SetActive(true);
		m_StandImg.RectTransform.anchoredPosition = new Vector2(0, -110);
		Hashtable ht2 = new Hashtable();
		ht2.Add("from", m_StandImg.RectTransform.anchoredPosition);
		ht2.Add("to", new Vector2(0, -90));
		ht2.Add("time", DURATION_PRE_COUNTDOWN);
		ht2.Add("onupdatetarget", this.gameObject);
		ht2.Add("onupdate", "OnUpdateMoveStand");
		iTween.ValueTo(m_StandImg.gameObject, ht2);
	}

	/// <summary>ダンジョン名をフェードアウト.</summary>
	private void FadeOutEmblem()
	{
		// Fades both the emblem and the join-wait text from 1 to 0 over 0.2 s with easeInCirc,
		// through update callbacks named by string.
		var ht = new Hashtable();
		ht.Add("from", 1f);
		ht.Add("to", 0f);
		ht.Add("time", 0.2f);
		ht.Add("easetype", iTween.EaseType.easeInCirc);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateFadeOutEmblem");
		iTween.ValueTo(m_DungeonImage.gameObject, ht);

		var ht2 = new Hashtable();
		ht2.Add("from", 1f);
		ht2.Add("to", 0f);
		ht2.Add("time", 0.2f);
		ht2.Add("easetype", iTween.EaseType.easeInCirc);
		ht2.Add("onupdatetarget", this.gameObject);
		ht2.Add("onupdate", "OnUpdateFadeOutMessage");
		iTween.ValueTo(m_JoinwaitText.gameObject, ht2);
	}

	/// <summary>ダンジョン名フェードアウト更新.</summary>
	private void OnUpdateFadeOutEmblem(float alpha)
	{
		// Without a current sprite the alpha is forced to 0.
		if (m_DungeonImage.CurrentSprite == null) {
			alpha = 0;
		}
		m_DungeonImage.ShowingImage.SetAlpha(alpha);
	}

	/// <summary>参加したばかりメッセージフェードアウト更新.</summary>
	private void OnUpdateFadeOutMessage(float alpha)
	{
		m_JoinwaitText.SetAlpha(alpha);
	}

	/// <summary>Ready画像の座標を更新.</summary>
	private void OnUpdateMoveReady(Vector2 position)
	{
		m_ReadyImg.rectTransform.anchoredPosition = position;
	}

	/// <summary>棒人間の座標を更新.</summary>
	private void OnUpdateMoveStand(Vector2 position)
	{
		m_StandImg.RectTransform.anchoredPosition = position;
	}
	
	/// <summary>カウントダウン処理.</summary>
	private void Countdown(int countdown)
	{
		m_CountdownTrans.gameObject.SetActive(true);
		m_DungeonImage.gameObject.SetActive(false);

		// Only 3, 2 and 1 play a count SE; any other value still sets the sprite and runs the
		// animation.
		switch (countdown)
		{
			case 3:				TorokkoSound.PlayCountdownSe(3);		break;
			case 2:				TorokkoSound.PlayCountdownSe(2);		break;
			case 1:				TorokkoSound.PlayCountdownSe(1);		break;
		}

		// 画像差し替え.
		m_CountdownImg.gameObject.SetActive(true);
		// For example, a count of 3 shows sprite "ready3".
		m_CountdownImg.SetSprite(string.Format("ready{0}", countdown));

		// 上に移動させる.
		m_CountdownImg.RectTransform.anchoredPosition = new Vector2(0, -75);
		Hashtable ht = new Hashtable();
		ht.Add("from", m_CountdownImg.RectTransform.anchoredPosition);
		ht.Add("to", new Vector2(0, -60));
		ht.Add("time", DURATION_COUNTDOWN);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateMoveCountdown");
		ht.Add("oncompletetarget", this.gameObject);
		ht.Add("oncomplete", "OnCompleteMoveUpCountdown");
		ht.Add("oncompleteparams", countdown);
		iTween.ValueTo(m_CountdownImg.gameObject, ht);

		// 棒人間.
		m_StandImg.SetSprite("ready_s0");
	}

	/// <summary>Readyカウントの座標を動かす.</summary>
	private void OnUpdateMoveCountdown(Vector2 position)
	{
		m_CountdownImg.RectTransform.anchoredPosition = position;
	}

	/// <summary>Readyカウントを上に移動終了したら、すぐ下に戻す.</summary>
	private void OnCompleteMoveUpCountdown(int countdown)
	{
		// Snaps to the end of the rise, so the drop always starts exactly at -60.
		m_CountdownImg.RectTransform.anchoredPosition = new Vector2(0, -60);

		Hashtable ht = new Hashtable();
		ht.Add("from", m_CountdownImg.RectTransform.anchoredPosition);
		ht.Add("to", new Vector2(0, -90));
		ht.Add("time", DURATION_COUNTDOWN * 2);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateMoveCountdown");
		ht.Add("oncompletetarget", this.gameObject);
		ht.Add("oncomplete", "OnCompleteMoveDownCountdown");
		ht.Add("oncompleteparams", countdown);
		iTween.ValueTo(m_CountdownImg.gameObject, ht);
	}

	/// <summary>Readyカウント降りたので、棒人間を切り替える</summary>
	private void OnCompleteMoveDownCountdown(int countdown)
	{
		// For example, after count 3 lands the figure becomes "ready_s3"; during the rise it
		// showed "ready_s0".
		m_StandImg.SetSprite(string.Format("ready_s{0}", countdown));

		Hashtable ht = new Hashtable();
		ht.Add("from", m_CountdownImg.RectTransform.localScale);
		ht.Add("to", new Vector3(1,0.9f,1));
		ht.Add("time", 0.005f);
		ht.Add("easytype", iTween.EaseType.easeInOutBounce);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateScaleCountdown");
		ht.Add("oncompletetarget", this.gameObject);
		ht.Add("oncomplete", "OnCompleteScaleDownCountdown");
		iTween.ValueTo(m_CountdownImg.gameObject, ht);
	}

	/// <summary>Readyカウントの大きさを変化.</summary>
	private void OnUpdateScaleCountdown(Vector3 scale)
	{
		m_CountdownImg.RectTransform.localScale = scale;
	}

	/// <summary>Readyカウントの大きさを戻す.</summary>
	private void OnCompleteScaleDownCountdown()
	{
		// Snaps to the squashed scale, then tweens back to Vector3.one over 0.01 s.
		m_CountdownImg.RectTransform.localScale = new Vector3(1, 0.9f, 1);

		Hashtable ht = new Hashtable();
		ht.Add("from", m_CountdownImg.RectTransform.localScale);
		ht.Add("to", Vector3.one);
		ht.Add("time", 0.01f);
		ht.Add("easytype", iTween.EaseType.easeInOutBounce);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateScaleCountdown");
		iTween.ValueTo(m_CountdownImg.gameObject, ht);
	}

		///<summary>バトル開始</summary>
	private void BattleStart()
	{
		// Replaces the count panel with the Start panel. The upper image slides from 25 down to 5
		// and the lower one from -28 up to -8, so the two halves move towards each other.
		m_CountdownTrans.gameObject.SetActive(false);
		m_StartTrans.gameObject.SetActive(true);

		//上部Start_UP
		m_UpperStartImg.rectTransform.anchoredPosition = new Vector2(0, 25);
		Hashtable ht = new Hashtable();
		ht.Add("from", m_UpperStartImg.rectTransform.anchoredPosition);
		ht.Add("to", new Vector2(0, 5));
		ht.Add("time", DURATION_COUNTDOWN);
		ht.Add("onupdatetarget", this.gameObject);
		ht.Add("onupdate", "OnUpdateMoveUpperStart");
		ht.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(m_UpperStartImg.gameObject, ht);

		//下部Start_Down
		m_LowerStartImg.rectTransform.anchoredPosition = new Vector2(0, -28);
		Hashtable ht2 = new Hashtable();
		ht2.Add("from", m_LowerStartImg.rectTransform.anchoredPosition);
		ht2.Add("to", new Vector2(0, -8));
		ht2.Add("time", DURATION_COUNTDOWN);
		ht2.Add("onupdatetarget", this.gameObject);
		ht2.Add("onupdate", "OnUpdateMoveLowerStart");
		ht2.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(m_LowerStartImg.gameObject, ht2);

		// Count value 0 is passed for the start sound.
		TorokkoSound.PlayCountdownSe(0);
	}

	/// <summary>Upper座標を動かす.</summary>
	private void OnUpdateMoveUpperStart(Vector2 position)
	{
		m_UpperStartImg.rectTransform.anchoredPosition = position;
	}

	/// <summary>Lower座標を動かす.</summary>
	private void OnUpdateMoveLowerStart(Vector2 position)
	{
		m_LowerStartImg.rectTransform.anchoredPosition = position;
	}

	/// <summary>
	/// Hides the overlay, mask and text, then starts the BGM. A close reached without the team ever
	/// being seen in COUNTDOWN skips the jump SE.
	/// </summary>
	private void CloseCountdown()
	{
		//ルート非表示
		m_RootTrans.gameObject.SetActive(false);

		//開始非表示
		m_StartTrans.gameObject.SetActive(false);

		// マスクを非表示.
		m_Mask.SetActive(false);

		//参加途中表示を非表示.
		this.m_JoinwaitText.gameObject.SetActive(false);

		// BGMしか流れていない状態 なので BGM再生開始.
		SingletonMonoBehaviour<BattleManager>.Instance.StartBgm();

		if(this.mFromCountdownFlg) {
			// バトル開始の時だけ、ジャンプSEも再生.
			TorokkoSound.PlayJumpSe();
		}
	}

	private void PlayStartSe()
	{
		// The sound played depends on the current dungeon data's prefix.
		string prefix = SingletonMonoBehaviour<BattleManager>.Instance.dungeonData.prefix;
		TorokkoSound.PlayDocorateBgmSe( prefix );
	}


	/// <summary>
	/// The template is kept inactive; only its clones are shown.
	/// </summary>
	[SerializeField]
	private MissionListItem m_PrefabMissionListItem;   //!< Missionリストプレファブ.
	[SerializeField]
	private Transform m_RootMission;					//!< ミッション親.
	[SerializeField]
	private GameObject m_MissionLayoutObject;			//!< ミッション警告Obj.
	/// <summary>
	/// Becomes true only after at least one item has been instantiated.
	/// </summary>
	private bool mIsMissionSet;                         //!< Missionセットしたどうか.

	/// <summary>ミッション設定する.</summary>
	private void SetMissionList(BattlePlayer player)
	{
		// Deactivating the template keeps the scene copy from showing alongside the clones.
		m_PrefabMissionListItem.gameObject.SetActive(false);

		var missions = player.MissionList;
		if (missions == null || missions.Count == 0) {
			this.m_MissionLayoutObject.SetActive(false);// 表示する必要なし.
			return;
		}
		// The layout is shown when missions exist, along with the instantiated items.
		this.m_MissionLayoutObject.SetActive(true);

		// Creates one active item per mission, each parented under m_RootMission and initialized
		// with the mission name.
		for (var i = 0; i < missions.Count; ++i)
		{
			MissionListItem memberObject = Instantiate(m_PrefabMissionListItem, m_RootMission);
			memberObject.gameObject.SetActive(true);
			var mission = missions[i];
			memberObject.Initialize(mission.Name);

			mMissionItemList.Add(memberObject);
		}
		mIsMissionSet = true;
	}

	//--------------------------------------------------------------------------------------------
	//	破棄
	//--------------------------------------------------------------------------------------------
	/// <summary>
	/// 破棄前処理
	/// </summary>
	private void OnDestroy()
	{
		// Walks backwards, nulls each entry and destroys its object at once, then clears the list.
		for( var i = mMissionItemList.Count - 1; i >= 0; --i )
		{
			var obj = mMissionItemList[i].gameObject;
			mMissionItemList[i] = null;
			DestroyImmediate( obj.gameObject );
		}
		mMissionItemList.Clear();

		// The resource exists only if SetDungeonSprite ran.
		if (this.mDungeonResource != null) {
			this.mDungeonResource.Release();
		}
	}


}
