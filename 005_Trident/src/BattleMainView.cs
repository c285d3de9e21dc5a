/*
 * Drives the battle HUD for the local user's two characters, a main and a sub: their icons, two
 * arrays of command buttons, speech and stamp bubbles, the team HP gauge, the member list, the
 * minimap and the team summary list. Create is a coroutine that loads the icons, fills each button
 * array in DispNumber order and wires the long-tap and flick listeners, then builds the stamp
 * phrase menu. UpdateObject refreshes those parts, and Clear releases the loaded resources and
 * resets the hold state. The long-tap handlers share fields recording which button or member item
 * is held, so only one command info panel and hit-area display is open at a time, while the
 * per-character hold fields decide whether a flick sends a command phrase. Incoming phrases are
 * routed by user id to the main or sub bubble, which hides itself after 3 seconds, or to the
 * member list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;
using ASClientOperations.Room.Game.Base;
using UnityUI;
using ASBattleMasterData;
using ASClientOperations.Room.RequestEvent;

/// <summary>
/// バトルメイン画面ビュー.
/// </summary>
public class BattleMainView : MonoBehaviour
{
    /// <summary>
    /// The stamp menu button shows the open sprite while the phrase menu is closed and the close
    /// sprite while it is open (set by the callback in Awake).
    /// </summary>
    static readonly string OPEN_PHRASE_SPRITE_NAME   = "battle_btn_stamp";
    static readonly string CLOSE_PHRASE_SPRITE_NAME  = "battle_btn_stamp_close";

    /// <summary>
    /// One character's icon slot: the Inspector-assigned icon component plus the IconResource that
    /// loads its atlas; Serializable so the icon reference survives in the scene.
    /// </summary>
    [Serializable]
    class CharacterUI
    {
        [SerializeField] IconComponent  m_Icon;

        /// <summary>
        /// Built on the first LoadResource call and reused by later calls, which only replace the
        /// stored ids.
        /// </summary>
        IconResource    m_Resource;
        UInt32          m_UnitId;
        int             m_AvatarNo;
        

        /// <summary>
        /// Looks up the unit master row by the unit id in string form and hands its icon and atlas
        /// names to the icon, with the resource's LoadAtlas as the atlas loader; it is also passed
        /// to the IconResource constructor as a callback.
        /// </summary>
        void SetIcon()
        {
            // The master table is keyed by string, so unit id 12 is looked up as "12".
            MasterUnit.MasterUnitData masterUnitData    = MasterUnit.Get( m_UnitId.ToString());
            m_Icon.Initialize(masterUnitData.iconName, masterUnitData.atlasName, m_Resource.LoadAtlas, null);
        }

        // 現在リソースをロードしています.
        public void LoadResource(uint unitId, int avatarNo, GameObject gameObject)
        {
            // まだリソースをロードしていなければロードする.
            if (m_Resource == null)
            {
                // Only the first call builds the resource; a second call for another unit keeps
                // this object and just changes m_UnitId.
                m_Resource = new IconResource(
                    eAssetType.CharaIcon,
                    SingletonMonoBehaviour<TorokkoManager>.Instance,
                    SetIcon,
                    null,
                    gameObject
                );
            }

            // The id must be stored before SetIcon runs, because SetIcon reads m_UnitId.
            m_UnitId    = unitId;
            m_AvatarNo  = avatarNo;

            SetIcon();
        }

        /// <summary>
        /// Releases the icon resource but leaves the field set, so a later LoadResource skips
        /// creation and reuses this same object.
        /// </summary>
        public void ReleaseResource()
        {
            if (m_Resource != null)
            {
                m_Resource.Release();
            }
        }
    }

    [SerializeField] BattleMemberList m_MemberList;
    public BattleMemberList memberList { get { return m_MemberList; } }
    /// <summary>
    /// Root of the settings controls; Create hides it during replay and SetResolution moves it.
    /// </summary>
    [SerializeField] RectTransform m_RootSetting;

    const int CONST_OFFSET_CHANGE_X_TYPE = 3;
    const int CONST_OFFSET_CHANGE_Y_TYPE = 30032;
    /// <summary>
    /// Places the member list and settings root by layout: with exactly four members and a
    /// width-to-height ratio of at most 1.667, the list stays at the origin and the settings root
    /// drops to y -80; wider screens and every other member count shift the list 80 to the right
    /// and put the settings root at y 5.
    /// </summary>
    private void SetResolution(int memberCount)
    {
        if (memberCount == 4)
        {
            var width = MenuManager.Instance.ScreenWidth;
            var height = MenuManager.Instance.ScreenHeight;
            var ratio = width / height;

            if (ratio <= 1.667f)
            {
                m_MemberList.GetRectTransform().anchoredPosition = new Vector2(0, 0);
                m_RootSetting.anchoredPosition = new Vector2(0, -80);
            }
            else
            {
                m_MemberList.GetRectTransform().anchoredPosition = new Vector2(80, 0);
                m_RootSetting.anchoredPosition = new Vector2(0, 5);
            }
        }
        else
        {
            m_MemberList.GetRectTransform().anchoredPosition = new Vector2(80, 0);
            m_RootSetting.anchoredPosition = new Vector2(0, 5);
        }
    }

    [SerializeField] MiniMap m_MiniMap;
    public MiniMap MiniMap { get { return m_MiniMap; } }

    /// <summary>
    /// Team HP gauge; UpdateObject and Init re-initialize it from myTeam.
    /// </summary>
    [SerializeField] BattleTeamStatus   m_MyTeamStatus;
    [SerializeField] BattlePhrase       m_BattlePhrase;
    /// <summary>
    /// Bubble for the main character's phrases, holding either text or a stamp image; hidden in
    /// Start, shown by ShowMyPhrase, hidden again by WaitFor.
    /// </summary>
    [SerializeField] Transform          m_RootMyPhrase;
    [SerializeField] Text               m_MyPhraseTxt;
    [SerializeField] AlphaSplitImage    m_MyPhraseStamp;
    /// <summary>
    /// Same bubble for the sub character, driven by ShowSubPhrase and WaitForSub.
    /// </summary>
    [SerializeField] Transform          m_RootSubPhrase;
    [SerializeField] Text               m_SubPhraseTxt;
    [SerializeField] AlphaSplitImage    m_SubPhraseStamp;
    

    /// <summary>
    /// Icon slots for the main and sub characters, loaded in Create and released in Clear.
    /// </summary>
    [SerializeField] CharacterUI    m_RootDoubleMainCharacter;
    [SerializeField] CharacterUI    m_RootDoubleSubCharacter;

    /// <summary>
    /// Buttons for the main character's commands; Create fills slot 0 upward, one per command, so
    /// the array needs at least as many entries as that character has commands.
    /// </summary>
    [SerializeField]
    BattleCommandButton[]   m_MainBattleCommandBtns;
    [SerializeField]
    BattleCommandButton[]   m_SubBattleCommandBtns;

    /// <summary>
    /// Effect object handed to buttons and the member list for the Paralysis effect group, via
    /// GetConditionEffectObject.
    /// </summary>
    [SerializeField] GameObject m_Pralysis;
    /// <summary>
    /// Navigation guide, enabled in Create only for low difficulty; the long-tap handlers hide it
    /// while something is held and show it again on release.
    /// </summary>
    [SerializeField] GameObject m_Navigate;

    [SerializeField] AlphaSplitImage m_StampButtonImage;

    [SerializeField] GameObject m_LeftTopDummyLayoutElement;

    /// <summary>
    /// Records whether Create enabled the guide, so the long-tap handlers only toggle it when it
    /// was meant to be visible.
    /// </summary>
    bool m_IsNavigate = false;

    /// <summary>
    /// 起動時処理.
    /// </summary>
    void Awake()
    {
        // 吹き出しを設定.
        m_BattlePhrase.SetCallback((bool isOpen) =>
        {
            // The callback receives whether the phrase menu is open; closed picks the open sprite,
            // open picks the close sprite.
            m_StampButtonImage.SetSprite((!isOpen) ? OPEN_PHRASE_SPRITE_NAME : CLOSE_PHRASE_SPRITE_NAME );
        });
    }

    /// <summary>
    /// 開始時処理.
    /// </summary>
    void Start() 
    {
        // Both bubbles start hidden until a phrase arrives.
        m_RootMyPhrase.gameObject.SetActive(false);
        m_RootSubPhrase.gameObject.SetActive(false);

        //ゲストプレイでは見えなくする
        m_LeftTopDummyLayoutElement.SetActive(!SingletonMonoBehaviour<BattleManager>.Instance.IsReplay);     
    }

    /// <summary>
    /// Only drops the team status reference; resource release and button cleanup are done in Clear.
    /// </summary>
    void OnDestroy()
    {
        m_MyTeamStatus = null;
    }

    /// <summary>
    /// Stamp atlas loader created in Create, used by GetStampAtlas and released and nulled by
    /// StampRelease; GetStampAtlas dereferences it, so stamp phrases can only be shown between
    /// Create and Clear.
    /// </summary>
    IconResource mResStamp = null;

    /// <summary>
    /// 生成.
    /// </summary>
    public IEnumerator Create(Action<BattlePlayer, CommandState> onClickCommand)
    {
        //練習では見えなくする
        if(PlayerManager.Instance.myData.difficulty <= 2 && !SingletonMonoBehaviour<BattleManager>.Instance.isTutorial && !SingletonMonoBehaviour<BattleManager>.Instance.IsReplay)
        {
            // The guide turns on only when difficulty is 2 or less and the battle is neither a
            // tutorial nor a replay; difficulty 3, or any tutorial, leaves it off.
            m_IsNavigate = true;
            m_Navigate.gameObject.SetActive(true);       
        }

        // Both players are dereferenced right away, so Create needs BattleManager to have both
        // characters set.
        BattlePlayer myMainPlayer = SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer;
        BattlePlayer mySubPlayer  = SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer;

        // Each slot loads its icon for its character, with this view's GameObject passed to the
        // resource.
        m_RootDoubleMainCharacter.LoadResource(myMainPlayer.UnitId, myMainPlayer.AvatarNo, this.gameObject);
        m_RootDoubleSubCharacter.LoadResource(mySubPlayer.UnitId, mySubPlayer.AvatarNo, this.gameObject);

        {
            // Orders commands by DispNumber so slot 0 gets the lowest one: DispNumber values 3, 1,
            // 2 land in slots 0, 1, 2 as commands 1, 2, 3. OrderBy is stable, so ties keep their
            // array order.
            var sortedList = myMainPlayer.CommandStateArray.OrderBy(c => c.DispNumber);

            int index = 0;
            foreach (CommandState cmdData in sortedList)
            {
                BattleCommandButton newBtn = m_MainBattleCommandBtns[index];
                // Every button gets the same two handlers; the long-tap one is the
                // BattleCommandButton overload.
                newBtn.SetOnLongTapListener(OnLongTapListener);
                newBtn.SetOnFlickListener(OnFlickListener);

                // Waiting on each button's Initialize makes the buttons set up one at a time, and
                // Create finishes only after the last one.
                yield return StartCoroutine(newBtn.Initialize(myMainPlayer, cmdData, onClickCommand, m_PrefabLightingCommandEffect));
                index++;
            }
        }

        {
            // Same fill for the sub character's commands into the sub button array.
            var sortedList = mySubPlayer.CommandStateArray.OrderBy(c => c.DispNumber);

            int index = 0;
            foreach (CommandState cmdData in sortedList)
            {
                BattleCommandButton newBtn = m_SubBattleCommandBtns[index];
                newBtn.SetOnLongTapListener(OnLongTapListener);
                newBtn.SetOnFlickListener(OnFlickListener);
                yield return StartCoroutine(newBtn.Initialize(mySubPlayer, cmdData, onClickCommand, m_PrefabLightingCommandEffect));

                index++;
            }
        }
        // バトルスタンプリスナートリガー登録処理
        mResStamp = new IconResource(eAssetType.BattleStamp, this,
            () =>
            {
                m_BattlePhrase.Create(myMainPlayer.GetPhraseList(), GetStampAtlas);
            },
            null,
            gameObject
        );
        // Builds the phrase menu right away as well, without waiting for the callback above.
        m_BattlePhrase.Create(myMainPlayer.GetPhraseList(), GetStampAtlas);
        // The member list is filled from myTeam's GetOtherPlayerList and shares the member-item
        // long-tap handler.
        m_MemberList.SetData(SingletonMonoBehaviour<BattleManager>.Instance.myTeam.GetOtherPlayerList<BattlePlayer>());
        m_MemberList.SetLongTapListener(OnLongTapListener);

        // Settings are hidden during replay.
        m_RootSetting.gameObject.SetActive(!SingletonMonoBehaviour<BattleManager>.Instance.IsReplay);
    }

    /// <summary>
    /// 現在の情報を更新します.
    /// </summary>
    public void UpdateObject()
    {
        // Refreshes the minimap, member list, command buttons, HP gauge and team summary list, in
        // that order.
        m_MiniMap.UpdateObject();

        m_MemberList.UpdateData();

        UpdateCommandButtons();

        BattleTeam battleTeam = SingletonMonoBehaviour<BattleManager>.Instance.myTeam;
        // The gauge is re-initialized only when team HP differs from the value it holds, so an
        // unchanged HP leaves it alone; this call uses the three-argument form, unlike Init.
        if(m_MyTeamStatus.Hp != battleTeam.Hp)
        {
            m_MyTeamStatus.InitHpGauge(battleTeam.Hp, battleTeam.MaxHp, battleTeam.IsMyTeam);
        }

        m_TeamSimplicityList.UpdateData();
    }

    /// <summary>
    /// フレーズを表示.
    /// </summary>
    public void ShowPhrase( bool isMyUser, ulong userId, string phrase)
    {
        // For the user's own side, the id picks the main or sub bubble; an id matching neither
        // shows nothing. Other phrases go to the member list, which is skipped if the list is
        // null.
        if( isMyUser)
        {
            // 味方プレイヤー自身のキャラだったら.
            if (userId == SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId)
            {
                ShowMyPhrase(phrase);
            }
            else if (userId == SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.UserId)
            {
                ShowSubPhrase(phrase);
            }
        }
        else
        {
            if (m_MemberList == null)
            {
                return;
            }
            m_MemberList.ShowPhrase( userId, phrase, GetStampAtlas);
        }
    }

    /// <summary>
    /// リプライコマンド待機
    /// </summary>
    public void WaitReceiveData( bool isMain )
    {
        // isMain picks one array, and every button in it enters the waiting state;
        // CancelWaitReceiveData below cancels both arrays regardless of side.
        if(isMain)
        {
            for(int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
            {
                m_MainBattleCommandBtns[i].WaitReceiveData();
            }
        }
        else
        {
            for(int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
            {
                m_SubBattleCommandBtns[i].WaitReceiveData();
            }
        }
    }

    /// <summary>
    /// リプライコマンド待機　キャンセル
    /// </summary>
    public void CancelWaitReceiveData()
    {
        for(int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            m_MainBattleCommandBtns[i].CancelWaitReceiveData();
        }
        for(int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            m_SubBattleCommandBtns[i].CancelWaitReceiveData();
        }
    }

    /// <summary>
    /// クールタイムリセット通知
    /// </summary>
    public void NotifyResetCoolTime(Player player, byte commandNumber)
    {
        // Picks the button array by matching the player's UserId against the main character first,
        // then the sub; with no match, or no button with that command number, no animation starts.
        BattlePlayer myMainPlayer = SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer;
        BattlePlayer mySubPlayer  = SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer;

        BattleCommandButton[] commandBtns = null;
        if (myMainPlayer.UserId == player.UserId)
        {
            commandBtns = m_MainBattleCommandBtns;
        }
        else
        if (mySubPlayer.UserId == player.UserId)
        {
            commandBtns = m_SubBattleCommandBtns;
        }

        if(commandBtns != null)
        {
            BattleCommandButton btn = GetCommandButtonByCommandNumber(commandBtns, commandNumber);
            if(btn != null)
            {
                btn.StartCoolTimeHealAnimation();
            }
        }
    }

    /// <summary>
    /// バトルコマンドボタンのオブジェクトを更新.
    /// </summary>
    void UpdateCommandButtons()
    {
        // Every button in both arrays updates, locked or not.
        for (int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            m_MainBattleCommandBtns[i].UpdateObject();
        }

        for (int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            m_SubBattleCommandBtns[i].UpdateObject();
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
        // Sets up the HP gauge from myTeam with false as the extra fourth argument.
        BattleTeam battleTeam = SingletonMonoBehaviour<BattleManager>.Instance.myTeam;
        m_MyTeamStatus.InitHpGauge(battleTeam.Hp, battleTeam.MaxHp, battleTeam.IsMyTeam, false);
    }

    /// <summary>
    /// スタンプメニューボタン押下時処理.
    /// </summary>
    public void OnClickPhraseStampMenu()
    {
        m_BattlePhrase.OnClickOpenStampMenu();
    }
    


    /// <summary>
    /// Handle of the running hide timer for the main bubble; a new phrase stops it first, otherwise
    /// the older timer would hide the new phrase before its 3 seconds are up.
    /// </summary>
    Coroutine mWaitFor = null;

    /// <summary>
    /// 自分のメッセージを表示.
    /// </summary>
    /// <param name="text"></param>
    void ShowMyPhrase(string text)
    {
        if (mWaitFor != null) StopCoroutine(mWaitFor);

        // Hiding the bubble first means that if the stamp atlas cannot be loaded, the method
        // returns with the bubble hidden and plays no sound.
        m_RootMyPhrase.gameObject.SetActive(false);

        // A positive stamp number means the phrase is a stamp; zero or less is shown as plain
        // text. For stamp 5 the sprite name comes from MasterBattleStamp for 5.
        int stampNo = TorokkoUtil.GetStampNo(text, string.Empty);
        if (stampNo > 0)
        {
            // スタンプの場合は3秒間表示.
            m_MyPhraseTxt.gameObject.SetActive(false);
            m_MyPhraseStamp.gameObject.SetActive(true);

            AlphaSplitAtlas mStampAtlas = null;
            // The atlas comes from mResStamp; a null atlas ends the method with no sound and no
            // new hide timer.
            mStampAtlas = GetStampAtlas(MasterBattleStamp.GetAtlasName());
            if (mStampAtlas != null) 
            {
                m_MyPhraseStamp.Atlas = mStampAtlas;
                m_MyPhraseStamp.SetSprite(MasterBattleStamp.GetStampSpriteName(stampNo));
                
                m_RootMyPhrase.gameObject.SetActive(true);
            }
            else
            {
                return;
            }
        }
        else
        {
            m_MyPhraseTxt.gameObject.SetActive(true);
            m_MyPhraseStamp.gameObject.SetActive(false);

            m_MyPhraseTxt.text = text;
        }

        m_RootMyPhrase.gameObject.SetActive(true);

        // Every shown phrase plays the pop sound and starts a fresh 3-second hide timer.
        TorokkoSound.PlayPopSe();
        mWaitFor = StartCoroutine(WaitFor());
    }

    /// <summary>
    /// After 3 seconds clears the text and hides the main bubble; the stamp image keeps its sprite
    /// but is hidden with the root.
    /// </summary>
    IEnumerator WaitFor()
    {
        yield return new WaitForSeconds(3.0f);
        m_MyPhraseTxt.text = string.Empty;
        m_RootMyPhrase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hide timer handle for the sub bubble, handled exactly like mWaitFor.
    /// </summary>
    Coroutine mSubWaitFor = null;

    /// <summary>
    /// 自フィールド2キャラのメッセージを表示.
    /// </summary>
    /// <param name="text"></param>
    void ShowSubPhrase(string text)
    {
        // Same flow as ShowMyPhrase, using the sub bubble's text, stamp image and timer.
        if (mSubWaitFor != null) StopCoroutine(mSubWaitFor);

        m_RootSubPhrase.gameObject.SetActive(false);

        int stampNo = TorokkoUtil.GetStampNo(text, string.Empty);
        if (stampNo > 0)
        {
            // スタンプの場合は3秒間表示.
            m_SubPhraseTxt.gameObject.SetActive(false);
            m_SubPhraseStamp.gameObject.SetActive(true);

            AlphaSplitAtlas mStampAtlas = null;
            mStampAtlas = GetStampAtlas(MasterBattleStamp.GetAtlasName());
            if (mStampAtlas != null)
            {
                m_SubPhraseStamp.Atlas = mStampAtlas;
                m_SubPhraseStamp.SetSprite(MasterBattleStamp.GetStampSpriteName(stampNo));
                
                m_RootSubPhrase.gameObject.SetActive(true);
            }
            else
            {
                return;
            }
        }
        else
        {
            m_SubPhraseTxt.gameObject.SetActive(true);
            m_SubPhraseStamp.gameObject.SetActive(false);

            m_SubPhraseTxt.text = text;
        }

        m_RootSubPhrase.gameObject.SetActive(true);

        TorokkoSound.PlayPopSe();
        mSubWaitFor = StartCoroutine(WaitForSub());
    }

    /// <summary>
    /// After 3 seconds clears the sub text and hides the sub bubble.
    /// </summary>
    IEnumerator WaitForSub()
    {
        yield return new WaitForSeconds(3.0f);
        m_SubPhraseTxt.text = string.Empty;
        m_RootSubPhrase.gameObject.SetActive(false);
    }

    public BattleTeamStatus GetTeamStatus()
    {
        return m_MyTeamStatus;
    }

    /// <summary>
    /// Only the Paralysis group has a visual; any other group returns null.
    /// </summary>
    private GameObject GetConditionEffectObject(EffectData effectData)
    {
        EffectGroupID effectGroupID = effectData.EffectGroupId;
        switch (effectGroupID)
        {
            case EffectGroupID.Paralysis:
                return m_Pralysis;
        }

        return null;
    }

    /// <summary>
    /// バトコンの状態異常エフェクトをセットする
    /// </summary>
    public void SetBattleCommandConditionEffect(EffectData effectData, ulong teamId)
    {
        //自分のチーム以外のは表示しない
        if(teamId != SingletonMonoBehaviour<BattleManager>.Instance.myTeamId)
        {
            // Effects for other teams are ignored.
            return;
        }

        // Every player in the user's team is checked for a paralysed command.
        var list = SingletonMonoBehaviour<BattleManager>.Instance.myTeam.PlayerList;
        for(int i = 0; i < list.Count; ++i)
        {
            var player = list[i];

            //設定されているコマンド番号がなければcontinue
            var commandNumber = SingletonMonoBehaviour<BattleManager>.Instance.GetParalysisCommand(teamId, player.UserId);
            // A command number of zero means that player has no paralysed command, so it is
            // skipped.
            if (commandNumber <= 0)
            {
                continue;
            }

            // 自分のメインかサブ
            if (player.PlayerType == PlayerType.MAIN || player.PlayerType == PlayerType.SUB)
            {
                // The user's own main or sub character: the paralysis effect goes on the matching
                // button in that character's array without graying it, and continue keeps the
                // member list from receiving it. Every other player falls through to the member
                // list.
                if (player.UniqueUserId == SingletonMonoBehaviour<BattleManager>.Instance.UserId)
                {
                    var buttons = (player.PlayerType == PlayerType.MAIN) ? m_MainBattleCommandBtns : m_SubBattleCommandBtns;
                    BattleCommandButton btn = GetCommandButtonByCommandNumber(buttons, commandNumber);
                    if (btn != null && effectData.EffectGroupId == EffectGroupID.Paralysis)
                    {
                        btn.SetCondtionEffect(effectData, GetConditionEffectObject(effectData), _isGrayBtn:false);
                    }
                    continue;
                }
            }

            if (effectData.EffectGroupId == EffectGroupID.Paralysis && commandNumber > 0)
            {
                m_MemberList.SetCondtionEffect(commandNumber,player, effectData, GetConditionEffectObject(effectData));
            }
        }
    }

    /// <summary>
    /// コマンド番号でバトコンボタンを取得
    /// </summary>
    private BattleCommandButton GetCommandButtonByCommandNumber(BattleCommandButton[] commandBtns, byte commandNumber)
    {
        // Linear scan; returns the first button with the number, or null if none matches.
        for(int i = 0; i < commandBtns.Length; ++i)
        {
            var btn = commandBtns[i];
            if(btn.CommandNumber == commandNumber)
            {
                return btn;
            }
        }
        return null;
    }

    /// <summary>
    /// 使用可能なバトコンの取得
    /// </summary>
    public List<BattleCommandButton> GetUsefullCommandButtons(ulong userId = 0)
    {
        // Collects unlocked buttons, main array first, then sub, each in array order. userId 0
        // means any owner; otherwise only that user's buttons, so passing the sub character's id
        // returns just its unlocked buttons.
        List<BattleCommandButton> _list = new List<BattleCommandButton>();

        //メインプレイヤー
        for (int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            var btn = m_MainBattleCommandBtns[i];
            if (!btn.isLocked)
            {
                if (userId == 0 || userId == btn.userId)
                {
                    _list.Add(btn);
                }
            }
        }

        //サブプレイヤー
        for (int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            var btn = m_SubBattleCommandBtns[i];
            if (!btn.isLocked)
            {
                if (userId == 0 || userId == btn.userId)
                {
                    _list.Add(btn);
                }
            }
        }

        return _list;
    }

    /// <summary>
    /// バトコンの状態異常エフェクトをはずす
    /// </summary>
    public void RemoveBattleCommandConditionEffect(EffectData effectData, ulong teamId)
    {
        //自分のチーム以外のは表示しない
        if(teamId != SingletonMonoBehaviour<BattleManager>.Instance.myTeamId)
        {
            return;
        }

        // Removal is by EffectIndex and goes to every button in both arrays and to the member
        // list.
        for(int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            m_MainBattleCommandBtns[i].RemoveCondtionEffect(effectData.EffectIndex);
        }

        for(int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            m_SubBattleCommandBtns[i].RemoveCondtionEffect(effectData.EffectIndex);
        }

        m_MemberList.RemoveCondtionEffect(effectData.EffectIndex);
    }
    
    /// <summary>
    /// 削除
    /// </summary>
    private void RemoveAllBattleCommandConditionEffect()
    {
        // Strips every condition effect from both arrays and the member list; Clear calls this.
        for(int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            m_MainBattleCommandBtns[i].RemoveAllCondtionEffect();
        }

        for(int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            m_SubBattleCommandBtns[i].RemoveAllCondtionEffect();
        }

        m_MemberList.RemoveAllCondtionEffect();
    }

    /// <summary>
    /// スタンプ素材破棄
    /// </summary>
    void StampRelease()
    {
        // Nulling after release makes a repeated call do nothing.
        if (mResStamp != null)
        {
            mResStamp.Release();
            mResStamp = null;
        }
    }

    /// <summary>
    /// アトラスロード
    /// </summary>
    /// <param name="_atlasName"></param>
    /// <returns></returns>
    AlphaSplitAtlas GetStampAtlas(string _atlasName) 
    {
        // NOTE:呼び出し元でアトラス参照が取得できているかのチェックを行っています
        return mResStamp.LoadAtlas(_atlasName, eAssetType.BattleStamp);
    }

    /// <summary>
    /// スピードレートセット.
    /// </summary>
    public void SetSpeedRate(float speedRate)
    {
        // Every button in both arrays gets the same rate.
        for (int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            m_MainBattleCommandBtns[i].SetSpeedRate(speedRate);
        }

        for (int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            m_SubBattleCommandBtns[i].SetSpeedRate(speedRate);
        }
    }

    // 光るアニメーションをセット
    public void SetLightingCommand(bool isMain, byte commandNumber, bool isEffective)
    {
        // isMain picks the array; the command number must belong to a button in that array, as the
        // lookup result is used directly.
        BattleCommandButton[] commandBtns = null;
        if (isMain)
        {
            commandBtns = m_MainBattleCommandBtns;
        }
        else
        {
            commandBtns = m_SubBattleCommandBtns;
        }

        // ボタンを取得
        BattleCommandButton btn = GetCommandButtonByCommandNumber(commandBtns, commandNumber);

        // エフェクトありに更新
        btn.SetEffective(isEffective);
    }

    public Transform GetMemberListTransform()
    {
        return m_MemberList.transform;
    }

    /// <summary>
    /// Effect prefab passed to every command button in Create.
    /// </summary>
    [SerializeField] GameObject                     m_PrefabLightingCommandEffect;

    // 長押し中のコマンドボタン.
    BattleCommandButton                             m_LongTappingCommandButton;

    // 長押し中のメンバーコマンドボタン
    BattleMemberListItem                            m_LongTappingMemberCommand;


    /// <summary>
    /// Command info panel shared by button and member-item long taps; Show and Close take false for
    /// buttons and true for member items.
    /// </summary>
    [SerializeField] BattleCommandInfo              m_CommandInfo;

    /// <summary>
    /// Held button per character, set on press even when another button owns the info panel;
    /// OnFlickListener reads these.
    /// </summary>
    BattleCommandButton                             m_MainLongTappingCommandButton;
    BattleCommandButton                             m_SubLongTappingCommandButton;


    /// <summary>
    /// バトルコマンドボタンが長押しされた通知を受け取るリスナー処理.
    /// </summary>
    void OnLongTapListener(BattleCommandButton button, bool isDown)
    {
        // On press, the button takes the info panel and hit-area display only if no button or
        // member item is already held. Separately, it becomes its character's held button if that
        // slot is empty and shows its shout hint. Holding main A and then sub B leaves A with the
        // panel and gives B only its hint.
        if (isDown == true)
        {
            // 他のコマンドを押してない時.
            if (m_LongTappingCommandButton == null && m_LongTappingMemberCommand == null)
            {
                m_LongTappingCommandButton = button;
                m_CommandInfo.SetMasterData(button.GetMasterData());
                m_CommandInfo.Show(false);
                if (m_IsNavigate)
                {
                    m_Navigate.SetActive( false );
                }
                SingletonMonoBehaviour<BattleManager>.Instance.ShowDisplayHitArea( button.userId, button.CommandNumber );
            }

            if( button.userId == SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId)
            {
                if( m_MainLongTappingCommandButton == null)
                {
                    m_MainLongTappingCommandButton = button;
                    m_MainLongTappingCommandButton.SetHowToShoutVisible(true);
                }
            }
            else
            {
                if( button.userId == SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.UserId)
                {
                    if( m_SubLongTappingCommandButton == null)
                    {
                        m_SubLongTappingCommandButton = button;
                        m_SubLongTappingCommandButton.SetHowToShoutVisible(true);
                    }
                }
            }
        }
        else
        {
            // Only the button that opened the panel closes it on release, so releasing B in the
            // example above keeps A's panel open.
            if( m_LongTappingCommandButton == button)
            {
                m_LongTappingCommandButton = null;
                m_CommandInfo.Close(false);
                if (m_IsNavigate)
                {
                    m_Navigate.SetActive(true);
                }
                SingletonMonoBehaviour<BattleManager>.Instance.CloseDisplayHitArea();   
            }

            // Clears the character's held slot and hint only if this button is the one recorded.
            if( button.userId == SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId)
            {
                if( m_MainLongTappingCommandButton == button)
                {
                    m_MainLongTappingCommandButton = null;
                    button.SetHowToShoutVisible(false);
                }
            }
            else
            {
                if( button.userId == SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.UserId)
                {
                    if( m_SubLongTappingCommandButton == button)
                    {
                        m_SubLongTappingCommandButton = null;
                        button.SetHowToShoutVisible(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// バトルメンバーコマンドボタンが長押しされた通知を受け取るリスナー処理.
    /// </summary>
    void OnLongTapListener(BattleMemberListItem memberCmd, int  index, bool isDown)
    {
        // Same exclusive ownership as the button overload, but with no per-character tracking; the
        // hit area is shown for the member's user id and the command at the given index.
        if (isDown == true)
        {
            // 他のコマンドを押してない時.
            if (m_LongTappingCommandButton == null && m_LongTappingMemberCommand == null)
            {
                m_LongTappingMemberCommand = memberCmd;
                m_CommandInfo.SetMasterData(memberCmd.GetMasterData(index));
                m_CommandInfo.Show(true);
                if(m_IsNavigate)
                {
                    m_Navigate.SetActive( false );
                }
                SingletonMonoBehaviour<BattleManager>.Instance.ShowDisplayHitArea(memberCmd.UserId, memberCmd.GetCommandNumber(index) );
            }
        }
        else
        {
            // Only the member item that opened the panel closes it.
            if( m_LongTappingMemberCommand == memberCmd)
            {
                m_LongTappingMemberCommand = null;
                m_CommandInfo.Close(true);
                if(m_IsNavigate)
                {
                    m_Navigate.SetActive( true );
                }
                SingletonMonoBehaviour<BattleManager>.Instance.CloseDisplayHitArea(); 
            }
        }
    }

    // フリックされたらコールバック.
    void OnFlickListener(BattleCommandButton button)
    {
        // A flick sends a command phrase unless the same character has a different button held:
        // holding main command 2 and flicking main command 3 sends nothing, while flicking 2, or
        // flicking with nothing held, sends. Ids matching neither character send nothing.
        ulong   userId      = button.userId;
        byte    commandNo   = button.CommandNumber;

        bool    isHowToShout = false;

        if( userId == SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId)
        {
            if( m_MainLongTappingCommandButton == null)
            {
                isHowToShout = true;
            }
            else
            {
                if( m_MainLongTappingCommandButton.CommandNumber != commandNo)
                {
                    return;
                }
                
                isHowToShout = true;
            }
        }
        else
        {
            if( userId == SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.UserId)
            {
                if( m_SubLongTappingCommandButton == null)
                {
                    isHowToShout = true;
                }
                else
                {
                    if( m_SubLongTappingCommandButton.CommandNumber != commandNo)
                    {
                        return;
                    }
                    
                    isHowToShout = true;
                }
            }
        }

        if(isHowToShout)
        {
            SingletonMonoBehaviour<BattleManager>.Instance.SendPhrase( PhraseType.COMMAND_PHRASE, commandNo, userId);
        }
    }

    public void Clear()
    {
        // Clears every button, releases both icons and the stamp atlas, closes the phrase menu,
        // removes team icons and condition effects, clears the member list's seal state and the
        // minimap, and resets the info panel and the button hold fields.
        for(int i = 0; i < m_MainBattleCommandBtns.Length; ++i)
        {
            m_MainBattleCommandBtns[i].ClearObject();
        }

        for(int i = 0; i < m_SubBattleCommandBtns.Length; ++i)
        {
            m_SubBattleCommandBtns[i].ClearObject();
        }

        m_RootDoubleMainCharacter.ReleaseResource();
        m_RootDoubleSubCharacter.ReleaseResource();

        m_BattlePhrase.OnCloseMenu();
        StampRelease();
        m_MyTeamStatus.RemoveAllIcons();

        RemoveAllBattleCommandConditionEffect();

        memberList.ClearSealConditon();

        m_MiniMap.ClearObject();

        m_CommandInfo.Close(true);
        // Reset so the next press starts with no held button.
        m_LongTappingCommandButton = null;
        m_MainLongTappingCommandButton = null;
        m_SubLongTappingCommandButton = null;

        m_TeamSimplicityList.Initialize();
    }

    /// <summary>
    /// Walks each array from the start, marking buttons until the first whose userId differs, then
    /// stops for that array.
    /// </summary>
    public void SetReceievedActivateData(ulong userId)
    {
        foreach( var btn in m_MainBattleCommandBtns )
        {
            if( btn.userId != userId) break;

            btn.SetReceievedActivateData(true);
        }
        foreach( var btn in m_SubBattleCommandBtns )
        {
            if( btn.userId != userId) break;

            btn.SetReceievedActivateData(true);
        }
        
    }

    /// <summary>
    /// Team summary list, refreshed in UpdateObject and re-initialized in Clear.
    /// </summary>
    [SerializeField] BattleTeamSimplicityList m_TeamSimplicityList;
    public BattleTeamSimplicityList TeamSimplicityList { get{ return m_TeamSimplicityList; } }
}
