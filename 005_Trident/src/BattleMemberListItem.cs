/*
 * Drives one player's panel: name, character icon, command icons with cooldown gauges, seal and
 * lock marks, status effect objects over commands, an auto-play mask, and a timed speech bubble or
 * stamp. SetData restarts a coroutine that loads the command atlas once and binds each command
 * state, sorted by display number, to a slot built from the serialized image arrays. The same
 * coroutine also sets the name color, the icon and the auto state. UpdateData then refreshes the
 * auto state and every command's sprite and gauge from the player data. Condition effects are
 * keyed by effect index and also decide paralysis, and long-press events go to a single listener
 * set from outside.
 */
using ASBattleMasterData;
using System;
using System.Collections;
using System.Collections.Generic;

using ASClientOperations.Room.Game.Base;

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.UI;

using UnityUI;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// 相手プレイヤー一覧のアイテム
/// </summary>
public class BattleMemberListItem : MonoBehaviour
{
    /// <summary>
    /// 名前の文字列色
    /// </summary>
    private static readonly Color READONLY_MY_NAME_COLOR = new Color32(255, 255, 000, 255);
    /// <summary>
    /// READONLY_MY_NAME_COLOR is used only for the local user's own player entry; every other entry
    /// uses this color.
    /// </summary>
    private static readonly Color READONLY_OTHER_NAME_COLOR = new Color32(250, 250, 210, 255);

    /// <summary>
    /// Full gauge width for every slot except 2 and 3, which use the wider value below.
    /// </summary>
    private const float COOL_GAGE_MAX_WIDTH = 50.0f;
    private const float SKILL_THREE_COOL_GAGE_MAX_WIDTH = 60.0f;
    /// <summary>
    /// Seconds a phrase stays up, counted with the battle's delta time.
    /// </summary>
    private const float CONST_DISPLAY_TIME = 5;

    /// <summary>
    /// Binds one command slot's UI images to its CommandState and tracks the seals on that slot. Of
    /// several seals, the most recently added one is the one whose icon is shown.
    /// </summary>
    public class CommandStateInfo
    {
        public string normalSpriteName;
        public string disableSpriteName;
        public string spriteName;
        public float bgGageMaxWidth;
        public Image image;
        public Image imageBg;
        public Image BgGage;
        public Transform lockIcon;
        public CommandState data;
        public AlphaSplitImage sealIcon;
        /// <summary>
        /// Kept in the order seals were added; SetSealIcon shows the last entry.
        /// </summary>
        private List<SealInfo> m_SealInfoList = new List<SealInfo>();

        public void AddSealCondition(uint effectIndex, ASBattleMasterData.EffectGroupID effectGroupId, string iconName)
        {
            SealInfo sealInfo = new SealInfo()
                .SetEffectIndex(effectIndex)
                .SetEffectGroupId(effectGroupId)
                .SetIconName(iconName);
            m_SealInfoList.Add(sealInfo);
            SetSealIcon();
        }

        /// <summary>
        /// Scans from the end and removes only the newest entry with that index, then refreshes the
        /// icon.
        /// </summary>
        public void RemoveSealCondition(uint effectIndex)
        {
            for (int i = m_SealInfoList.Count - 1; i >= 0; --i)
            {
                SealInfo sealInfo = m_SealInfoList[i];
                if (sealInfo.effectIndex == effectIndex)
                {
                    m_SealInfoList.RemoveAt(i);
                    break;
                }
            }

            SetSealIcon();
        }

        /// <summary>
        /// Unlike the index overload, this removes every entry with that icon name.
        /// </summary>
        public void RemoveSealCondition(string iconName)
        {
            for (int i = m_SealInfoList.Count - 1; i >= 0; --i)
            {
                SealInfo sealInfo = m_SealInfoList[i];
                if (sealInfo.iconName == iconName)
                {
                    m_SealInfoList.RemoveAt(i);
                }
            }
            SetSealIcon();
        }

        private class SealInfo
        {
            private uint m_EffectIndex;
            private ASBattleMasterData.EffectGroupID m_EffectGroupId;
            private string m_IconName;

            public uint effectIndex { get { return m_EffectIndex; } }
            public ASBattleMasterData.EffectGroupID effectGroupId { get { return m_EffectGroupId; } }
            public string iconName { get { return m_IconName; } }

            public SealInfo SetEffectIndex(uint effectIndex)
            {
                m_EffectIndex = effectIndex;
                return this;
            }

            public SealInfo SetEffectGroupId(ASBattleMasterData.EffectGroupID effectGroupId)
            {
                m_EffectGroupId = effectGroupId;
                return this;
            }

            public SealInfo SetIconName(string iconName)
            {
                m_IconName = iconName;
                return this;
            }
        }

        public void ClearSealCondition()
        {
            m_SealInfoList.Clear();
            SetSealIcon();
        }

        /// <summary>
        /// With seals A then B, B's icon shows. Removing B brings A's icon back, and an empty list
        /// clears the sprite and hides the icon.
        /// </summary>
        private void SetSealIcon()
        {
            SealInfo sealInfo = null;
            if (m_SealInfoList.Count > 0)
            {
                sealInfo = m_SealInfoList[m_SealInfoList.Count - 1];
            }

            if (sealInfo == null)
            {
                sealIcon.SetSprite(string.Empty, false);
                sealIcon.gameObject.SetActive(false);
            }
            else
            {
                sealIcon.gameObject.SetActive(true);
                sealIcon.SetSprite(sealInfo.iconName, false);
            }
        }

        /// <summary>
        /// SetCommandState draws a sealed command as disabled.
        /// </summary>
        public bool isSealed { get { return m_SealInfoList.Count > 0; } }
    }

    /// <summary>
    /// Pairs a spawned effect object with the effect data and the command number it was spawned
    /// for.
    /// </summary>
    private class TopEffectObject
    {
        public TopEffectObject(EffectData effectData, GameObject effectObject, byte number)
        {
            this.mEffectData = effectData;
            this.mEffectObject = effectObject;
            this.mNumber = number;
        }

        /// <summary>
        /// 表示するエフェクトのGameobject
        /// </summary>
        public GameObject mEffectObject
        {
            get;
            private set;
        }

        /// <summary>
        /// エフェクトの発動内容
        /// </summary>
        public EffectData mEffectData
        {
            get;
            private set;
        }

        /// <summary>
        /// コマンドの取得番号
        /// </summary>
        public byte mNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// idとnumberの集合で同一かをチェック
        /// </summary>
        public bool IsSameEffect(ASBattleMasterData.EffectGroupID id, byte number)
        {
            // SetCondtionEffect uses this to find older effects of the same group on the same
            // command.
            return id == this.mEffectData.EffectGroupId && number == this.mNumber;
        }

        /// <summary>
        /// 指定VEffectIdのEffect+指定アイコンを表示しているかどうか
        /// </summary>
        public bool IsParalysis(byte number)
        {
            // True only if this effect is in the PARALYSIS group and sits on the given command.
            return this.mEffectData.EffectGroupId == EffectGroupID.PARALYSIS && number == this.mNumber;
        }

        /// <summary>
        /// 自身のEffectを破棄します
        /// </summary>
        public void DestroyEffect()
        {
            // Destroys the object at once rather than at the end of the frame.
            GameObject.DestroyImmediate(mEffectObject);
        }
    }




    /// <summary>
    /// プレイヤー名表示用テキスト
    /// </summary>
    [SerializeField]
    private Text m_NameText;

    /// <summary>
    /// コマンドを親以下を非表示にするコンポーネント
    /// </summary>
    [SerializeField]
    private RectTransform m_RootCommand;

    [SerializeField]
    private Text m_PhraseText;

    /// <summary>
    /// スタンプ表示用
    /// </summary>
    [SerializeField]
    private AlphaSplitImage m_StampImage;

    [SerializeField]
    private UnityUIAtlas m_Atlas;

    [SerializeField]
    private GameObject m_PhraseRoot;

    /// <summary>
    /// The per-slot arrays here are indexed alike by display order. Each needs at least as many
    /// entries as the player has commands, because new slots read them by that index.
    /// </summary>
    [SerializeField]
    private Image[] m_SkillIconBgGageList;

    [SerializeField]
    private Image[] m_SkillIconBgOnList;

    /// <summary>
    /// コマンドアイコン
    /// </summary>
    [SerializeField]
    private Image[] m_SkillIconList;

    [SerializeField]
    private Transform[] m_EffectRootList;

    [SerializeField]
    private AlphaSplitImage[] m_SealIconList;

    [SerializeField]
    private Transform[] m_LockIconList;

    [SerializeField]
    private IconComponent m_Icon;

    private IconResource mIconRes = null;
    private UnityUIAtlas m_CommandAtlas;
    /// <summary>
    /// One entry for each slot ever filled. Entries are reused, not removed, when a later player
    /// has fewer commands.
    /// </summary>
    private List<CommandStateInfo> m_CommandList = new List<CommandStateInfo>();

    /// <summary>
    /// プレイヤーデータ
    /// </summary>
    private BattlePlayer m_Player;
    private ResourceObj m_ResSpriteObj = null;
    /// <summary>
    /// Condition effects keyed by the effect's EffectIndex.
    /// </summary>
    Dictionary<uint, TopEffectObject> mConditionDic = new Dictionary<uint, TopEffectObject>();
    /// <summary>
    /// Sprite cache keyed by name; a name enters it only after the atlas confirms it exists, so
    /// SetCommandState can index it directly.
    /// </summary>
    private Dictionary<string, Sprite> mCommandSpriteDict = new Dictionary<string, Sprite>();
    /// <summary>
    /// Held so a second SetData can stop the first before it finishes.
    /// </summary>
    private System.Collections.IEnumerator m_SetDataCoroutine;
    private System.Collections.IEnumerator m_WaitPhraseDisplayCoroutine;

    public ulong UniqueUserId
    {
        get { return m_Player.UniqueUserId; }
    }
    /// <summary>
    /// The index follows display order; an index past the filled slots gives 0.
    /// </summary>
    public byte GetCommandNumber(int index)
    {
        if (index < m_CommandList.Count)
        {
            return m_CommandList[index].data.CommandNumber;
        }
        return 0;
    }
    public MasterCommand.MasterCommandData GetMasterData(int index)
    {
        if (index < m_CommandList.Count)
        {
            // Looks up the master command by its numeric ID turned into a string; an index out of
            // range gives null.
            return MasterCommand.Get(((uint)m_CommandList[index].data.CommandId).ToString());
        }

        return null;
    }

    public PlayerType PlayerType
    {
        get { return m_Player.PlayerType; }
    }
    public ulong UserId
    {
        get { return m_Player.UserId; }
    }


    /// <summary>
    /// オートマスクを表示するImageの一覧
    /// </summary>
    [SerializeField]
    private List<Graphic> m_AutoMaskList;

    /// <summary>
    /// オートマスクのオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_AutoMask;

    /// <summary>
    /// オートON/OFFフラグ
    /// </summary>
    private bool m_IsAuto;

    /// <summary>
    /// コンポーネント更新処理
    /// </summary>
    private void Start()
    {
        // The bubble, stamp and text start hidden.
        SetPhraseActive(false, false, false);
    }

    private void OnDestroy()
    {
        // Releases the icon and sprite resources this item loaded and destroys its condition
        // effect objects.
        if (mIconRes != null)
        {
            mIconRes.Release();
            mIconRes = null;
        }

        if (m_ResSpriteObj != null)
        {
            m_ResSpriteObj.Release();
        }

        this.RemoveAllCondtionEffect();
    }
    
    public void SetData(BattlePlayer player)
    {
        // Stopping the running coroutine means only the latest player's data is applied.
        if (m_SetDataCoroutine != null)
        {
            this.StopCoroutine(m_SetDataCoroutine);
        }
        m_SetDataCoroutine = SetDataCoroutine(player);
        this.StartCoroutine(m_SetDataCoroutine);
    }

    

    IEnumerator SetDataCoroutine(BattlePlayer player)
    {
        // Kept so the code below can tell whether the unit changed and the icon must be reset.
        var prevPlayerData = m_Player;
        m_Player = player;

      

        // The sprite resource and atlas load once and are reused by later calls; the coroutine
        // waits until the load callback has stored them.
        if (m_ResSpriteObj == null || null == m_CommandAtlas)
        {
            yield return StartCoroutine(SpriteResource.LoadSprite(SpriteResource.Kind.MiniCommand, (ResourceObj resObj, UnityUIAtlas atlas) =>
            {
                m_ResSpriteObj = resObj;
                m_CommandAtlas = atlas;
            }));
        }

        int index = 0;
        // Sorting by DispNumber fixes which slot each command takes, and the gauge width depends
        // on that slot, not on the command.
        var sortedList = m_Player.CommandStateArray.OrderBy(c =>
        {
            return c.DispNumber;
        });
        foreach (CommandState commandState in sortedList)
        {
            CommandStateInfo cs = null;
            if (index < m_CommandList.Count)
            {
                cs = m_CommandList[index];
            }
            else
            {
                cs = new CommandStateInfo();
                cs.image = m_SkillIconList[index];
                cs.imageBg = m_SkillIconBgOnList[index];
                cs.BgGage = m_SkillIconBgGageList[index];
                cs.BgGage.gameObject.SetActive(true);
                cs.sealIcon = m_SealIconList[index];
                cs.sealIcon.gameObject.SetActive(false);
                cs.lockIcon = m_LockIconList[index];
                // Slots 2 and 3 get a gauge width of 60 instead of 50.
                if (index == 2 || index == 3)
                {
                    cs.bgGageMaxWidth = SKILL_THREE_COOL_GAGE_MAX_WIDTH;
                }
                else
                {
                    cs.bgGageMaxWidth = COOL_GAGE_MAX_WIDTH;
                }
                m_CommandList.Add(cs);
            }

            cs.data = commandState;
            index++;

            // A name missing from the atlas becomes empty, and SetCommandState then leaves the
            // image sprite unchanged for that state.
            cs.normalSpriteName = TorokkoUtil.GetCommandShortSpriteName(commandState.CommandId, true);
            cs.disableSpriteName = TorokkoUtil.GetCommandShortSpriteName(commandState.CommandId, false);
            if (m_CommandAtlas.Contains(cs.normalSpriteName))
            {
                if (!mCommandSpriteDict.ContainsKey(cs.normalSpriteName))
                {
                    mCommandSpriteDict.Add(cs.normalSpriteName, m_CommandAtlas.GetSprite(cs.normalSpriteName));
                }
            }
            else
            {
                cs.normalSpriteName = string.Empty;
            }

            if (m_CommandAtlas.Contains(cs.disableSpriteName))
            {
                if (!mCommandSpriteDict.ContainsKey(cs.disableSpriteName))        
                {
                    mCommandSpriteDict.Add(cs.disableSpriteName, m_CommandAtlas.GetSprite(cs.disableSpriteName));
                }
            }
            else
            {
                cs.disableSpriteName = string.Empty;
            }

            // Unusable commands show only the lock icon.
            cs.image.gameObject.SetActive(commandState.IsUse);
            cs.imageBg.gameObject.SetActive(commandState.IsUse);
            cs.BgGage.gameObject.SetActive(commandState.IsUse);
            cs.image.transform.SetScale(1.0f);
            cs.lockIcon.gameObject.SetActive(!commandState.IsUse);
            
            SetCommandState(cs);
        }


        // Slots left over from an earlier player hide only their icon image; background, gauge and
        // lock keep their last state.
        while (index < m_CommandList.Count)
        {
            m_CommandList[index].image.gameObject.SetActive(false);
            index++;
        }

        // Only player-type entries show a name.
        if (player.PlayerType == PlayerType.Player)
        {
            m_NameText.text = player.UserName;
            m_NameText.gameObject.SetActive(true);
        }
        else
        {
            m_NameText.gameObject.SetActive(false);
        }
        bool isMy = (this.UniqueUserId == BattleManager.Instance.UserId && m_Player.PlayerType == PlayerType.Player);
        Color displayColor = isMy ? READONLY_MY_NAME_COLOR : READONLY_OTHER_NAME_COLOR;
        m_NameText.color = displayColor;

        if (mIconRes == null)
        {
            mIconRes = new IconResource(1, this, SetCharaIcon, this.gameObject);
        }
        // The icon is set for the first player and whenever the unit ID differs from the previous
        // player's.
        if (prevPlayerData == null || (prevPlayerData != null && (prevPlayerData.UnitId != m_Player.UnitId)))
        {
            this.SetCharaIcon();
        }

        // NPCs never show the auto mask.
        if (!m_Player.isNpc && m_Player.isAuto)
        {
            SetAuto(true);
        }
        else
        {
            SetAuto(false);
        }
    }

    /// <summary>
    /// Unused commands are left untouched. A command shows its normal sprite and lit background
    /// only when it is ready, not paralysed, not sealed, and the local team still has HP. Otherwise
    /// it shows the disabled sprite with the background hidden, and the gauge is sized to the
    /// remaining cooldown. A sprite is set only when the name differs from the current one.
    /// </summary>
    private void SetCommandState(CommandStateInfo info)
    {
        if (!info.data.IsUse) return;

        if (info.data.IsReady && !IsParalysis(info.data.CommandNumber) && !IsMyTeamDead() && !info.isSealed)
        {
            if (!string.IsNullOrEmpty(info.normalSpriteName))
            {
                if (!info.imageBg.gameObject.activeSelf)
                {
                    info.imageBg.gameObject.SetActive(true);
                }
                if (info.spriteName != info.normalSpriteName)
                {
                    info.spriteName = info.normalSpriteName;
                    info.image.SetSprite(mCommandSpriteDict[info.spriteName], false);
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(info.disableSpriteName))
            {
                if (info.imageBg.gameObject.activeSelf)
                {
                    info.imageBg.gameObject.SetActive(false);
                }
                if (info.spriteName != info.disableSpriteName)
                {
                    info.spriteName = info.disableSpriteName;
                    info.image.SetSprite(mCommandSpriteDict[info.spriteName], false);
                }
            }

            // The gauge shrinks as reuse time grows: with cool time 10000 ms, reuse 2500 ms and
            // max width 50, the width is 7500/10000*50 = 37.5, cut to 37.
            float leftTime = info.data.CoolTimeMs - info.data.ReuseCounterMs;
            float timeMaxValue = info.data.CoolTimeMs;
            int width = (int)(leftTime / timeMaxValue * info.bgGageMaxWidth);
            // The width is written only when it differs.
            if (info.BgGage.rectTransform.sizeDelta.x != width)
            {
                info.BgGage.rectTransform.SetWidth(width);
            }
        }
    }

    /// <summary>
    /// 吹き出し表示フラグを一括でオンオフします
    /// </summary>
    private void SetPhraseActive(bool isActiveBg, bool isActiveStamp, bool isActiveText)
    {
        m_PhraseRoot.SetActive(isActiveBg);
        m_StampImage.gameObject.SetActive(isActiveStamp);
        m_PhraseText.gameObject.SetActive(isActiveText);
    }

    /// <summary>
    /// プレイヤーデータの再取得開始
    /// </summary>
    public void UpdateData()
    {
        // SetAuto runs only when the flag changes, so repeated calls don't redo the mask colors.
        bool isAuto = !m_Player.isNpc && m_Player.isAuto;
        if (m_IsAuto != isAuto)
        {
            SetAuto(isAuto);
        }
        UpdateCommandStates();
    }

    /// <summary>
    /// プレイヤーデータからコマンドのステータスを更新します
    /// </summary>
    private void UpdateCommandStates()
    {
        for (int i = 0; i < m_CommandList.Count; i++)
        {
            SetCommandState(m_CommandList[i]);
        }
    }

    /// <summary>
    /// 吹き出しの表示を開始します
    /// </summary>
    public void ShowPhrase(string phrase, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        // A phrase still showing is cut off and hidden before the new one starts.
        if (m_WaitPhraseDisplayCoroutine != null)
        {
            StopCoroutine(m_WaitPhraseDisplayCoroutine);
            SetPhraseActive(false, false, false);
        }

        // The coroutine is created here but started only at the end, after the content is set.
        m_WaitPhraseDisplayCoroutine = WaitPhraseDisplay(() =>
        {
            SetPhraseActive(false, false, false);
        });

        // A positive stamp number shows a stamp image; anything else shows the raw text.
        int stampNo = TorokkoUtil.GetStampNo(phrase);
        if (stampNo > 0)
        {
            // スタンプを利用したフレーズ
            SetPhraseActive(true, true, false);

            AlphaSplitAtlas atlas = null;
            atlas = _getAtlas(MasterBattleStamp.GetAtlasName());

            if (atlas != null)
            {
                m_StampImage.Atlas = atlas;
                m_StampImage.SetSprite(MasterBattleStamp.GetStampSpriteName(stampNo), false);
            }
            else
            {
                return;
            }
        }
        else
        {
            // 文字列
            SetPhraseActive(true, false, true);
            m_PhraseText.text = phrase;
        }

        TorokkoSound.PlayPopSe();

        StartCoroutine(m_WaitPhraseDisplayCoroutine);
    }

    IEnumerator WaitPhraseDisplay(Action callback)
    {
        // Time comes from BattleManager's deltaTime, so the display follows battle time rather
        // than real time.
        float elapsedTime = 0;
        while (elapsedTime < CONST_DISPLAY_TIME)
        {
            yield return null;
            elapsedTime += BattleManager.Instance.deltaTime;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Returns a new list of the slots whose command is usable, in display order.
    /// </summary>
    public List<CommandStateInfo> GetUsefullCommands()
    {
        var list = new List<CommandStateInfo>();
        foreach (var m in m_CommandList)
        {
            if (m.data.IsUse)
            {
                list.Add(m);
            }
        }
        return list;
    }

    public void ClearSealCondition()
    {
        foreach (var m in m_CommandList)
        {
            m.ClearSealCondition();
        }
    }

    #region TopEffect

    /// <summary>
    /// Maps a command number to its slot index, or -1 if no filled slot has it.
    /// </summary>
    private int GetCommandIndexByCommandNumber(byte commandNumber)
    {
        for (int i = 0; i < m_CommandList.Count; i++)
        {
            CommandStateInfo commandStateInfo = m_CommandList[i];
            if (commandStateInfo.data.CommandNumber == commandNumber)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// バトル内で状態異常などの特殊演出をされているかどうかを取得
    /// </summary>
    /// <param name="skill_num">コマンドナンバー</param>
    /// <param name="effectData">スキルの状態異常などの情報</param>
    /// <param name="obj">表示しているEffectのGameObject</param>
    public void SetCondtionEffect(byte skill_num, EffectData effectData, GameObject obj)
    {
        // The template object is cloned, not used directly; a null template or an unknown command
        // number does nothing.
        if (obj == null) return;

        var index = GetCommandIndexByCommandNumber(skill_num);
        if (index == -1) return;

        GameObject effectObject = GameObject.Instantiate(obj);
        effectObject.transform.SetParent(m_EffectRootList[index]);
        effectObject.transform.SetPos(Vector3.zero);
        effectObject.transform.SetScale(0.6f);

        // Older effects of the same group on the same command are hidden rather than destroyed, so
        // only the newest shows. They stay in the dictionary until they are removed by index.
        var allConditionEffects = mConditionDic.Values.ToList();
        for (int i = 0; i < allConditionEffects.Count; i++)
        {
            if (allConditionEffects[i].IsSameEffect(effectData.EffectGroupId, skill_num))
            {
                allConditionEffects[i].mEffectObject.gameObject.SetActive(false);
            }
        }

        // Keyed by EffectIndex so that RemoveCondtionEffect can find this entry later.
        mConditionDic[effectData.EffectIndex] = new TopEffectObject(effectData, effectObject, skill_num);
    }

    /// <summary>
    /// バトル内で状態異常などの特殊演出をされているかどうかの集合からエントリを削除
    /// </summary>
    /// <param name="effectIndex">エフェクトのインデックス</param>
    public void RemoveCondtionEffect(uint effectIndex)
    {
        if (mConditionDic.ContainsKey(effectIndex))
        {
            mConditionDic[effectIndex].DestroyEffect();
            mConditionDic.Remove(effectIndex);
        }
    }

    /// <summary>
    /// バトル内で状態異常などの特殊演出されているEffectをすべて削除
    /// </summary>
    public void RemoveAllCondtionEffect()
    {
        // Copies the values to a list, destroys each object, then clears the dictionary.
        var allConditionEffects = mConditionDic.Values.ToList();
        for (int i = 0; i < allConditionEffects.Count; i++)
        {
            allConditionEffects[i].DestroyEffect();
        }
        mConditionDic.Clear();
    }

    #endregion // end TopEffect

    /// <summary>
    /// 麻痺しているかどうか
    /// </summary>
    /// <param name="commandNumber">コマンドナンバー</param>
    /// <returns>麻痺している場合はtrue、それ以外はfalse</returns>
    private bool IsParalysis(byte commandNumber)
    {
        // True if any condition effect is a paralysis effect on this command number.
        bool result = false;
        if (mConditionDic.Count > 0)
        {
            var allConditionEffects = mConditionDic.Values.ToList();
            for (int i = 0; i < allConditionEffects.Count; i++)
            {
                if (allConditionEffects[i].IsParalysis(commandNumber))
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    private bool IsMyTeamDead()
    {
        // Team HP at or below zero makes every command icon draw as disabled.
        return BattleManager.Instance.myTeam.Hp <= 0;
    }

    #region CharaIcon
    private void SetCharaIcon()
    {
        // An unknown unit gives empty icon and atlas names.
        MasterUnit.MasterUnitData unitData = MasterUnit.Get(m_Player.UnitId.ToString());

        string iconName = string.Empty;
        string atlasName = string.Empty;
        if (unitData != null)
        {
            iconName = unitData.iconName;
            atlasName = unitData.atlasName;
        }
        this.m_Icon.InitUnitIcon_Type_None(iconName, atlasName, GetAtlas, null);
    }

    AlphaSplitAtlas GetAtlas(string atlasName)
    {
        // No atlas is returned before the icon resource exists.
        if (mIconRes == null) return null;

        return mIconRes.LoadAtlas(atlasName, eAssetType.CharaIcon);
    }
    #endregion CharaIcon


    /// <summary>
    /// オート状態を設定します
    /// </summary>
    private void SetAuto(bool isAuto)
    {
        // The flag is stored so UpdateData can detect a change; auto grays the listed graphics and
        // shows the mask.
        m_IsAuto = isAuto;
        for (int i = 0; i < m_AutoMaskList.Count; i++)
        {
            m_AutoMaskList[i].color = isAuto ? Color.gray : Color.white;
        }
        m_AutoMask.SetActive(isAuto);
    }

    #region Event
    /// <summary>
    /// 長押しリスナー
    /// </summary>
    private Action<BattleMemberListItem, int, bool> m_OnLongTapListener;
    /// <summary>
    /// 長押しリスナーを設定します
    /// </summary>
    public void SetOnLongTapListener(Action<BattleMemberListItem, int, bool> onLongTapListener)
    {
        m_OnLongTapListener = onLongTapListener;
    }

    public void OnLongTapDownCommand(int index)
    {
        var teamState = BattleManager.Instance.myTeam.TeamState;
        // Long-press down works only while the local team is in PLAY_QUEST; release is not
        // gated, so a press already begun can always end.
        if (teamState != TeamState.PLAY_QUEST) return;

        // An index past the filled slots or an unusable command is ignored. The listener gets true
        // for a press and false for a release.
        if (index >= m_CommandList.Count || !m_CommandList[index].data.IsUse) return;

        if (m_OnLongTapListener != null)
        {
            m_OnLongTapListener(this, index, true);
        }
    }

    public void OnLongTapUpCommand(int index)
    {
        if (index >= m_CommandList.Count || !m_CommandList[index].data.IsUse) return;

        if (m_OnLongTapListener != null)
        {
            m_OnLongTapListener(this, index, false);
        }
    }
    #endregion

    public void SetHowToShoutVisible(bool visible)
    {

    }


    
    
}
