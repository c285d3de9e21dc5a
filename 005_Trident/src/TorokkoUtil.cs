/*
 * Parses and builds chat message tags, maps game identifiers to sprite and texture names, derives
 * level progress from a threshold table, filters display text, converts vectors between Unity and
 * the network client type, captures the screen and plays animators after a delay. All members are
 * static and keep no mutable state. Besides constants they share only precompiled read-only
 * regular expressions, so calls can be made in any order. Chat parsing matches a whole message
 * against an anchored pattern, extracts one named group, then lets a data class or master table
 * reject it. Animator playback runs as a coroutine on MenuManager.Instance, which must exist when
 * PlayAnimator is called.
 */
using System.Collections;


using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 便利メソッド置き場
/// </summary>
public static class TorokkoUtil
{
    /// <summary> スタンプのテキスト型定義 </summary>
    private const string STAMP_TEXT_FORMAT = "[STAMP_{0}]";

    /// <summary> スタンプスプライト名文字列型定義 </summary>
    private const string STAMP_SPRITE_NAME_SAMPLE = "stampSample";

    /// <summary> スタンプスプライト名文字列型定義 </summary>
    private const string STAMP_BATTLE_SPRITE_NAME_FORMAT = "battle_stamp_{0:000}";

    /// <summary> スタンプスプライト名文字列型定義 </summary>
    private const string STAMP_CHAT_SPRITE_NAME_FORMAT = "chat_stamp_{0:000}";

    /// <summary> グループ名：タグ部分に対応 </summary>
    private const string STAMP_NO_KEY = "stampNo";

    /// <summary> グループ名：バトルログに対応 </summary>
    private const string BATTLE_JSON = "battleJson";

    /// <summary> グループ名：最強出撃進言に対応 </summary>
    private const string REQUEST_COOPERATION_JSON = "RequestCooperationJson";

    /// <summary> 4バイト文字置き換え文字列 </summary>
    private const string FOURBYTE_CHANGE_TEXT = "?";

    /// <summary> 文字サロゲートペア以外置き換え正規表現制御用文字列型定義 </summary>
    private const string REGEX_SUFFIX = "\\uFE0F|\\u200D|\\u20E3";

    /// <summary> 置き換え除外記号のUnicode指定正規表現文字列型定義 </summary>
    private const string REGEX_EXCEPTION_PERMISSION = "\\u2200|\\u2282|\\u2283|\\u25B2|\\u25B3|\\u25BC|\\u25BD|\\u2605|\\u2606|\\u2266|\\u2267|\\u25CB|\\u25CF|\\u25A0|\\u25A1|\\u266A|\\u25C6|\\u25C7|\\u25CE";

    /// <summary> アニメーション再生の既定ディレイ </summary>
    public const float DEFAULT_DELAY = 0.2f;

    /// <summary> スタンプタグ判定用正規表現 </summary>
    private static readonly System.Text.RegularExpressions.Regex STAMP_REGEX = new System.Text.RegularExpressions.Regex(string.Format("^\\[STAMP_(?<{0}>\\d+)\\]$", STAMP_NO_KEY));

    /// <summary> スタンプスプライト名判定用正規表現 </summary>
    private static readonly System.Text.RegularExpressions.Regex STAMP_SPRITE_NAME_REGEX = new System.Text.RegularExpressions.Regex(string.Format("^(battle|chat)_stamp_(?<{0}>\\d+)$", STAMP_NO_KEY));

    /// <summary> バトルログ判定用正規表現 </summary>
    private static readonly System.Text.RegularExpressions.Regex BATTLELOG_REGEX = new System.Text.RegularExpressions.Regex(string.Format("^\\[battleLog\\](?<{0}>.*?)\\[/battleLog\\]$", BATTLE_JSON));

    /// <summary> 最強出撃進言判定用正規表現 </summary>
    private static readonly System.Text.RegularExpressions.Regex REQUEST_COOPERATION_REGEX = new System.Text.RegularExpressions.Regex(string.Format("^\\[requestCooperation\\](?<{0}>.*?)\\[/requestCooperation\\]$", REQUEST_COOPERATION_JSON));

    /// <summary>
    /// テキストに含まれるスタンプ番号を取得する(入っていない場合は-1)
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <returns>スタンプ番号</returns>
    public static int GetStampNo(string text, string prefix = "")
    {
        // The result starts at -1 and stays there unless the whole text is a stamp tag. -1 is also
        // returned for a chat stamp that the master table doesn't know. For example "[STAMP_12]"
        // gives 12, while "hello [STAMP_12]" or "[STAMP_x]" gives -1, because STAMP_REGEX is
        // anchored at both ends and accepts only digits. A null text reaches Regex.Match, which
        // throws ArgumentNullException.
        int stampNo = -1;

        // メッセージがスタンプタグを含んでいるか判定する
        System.Text.RegularExpressions.Match match = STAMP_REGEX.Match(text);
        // Any text that isn't exactly one tag returns here. The .NET $ anchor also matches before
        // a single trailing newline, so "[STAMP_3]\n" still counts as a tag.
        if (!match.Success)
        {
            return stampNo;
        }

        // メッセージに含まれるスタンプ番号を取得する
        string no = match.Groups[STAMP_NO_KEY].Value;
        // The regex guarantees only digits, but a number too large for int makes TryParse fail.
        // TryParse then writes 0 into stampNo, so such input yields 0 rather than -1.
        int.TryParse(no, out stampNo);

        // チャットスタンプの場合は利用出来るスタンプか判定する
        if (stampNo != -1 && !string.IsNullOrEmpty(prefix) && prefix == "chat" && string.IsNullOrEmpty(MasterChatStamp.GetStampSpriteName(stampNo)))
        {
            // Only the prefix "chat" triggers this check. When MasterChatStamp gives a null or
            // empty sprite name for the number, the stamp is treated as unusable and -1 is
            // returned. Any other prefix, including the default empty one, skips the master
            // lookup, so battle stamps are not validated here.
            stampNo = -1;
        }

        // A result of -1 means "not a usable stamp". Every other value came from the digits in the
        // tag.
        return stampNo;
    }

    /// <summary>
    /// スタンプの文字列を返す
    /// </summary>
    /// <param name="stampNo">スタンプ番号</param>
    public static string GetStampString(int stampNo)
    {
        // Produces the exact form that GetStampNo accepts: 12 becomes "[STAMP_12]", which parses
        // back to 12. A negative number gives "[STAMP_-1]", which the digit-only pattern won't
        // match, so the round trip holds only for numbers from zero up.
        return string.Format(STAMP_TEXT_FORMAT, stampNo);
    }

    /// <summary>
    /// スプライト名を返す
    /// </summary>
    public static string GetStampSpriteNameSample(int stampNo)
    {
        // Plain concatenation with no padding: 5 gives "stampSample5" and 123 gives
        // "stampSample123". These names don't follow the battle_/chat_ pattern, so
        // GetStampNoBySpriteName returns -1 for them.
        return STAMP_SPRITE_NAME_SAMPLE + stampNo;
    }

    /// <summary>
    /// バトルスタンプのスプライト名を返す
    /// </summary>
    /// <param name="stampNo">スタンプ番号</param>
    public static string GetBattleStampSpriteName(int stampNo)
    {
        // The "000" custom format pads to at least three digits without truncating: 7 gives
        // "battle_stamp_007", 42 gives "battle_stamp_042" and 1234 gives "battle_stamp_1234". The
        // result parses back through GetStampNoBySpriteName, since int.Parse accepts leading
        // zeros.
        return string.Format(STAMP_BATTLE_SPRITE_NAME_FORMAT, stampNo);
    }

    /// <summary>
    /// チャットスタンプのスプライト名を返す
    /// </summary>
    /// <param name="stampNo">スタンプ番号</param>
    public static string GetChatStampSpriteName(int stampNo)
    {
        // Same padding rule as the battle variant, with the "chat_" prefix, so 7 gives
        // "chat_stamp_007". The name is built from the number alone. Unlike GetStampNo, nothing
        // here consults MasterChatStamp or checks that the sprite exists.
        return string.Format(STAMP_CHAT_SPRITE_NAME_FORMAT, stampNo);
    }

    /// <summary>
    /// スタンプのスプライト名からスタンプ番号を取得する(入っていない場合は-1)
    /// </summary>
    /// <param name="spriteName">スプライト名</param>
    /// <returns>スタンプ番号</returns>
    public static int GetStampNoBySpriteName(string spriteName)
    {
        // The pattern accepts only the "battle_" or "chat_" prefix followed by digits and nothing
        // else. "chat_stamp_007" matches, while "chat_stamp_007.png" and "stampSample5" do not. A
        // null name throws from Regex.Match.
        System.Text.RegularExpressions.Match match = STAMP_SPRITE_NAME_REGEX.Match(spriteName);
        if (!match.Success)
        {
            return -1;
        }

        string no = match.Groups[STAMP_NO_KEY].Value;
        // int.Parse drops leading zeros, so "chat_stamp_007" returns 7. Unlike GetStampNo, this
        // uses Parse, so a digit run too long for int throws OverflowException instead of
        // returning a sentinel.
        return int.Parse(no);
    }

    /// <summary>
    /// チャットデータをバトルログから作成
    /// </summary>
    public static ChatBattleLogData GetChatBattleLogData(string text)
    {
        // メッセージがバトルログを含んでいるか判定
        System.Text.RegularExpressions.Match match = BATTLELOG_REGEX.Match(text);
        // A message that isn't wholly wrapped in [battleLog] and [/battleLog] is not a battle log,
        // and the caller gets null. Without the Singleline option '.' doesn't match a newline, so
        // a payload that contains a line break also fails here.
        if (!match.Success)
        {
            return null;
        }
        // The named group holds everything between the tags. The quantifier is lazy, but both
        // anchors force the match to run to the final closing tag, so a payload that itself
        // contains "[/battleLog]" is taken whole.
        string battleJson = match.Groups[BATTLE_JSON].Value;
        // Decoding the payload is left to ChatBattleLogData.CreateResponse. A null result from it
        // is passed on to the caller unchanged.
        ChatBattleLogData _chatBattleLogData = ChatBattleLogData.CreateResponse(battleJson);

        if (_chatBattleLogData != null)
        {
            // マップＩＤ無効処理
            if (MasterMap.Get(_chatBattleLogData.MapId.ToString()) == null)
            {
                // A log that decoded but names a map id absent from MasterMap is discarded, so
                // callers never receive a log that points at an unknown map. MapId is looked up by
                // its string form, as MasterMap.Get takes a string.
                _chatBattleLogData = null;
            }
        }

        // Three outcomes reach here. The result is null when the tag didn't match, null when
        // decoding failed or the map is unknown, and the decoded object otherwise.
        return _chatBattleLogData;
    }

    /// <summary>
    /// バトルログ文言取得
    /// </summary>
    public static string GetBattleLogString(ChatData _chatData)
    {
        // The localized template from TextGetter receives the sender's Name as {0}. A template
        // without {0} simply ignores it, and a null _chatData throws when Name is read.
        return string.Format(TextGetter.Get("Chat_Share_BattleLog"), _chatData.Name);
    }

    /// <summary>
    /// 最強出撃進言チャットデータを作成
    /// </summary>
    public static ChatRequestCooperationData GetChatRequestCooperationData(string text)
    {
        // メッセージが最強出撃進言を含んでいるか判定
        System.Text.RegularExpressions.Match match = REQUEST_COOPERATION_REGEX.Match(text);
        // Same anchored whole-message rule as the battle log, with [requestCooperation] wrappers;
        // anything else returns null.
        if (!match.Success)
        {
            return null;
        }
        // The captured text goes as-is to ChatRequestCooperationData.CreateResponse. Unlike
        // GetChatBattleLogData, there is no master table check, so whatever CreateResponse
        // returns, including null, goes straight to the caller.
        string battleJson = match.Groups[REQUEST_COOPERATION_JSON].Value;

        return ChatRequestCooperationData.CreateResponse(battleJson);
    }

    /// <summary>
    /// 最強出撃進言文言取得
    /// </summary>
    public static string GetRequestCooperationString(ChatData _chatData)
    {
        // Mirrors GetBattleLogString with a different text key, so both share the same null and
        // placeholder behaviour.
        return string.Format(TextGetter.Get("Chat_Request_Cooperation"), _chatData.Name);
    }

    /// <summary>
    /// アトラス名から画像IDを取得する
    /// </summary>
    /// <param name="atlasName">アトラス名</param>
    /// <returns>変換したアトラス名の画像ID</returns>
    public static uint GetResourceIDFormAtlasName(string atlasName)
    {
        // The image id is the last underscore-separated segment: "unit_0123" gives 123 and
        // "a_b_45" gives 45. A name without an underscore, a trailing underscore ("unit_") or a
        // non-numeric tail ("unit_abc") all give 0, so 0 also stands for "no id". A null atlasName
        // throws on Split.
        uint resourceId;
        // ユニット名の後ろについてる番号が画像ID
        string[] tmpArrayStr = atlasName.Split('_');
        // Split on a name without '_' returns a one-element array, which is the case handled here.
        if (tmpArrayStr.Length <= 1)
        {
            resourceId = 0;
        }
        else
        {
            resourceId = 0;
            // A negative tail such as "unit_-5" or a value above uint.MaxValue also fails to parse
            // and gives 0. On failure TryParse already writes 0, and the assignment below sets it
            // explicitly.
            if (!uint.TryParse(tmpArrayStr[tmpArrayStr.Length - 1], out resourceId))
            {
                resourceId = 0;
            }
        }
        return resourceId;
    }

    /// <summary>
    /// リミットブレイクした割合を計算する
    /// </summary>
    /// <param name="unit"></param>
    /// <returns>リミットブレイクした割合</returns>
    public static float CalclateLimitBreakRate(UserUnitData unit)
    {
        // Returns where maxLevel sits between the cap before limit break and the cap after it. If
        // the caps were 50 and 70, maxLevel 60 would give (60-50)/(70-50) = 0.5. The float casts
        // keep the division from truncating to 0. Values outside the two caps are not clamped: in
        // that example maxLevel 40 gives -0.5. Equal caps would divide by zero, giving infinity or
        // NaN.
        var limitBreakRate = (unit.maxLevel - (float)TorokkoConst.UNIT_MAX_LEVEL_BEFORE_LIMIT_BREAK_LEVEL) / (TorokkoConst.UNIT_MAX_LEVEL_AFTER_LIMIT_BREAK_LEVEL - (float)TorokkoConst.UNIT_MAX_LEVEL_BEFORE_LIMIT_BREAK_LEVEL);
        // Multiplying by 100 turns the fraction into a percentage, so 0.5 becomes 50.
        return limitBreakRate * 100;
    }

    /// <summary>
    /// 現在のレベルを計算する
    /// </summary>
    public static ushort CalculateLevelByCount(ushort count)
    {
        // A count of zero returns level 1 without consulting the table.
        if (count == default(ushort)) { return 1; }
        int lv = 0;
        // The loop stops at the first index whose next threshold exceeds count, and never goes
        // past UNIT_LEVEL.Length - 1. If the table were {0, 1, 5, 10}, count 3 would stop at lv 1
        // because 3 < 5, count 5 would pass lv 1 and stop at lv 2, and count 50 would end at lv 3.
        // The table must be ascending for the level to be meaningful.
        for (; lv < TorokkoConst.UNIT_LEVEL.Length - 1; ++lv)
        {
            if (count < TorokkoConst.UNIT_LEVEL[lv + 1]) { break; }
        }
        // For nonzero counts and an ascending table, this gives the same level as GetLevelParam.
        // The cast to ushort can't lose digits, because lv is at most Length - 1.
        return (ushort)lv;
    }


    /// <summary>
    /// 次のレベルまで足りないカウント数を計算する
    /// 上限到達時はマイナス
    /// </summary>
    public static int CalculateLevelUpCount(int level)
    {
        // A level at or beyond the last table index has no next step and returns -1. The argument
        // is used directly as an index, so a negative level throws IndexOutOfRangeException.
        if (level >= TorokkoConst.UNIT_LEVEL.Length - 1) { return -1; }
        // The result is the width of the step and doesn't depend on how far into the level a unit
        // is. With the table {0, 10, 30}, level 1 gives 30 - 10 = 20. GetLevelParam reports the
        // same width in _max.
        return TorokkoConst.UNIT_LEVEL[level + 1] - TorokkoConst.UNIT_LEVEL[level];
    }

    /// <summary>
    /// コマンドテーブルIDからスプライト名を返す
    /// </summary>
    /// <param name="commandId">対象のコマンドID</param>
    /// <returns>スプライト名</returns>
    public static string GetCommandSpriteName(ASBattleMasterData.CommandID commandId, bool isOn)
    {
        // Maps a battle command to its button sprite: isOn selects the "_on"/"a" variant and false
        // selects "_off"/"b". Several commands share one sprite. BRAKE, FRYING_BRAKE and
        // FREEZING_SLIDE all use the 999 pair, and DASH, FRYING_DASH, CURRY_BURST, WHIPPING_BRAKE
        // and KINPATSU_DASH all use the 998 pair. A command without a case gets an empty string.
        string spriteName = string.Empty;

        // GetCommandShortSpriteName repeats this switch case for case with other name prefixes, so
        // adding or changing a command here needs the same change there.
        switch (commandId)
        {
            // Only the three basic commands use SkillButton_icon sprites. Every other case uses
            // the uniqueSkill_a/_b naming.
            case ASBattleMasterData.CommandID.NORMAL_ATTACK: spriteName = isOn ? "SkillButton_icon001_on" : "SkillButton_icon001_off"; break;
            case ASBattleMasterData.CommandID.SHIELD: spriteName = isOn ? "SkillButton_icon002_on" : "SkillButton_icon002_off"; break;
            case ASBattleMasterData.CommandID.SHIELD_BREAK: spriteName = isOn ? "SkillButton_icon003_on" : "SkillButton_icon003_off"; break;
            case ASBattleMasterData.CommandID.BRAKE:
            case ASBattleMasterData.CommandID.FRYING_BRAKE: spriteName = isOn ? "uniqueSkill_a_999" : "uniqueSkill_b_999"; break;
            case ASBattleMasterData.CommandID.DASH:
            case ASBattleMasterData.CommandID.FRYING_DASH:
            case ASBattleMasterData.CommandID.CURRY_BURST: spriteName = isOn ? "uniqueSkill_a_998" : "uniqueSkill_b_998"; break;
            case ASBattleMasterData.CommandID.JUMP:
            // JUMP and FRYING_JUMP share the 027 pair. A barrier hover command further down uses
            // the same pair, so those buttons look identical.
            case ASBattleMasterData.CommandID.FRYING_JUMP: spriteName = isOn ? "uniqueSkill_a_027" : "uniqueSkill_b_027"; break;
            case ASBattleMasterData.CommandID.FREEZING_SMASH: spriteName = isOn ? "uniqueSkill_a_001" : "uniqueSkill_b_001"; break;
            case ASBattleMasterData.CommandID.FREEZING_SLIDE: spriteName = isOn ? "uniqueSkill_a_999" : "uniqueSkill_b_999"; break;
            case ASBattleMasterData.CommandID.FREEZING_PULL:
            case ASBattleMasterData.CommandID.WHIPPING_PULL: spriteName = isOn ? "uniqueSkill_a_018" : "uniqueSkill_b_018"; break;
            case ASBattleMasterData.CommandID.WHIPPING_SWING: spriteName = isOn ? "uniqueSkill_a_019" : "uniqueSkill_b_019"; break;
            case ASBattleMasterData.CommandID.WHIPPING_BRAKE: spriteName = isOn ? "uniqueSkill_a_998" : "uniqueSkill_b_998"; break;
            case ASBattleMasterData.CommandID.WHIPPING_DASH: spriteName = isOn ? "uniqueSkill_a_006" : "uniqueSkill_b_006"; break;
            case ASBattleMasterData.CommandID.WHIPPING_DASH_DIRECTION:
            case ASBattleMasterData.CommandID.WHIPPING_ROCK_THROW: spriteName = isOn ? "uniqueSkill_a_007" : "uniqueSkill_b_007"; break;
            case ASBattleMasterData.CommandID.WHIPPING_ROCK_FATTING: spriteName = isOn ? "uniqueSkill_a_008" : "uniqueSkill_b_008"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_SCRAW: spriteName = isOn ? "uniqueSkill_a_014" : "uniqueSkill_b_014"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_JUMP:
            case ASBattleMasterData.CommandID.KAKIGORI_JUMP_AND_BRAKE: spriteName = isOn ? "uniqueSkill_a_015" : "uniqueSkill_b_015"; break;
            case ASBattleMasterData.CommandID.KINPATSU_DASH: spriteName = isOn ? "uniqueSkill_a_998" : "uniqueSkill_b_998"; break;
            case ASBattleMasterData.CommandID.KINPATSU_SMASH: spriteName = isOn ? "uniqueSkill_a_011" : "uniqueSkill_b_011"; break;
            case ASBattleMasterData.CommandID.KINPATSU_WALL: spriteName = isOn ? "uniqueSkill_a_012" : "uniqueSkill_b_012"; break;
            case ASBattleMasterData.CommandID.KINPATSU_JUMP_AND_BARKE: spriteName = isOn ? "uniqueSkill_a_013" : "uniqueSkill_b_013"; break;
            case ASBattleMasterData.CommandID.KINPATSU_RINSE_SHIELD: spriteName = isOn ? "uniqueSkill_a_016" : "uniqueSkill_b_016"; break;
            case ASBattleMasterData.CommandID.KINPATSU_RINSE_ENEMY_SMASH: spriteName = isOn ? "uniqueSkill_a_017" : "uniqueSkill_b_017"; break;
            case ASBattleMasterData.CommandID.URUSERON_BRAKE_JUMP: spriteName = isOn ? "uniqueSkill_a_009" : "uniqueSkill_b_009"; break;
            case ASBattleMasterData.CommandID.URUSERON_JUMP_BACK: spriteName = isOn ? "uniqueSkill_a_010" : "uniqueSkill_b_010"; break;
            case ASBattleMasterData.CommandID.GOROGORON_SPURT:
            case ASBattleMasterData.CommandID.YUMMY_SKILL_RING: spriteName = isOn ? "uniqueSkill_a_004" : "uniqueSkill_b_004"; break;
            case ASBattleMasterData.CommandID.GOROGORON_JUMP: spriteName = isOn ? "uniqueSkill_a_005" : "uniqueSkill_b_005"; break;
            case ASBattleMasterData.CommandID.GOROGORON_FREEZING: spriteName = isOn ? "uniqueSkill_a_002" : "uniqueSkill_b_002"; break;
            case ASBattleMasterData.CommandID.GOROGORON_STAMP: spriteName = isOn ? "uniqueSkill_a_003" : "uniqueSkill_b_003"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT1: spriteName = isOn ? "uniqueSkill_a_020" : "uniqueSkill_b_020"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT2: spriteName = isOn ? "uniqueSkill_a_021" : "uniqueSkill_b_021"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT3: spriteName = isOn ? "uniqueSkill_a_022" : "uniqueSkill_b_022"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT_JUMP: spriteName = isOn ? "uniqueSkill_a_023" : "uniqueSkill_b_023"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDERBALL: spriteName = isOn ? "uniqueSkill_a_024" : "uniqueSkill_b_024"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_KINKAN_JUMP: spriteName = isOn ? "uniqueSkill_a_025" : "uniqueSkill_b_025"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_JUMP: spriteName = isOn ? "uniqueSkill_a_026" : "uniqueSkill_b_026"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_HOVER: spriteName = isOn ? "uniqueSkill_a_027" : "uniqueSkill_b_027"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_ASSAULT: spriteName = isOn ? "uniqueSkill_a_028" : "uniqueSkill_b_028"; break;
            case ASBattleMasterData.CommandID.BRIS_CHARGE_THUNDER_EXPLOsION:
            case ASBattleMasterData.CommandID.YUMMY_SKILL_BORTON: spriteName = isOn ? "uniqueSkill_a_029" : "uniqueSkill_b_029"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_BORT_JUMP: spriteName = isOn ? "uniqueSkill_a_030" : "uniqueSkill_b_030"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_BORT_ACCEL: spriteName = isOn ? "uniqueSkill_a_031" : "uniqueSkill_b_031"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_HOP: spriteName = isOn ? "uniqueSkill_a_048" : "uniqueSkill_b_048"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_PUSHPULL: spriteName = isOn ? "uniqueSkill_a_049" : "uniqueSkill_b_049"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROTATE_PUSHPULL: spriteName = isOn ? "uniqueSkill_a_043" : "uniqueSkill_b_043"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROTATE_ATK: spriteName = isOn ? "uniqueSkill_a_042" : "uniqueSkill_b_042"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_ASSAULT: spriteName = isOn ? "uniqueSkill_a_034" : "uniqueSkill_b_034"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_JUMP: spriteName = isOn ? "uniqueSkill_a_035" : "uniqueSkill_b_035"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_ASSAULT_SHOT: spriteName = isOn ? "uniqueSkill_a_036" : "uniqueSkill_b_036"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_GATHERING_SHOT: spriteName = isOn ? "uniqueSkill_a_037" : "uniqueSkill_b_037"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_SHOT_ASSAULT: spriteName = isOn ? "uniqueSkill_a_032" : "uniqueSkill_b_032"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_SHOT_JUMP: spriteName = isOn ? "uniqueSkill_a_033" : "uniqueSkill_b_033"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROLL1: spriteName = isOn ? "uniqueSkill_a_040" : "uniqueSkill_b_040"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROLL2: spriteName = isOn ? "uniqueSkill_a_041" : "uniqueSkill_b_041"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_REVOLVER: spriteName = isOn ? "uniqueSkill_a_044" : "uniqueSkill_b_044"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_JUMP: spriteName = isOn ? "uniqueSkill_a_045" : "uniqueSkill_b_045"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_BORT_CHARGE: spriteName = isOn ? "uniqueSkill_a_038" : "uniqueSkill_b_038"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_BORT_BASHERS: spriteName = isOn ? "uniqueSkill_a_039" : "uniqueSkill_b_039"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_SPURT: spriteName = isOn ? "uniqueSkill_a_050" : "uniqueSkill_b_050"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_SWEEP: spriteName = isOn ? "uniqueSkill_a_051" : "uniqueSkill_b_051"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_BRAKE: spriteName = isOn ? "uniqueSkill_a_046" : "uniqueSkill_b_046"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_JUMP: spriteName = isOn ? "uniqueSkill_a_047" : "uniqueSkill_b_047"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_FREEZING: spriteName = isOn ? "uniqueSkill_a_052" : "uniqueSkill_b_052"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_STAMP: spriteName = isOn ? "uniqueSkill_a_053" : "uniqueSkill_b_053"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_THROWING_SHOT: spriteName = isOn ? "uniqueSkill_a_054" : "uniqueSkill_b_054"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_ASSAULT: spriteName = isOn ? "uniqueSkill_a_055" : "uniqueSkill_b_055"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_ASCEND: spriteName = isOn ? "uniqueSkill_a_056" : "uniqueSkill_b_056"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_BRAKE: spriteName = isOn ? "uniqueSkill_a_057" : "uniqueSkill_b_057"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_SHAKE: spriteName = isOn ? "uniqueSkill_a_058" : "uniqueSkill_b_058"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_JUMP: spriteName = isOn ? "uniqueSkill_a_059" : "uniqueSkill_b_059"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BLOW: spriteName = isOn ? "uniqueSkill_a_060" : "uniqueSkill_b_060"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BLOWLAND: spriteName = isOn ? "uniqueSkill_a_061" : "uniqueSkill_b_061"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BOMB: spriteName = isOn ? "uniqueSkill_a_062" : "uniqueSkill_b_062"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BOMB_EXPLOSION: spriteName = isOn ? "uniqueSkill_a_063" : "uniqueSkill_b_063"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIM_BOMB: spriteName = isOn ? "uniqueSkill_a_064" : "uniqueSkill_b_064"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIR_POPCORN: spriteName = isOn ? "uniqueSkill_a_065" : "uniqueSkill_b_065"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIR_POPCORN2: spriteName = isOn ? "uniqueSkill_a_066" : "uniqueSkill_b_066"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_CARAMEL: spriteName = isOn ? "uniqueSkill_a_067" : "uniqueSkill_b_067"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_CARAMEL_TWIN: spriteName = isOn ? "uniqueSkill_a_068" : "uniqueSkill_b_068"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_PAIR_ATK: spriteName = isOn ? "uniqueSkill_a_069" : "uniqueSkill_b_069"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_ROLLING_BOX: spriteName = isOn ? "uniqueSkill_a_070" : "uniqueSkill_b_070"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_ROLLING_ATK: spriteName = isOn ? "uniqueSkill_a_071" : "uniqueSkill_b_071"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_POPCORNBOX: spriteName = isOn ? "uniqueSkill_a_072" : "uniqueSkill_b_072"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_HYPER_EXPLOSION: spriteName = isOn ? "uniqueSkill_a_075" : "uniqueSkill_b_075"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_EXPLOSION_MAX: spriteName = isOn ? "uniqueSkill_a_076" : "uniqueSkill_b_076"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_SHOT: spriteName = isOn ? "uniqueSkill_a_077" : "uniqueSkill_b_077"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_YUMMY_SKILL_CORN_SHIELD: spriteName = isOn ? "uniqueSkill_a_078" : "uniqueSkill_b_078"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_SHIELD_RUN: spriteName = isOn ? "uniqueSkill_a_079" : "uniqueSkill_b_079"; break;
            case ASBattleMasterData.CommandID.RYUICHI_INOMA_BMID_DASH_SWORD: spriteName = isOn ? "uniqueSkill_a_080" : "uniqueSkill_b_080"; break;
            case ASBattleMasterData.CommandID.GORIN_SUZUKI_BMID_PAIR_THROWING: spriteName = isOn ? "uniqueSkill_a_081" : "uniqueSkill_b_081"; break;
            case ASBattleMasterData.CommandID.GORIN_SUZUKI_BMID_PAIR_THROWING_KING: spriteName = isOn ? "uniqueSkill_a_082" : "uniqueSkill_b_082"; break;
            case ASBattleMasterData.CommandID.KOTETSU_TAKEUCHI_BMID_SLASH: spriteName = isOn ? "uniqueSkill_a_083" : "uniqueSkill_b_083"; break;
            case ASBattleMasterData.CommandID.KOTETSU_TAKEUCHI_BMID_FOLD: spriteName = isOn ? "uniqueSkill_a_084" : "uniqueSkill_b_084"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_BIG_BANG_SLASH: spriteName = isOn ? "uniqueSkill_a_085" : "uniqueSkill_b_085"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_BIG_BANG_FINAL: spriteName = isOn ? "uniqueSkill_a_086" : "uniqueSkill_b_086"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_RELEASE: spriteName = isOn ? "uniqueSkill_a_087" : "uniqueSkill_b_087"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_VORTEX_CHARGE: spriteName = isOn ? "uniqueSkill_a_088" : "uniqueSkill_b_088"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_VORTEX_BLOW: spriteName = isOn ? "uniqueSkill_a_089" : "uniqueSkill_b_089"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_CURSUOSLY: spriteName = isOn ? "uniqueSkill_a_090" : "uniqueSkill_b_090"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_VANASDHING: spriteName = isOn ? "uniqueSkill_a_091" : "uniqueSkill_b_091"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_NOVA: spriteName = isOn ? "uniqueSkill_a_092" : "uniqueSkill_b_092"; break;
            case ASBattleMasterData.CommandID.KINTARO_HINOMARU_BMID_BRACK: spriteName = isOn ? "uniqueSkill_a_093" : "uniqueSkill_b_093"; break;
            case ASBattleMasterData.CommandID.KINTARO_HINOMARU_BMID_BIG_SHOOTER: spriteName = isOn ? "uniqueSkill_a_094" : "uniqueSkill_b_094"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_BELAGAN: spriteName = isOn ? "uniqueSkill_a_095" : "uniqueSkill_b_095"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_BELAGAN_FINISH: spriteName = isOn ? "uniqueSkill_a_096" : "uniqueSkill_b_096"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_COUNTER_POSSIBLE: spriteName = isOn ? "uniqueSkill_a_097" : "uniqueSkill_b_097"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_COUNTER_CLAW: spriteName = isOn ? "uniqueSkill_a_098" : "uniqueSkill_b_098"; break;
            case ASBattleMasterData.CommandID.KAZUHIKO_HARUNA_BMID_CONFIT_MOVESTOP: spriteName = isOn ? "uniqueSkill_a_099" : "uniqueSkill_b_099"; break;
            case ASBattleMasterData.CommandID.KAZUHIKO_HARUNA_BMID_CONFIT_DASH: spriteName = isOn ? "uniqueSkill_a_100" : "uniqueSkill_b_100"; break;
            case ASBattleMasterData.CommandID.YUKU_KASANAGI_BMID_DASH: spriteName = isOn ? "uniqueSkill_a_101" : "uniqueSkill_b_101"; break;
            case ASBattleMasterData.CommandID.YUKU_KASANAGI_BMID_FOUR_WING: spriteName = isOn ? "uniqueSkill_a_102" : "uniqueSkill_b_102"; break;
            case ASBattleMasterData.CommandID.AIDA_MIKUNIYA_BMID_YUKE_ASSAULT: spriteName = isOn ? "uniqueSkill_a_103" : "uniqueSkill_b_103"; break;
            case ASBattleMasterData.CommandID.AIDA_MIKUNIYA_BMID_YUKE_SCULPTURE: spriteName = isOn ? "uniqueSkill_a_104" : "uniqueSkill_b_104"; break;
            case ASBattleMasterData.CommandID.BEE_SUZUMEBACHI_BMID_BOUNCE: spriteName = isOn ? "uniqueSkill_a_105" : "uniqueSkill_b_105"; break;
            case ASBattleMasterData.CommandID.BEE_SUZUMEBACHI_BMID_BOUND: spriteName = isOn ? "uniqueSkill_a_106" : "uniqueSkill_b_106"; break;
            case ASBattleMasterData.CommandID.GORO_SUKEZAEMON_BMID_CURGET_CLAW: spriteName = isOn ? "uniqueSkill_a_107" : "uniqueSkill_b_107"; break;
            case ASBattleMasterData.CommandID.GORO_SUKEZAEMON_BMID_MILITARY_CLEAVER: spriteName = isOn ? "uniqueSkill_a_108" : "uniqueSkill_b_108"; break;
            case ASBattleMasterData.CommandID.SAYA_HIGASHIMARU_BMID_FIRE: spriteName = isOn ? "uniqueSkill_a_109" : "uniqueSkill_b_109"; break;
            case ASBattleMasterData.CommandID.SAYA_HIGASHIMARU_BMID_MORVASIDE: spriteName = isOn ? "uniqueSkill_a_110" : "uniqueSkill_b_110"; break;
            case ASBattleMasterData.CommandID.KURERU_HIGASHIMARU_BMID_BARIVOLT: spriteName = isOn ? "uniqueSkill_a_111" : "uniqueSkill_b_111"; break;
            case ASBattleMasterData.CommandID.KURERU_HIGASHIMARU_BMID_ARROW: spriteName = isOn ? "uniqueSkill_a_112" : "uniqueSkill_b_112"; break;
            // An unmatched command returns string.Empty rather than null, so callers can test the
            // result with string.IsNullOrEmpty.
            default: spriteName = string.Empty; break;
        }

        return spriteName;
    }


    /// <summary>
    /// コマンドテーブルIDからスプライト名を返す(オン/オフ用)
    /// </summary>
    /// <param name="commandId"></param>
    /// <param name="isOn"></param>
    /// <returns></returns>
    public static string GetCommandShortSpriteName(ASBattleMasterData.CommandID commandId, bool isOn)
    {
        // Same command-to-number mapping as GetCommandSpriteName, but the names use the
        // uniqueSkill_icon prefix. isOn selects the a/on variant, and unlisted commands also yield
        // an empty string.
        string spriteName = string.Empty;

        switch (commandId)
        {
            // The three basic commands carry their enum name in the sprite name: SHIELD gives
            // "skill_SHIELD_on" or "skill_SHIELD_off".
            case ASBattleMasterData.CommandID.NORMAL_ATTACK: spriteName = isOn ? "skill_NORMAL_ATTACK_on" : "skill_NORMAL_ATTACK_off"; break;
            case ASBattleMasterData.CommandID.SHIELD: spriteName = isOn ? "skill_SHIELD_on" : "skill_SHIELD_off"; break;
            case ASBattleMasterData.CommandID.SHIELD_BREAK: spriteName = isOn ? "skill_SHIELD_BREAK_on" : "skill_SHIELD_BREAK_off"; break;
            case ASBattleMasterData.CommandID.BRAKE:
            case ASBattleMasterData.CommandID.FRYING_BRAKE: spriteName = isOn ? "uniqueSkill_icon_a_999" : "uniqueSkill_icon_b_999"; break;
            case ASBattleMasterData.CommandID.DASH:
            case ASBattleMasterData.CommandID.FRYING_DASH:
            case ASBattleMasterData.CommandID.CURRY_BURST: spriteName = isOn ? "uniqueSkill_icon_a_998" : "uniqueSkill_icon_b_998"; break;
            case ASBattleMasterData.CommandID.JUMP:
            case ASBattleMasterData.CommandID.FRYING_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_027" : "uniqueSkill_icon_b_027"; break;
            case ASBattleMasterData.CommandID.FREEZING_SMASH: spriteName = isOn ? "uniqueSkill_icon_a_001" : "uniqueSkill_icon_b_001"; break;
            case ASBattleMasterData.CommandID.FREEZING_SLIDE: spriteName = isOn ? "uniqueSkill_icon_a_999" : "uniqueSkill_icon_b_999"; break;
            case ASBattleMasterData.CommandID.FREEZING_PULL:
            case ASBattleMasterData.CommandID.WHIPPING_PULL: spriteName = isOn ? "uniqueSkill_icon_a_018" : "uniqueSkill_icon_b_018"; break;
            case ASBattleMasterData.CommandID.WHIPPING_SWING: spriteName = isOn ? "uniqueSkill_icon_a_019" : "uniqueSkill_icon_b_019"; break;
            case ASBattleMasterData.CommandID.WHIPPING_BRAKE: spriteName = isOn ? "uniqueSkill_icon_a_998" : "uniqueSkill_icon_b_998"; break;
            case ASBattleMasterData.CommandID.WHIPPING_DASH: spriteName = isOn ? "uniqueSkill_icon_a_006" : "uniqueSkill_icon_b_006"; break;
            case ASBattleMasterData.CommandID.WHIPPING_DASH_DIRECTION:
            case ASBattleMasterData.CommandID.WHIPPING_ROCK_THROW: spriteName = isOn ? "uniqueSkill_icon_a_007" : "uniqueSkill_icon_b_007"; break;
            case ASBattleMasterData.CommandID.WHIPPING_ROCK_FATTING: spriteName = isOn ? "uniqueSkill_icon_a_008" : "uniqueSkill_icon_b_008"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_SCRAW: spriteName = isOn ? "uniqueSkill_icon_a_014" : "uniqueSkill_icon_b_014"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_JUMP:
            case ASBattleMasterData.CommandID.KAKIGORI_JUMP_AND_BRAKE: spriteName = isOn ? "uniqueSkill_icon_a_015" : "uniqueSkill_icon_b_015"; break;
            case ASBattleMasterData.CommandID.KINPATSU_DASH: spriteName = isOn ? "uniqueSkill_icon_a_998" : "uniqueSkill_icon_b_998"; break;
            case ASBattleMasterData.CommandID.KINPATSU_SMASH: spriteName = isOn ? "uniqueSkill_icon_a_011" : "uniqueSkill_icon_b_011"; break;
            case ASBattleMasterData.CommandID.KINPATSU_WALL: spriteName = isOn ? "uniqueSkill_icon_a_012" : "uniqueSkill_icon_b_012"; break;
            case ASBattleMasterData.CommandID.KINPATSU_JUMP_AND_BARKE: spriteName = isOn ? "uniqueSkill_icon_a_013" : "uniqueSkill_icon_b_013"; break;
            case ASBattleMasterData.CommandID.KINPATSU_RINSE_SHIELD: spriteName = isOn ? "uniqueSkill_icon_a_016" : "uniqueSkill_icon_b_016"; break;
            case ASBattleMasterData.CommandID.KINPATSU_RINSE_ENEMY_SMASH: spriteName = isOn ? "uniqueSkill_icon_a_017" : "uniqueSkill_icon_b_017"; break;
            case ASBattleMasterData.CommandID.URUSERON_BRAKE_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_009" : "uniqueSkill_icon_b_009"; break;
            case ASBattleMasterData.CommandID.URUSERON_JUMP_BACK: spriteName = isOn ? "uniqueSkill_icon_a_010" : "uniqueSkill_icon_b_010"; break;
            case ASBattleMasterData.CommandID.GOROGORON_SPURT:
            case ASBattleMasterData.CommandID.YUMMY_SKILL_RING: spriteName = isOn ? "uniqueSkill_icon_a_004" : "uniqueSkill_icon_b_004"; break;
            case ASBattleMasterData.CommandID.GOROGORON_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_005" : "uniqueSkill_icon_b_005"; break;
            case ASBattleMasterData.CommandID.GOROGORON_FREEZING: spriteName = isOn ? "uniqueSkill_icon_a_002" : "uniqueSkill_icon_b_002"; break;
            case ASBattleMasterData.CommandID.GOROGORON_STAMP: spriteName = isOn ? "uniqueSkill_icon_a_003" : "uniqueSkill_icon_b_003"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT1: spriteName = isOn ? "uniqueSkill_icon_a_020" : "uniqueSkill_icon_b_020"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT2: spriteName = isOn ? "uniqueSkill_icon_a_021" : "uniqueSkill_icon_b_021"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT3: spriteName = isOn ? "uniqueSkill_icon_a_022" : "uniqueSkill_icon_b_022"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_023" : "uniqueSkill_icon_b_023"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDERBALL: spriteName = isOn ? "uniqueSkill_icon_a_024" : "uniqueSkill_icon_b_024"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_KINKAN_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_025" : "uniqueSkill_icon_b_025"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_026" : "uniqueSkill_icon_b_026"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_HOVER: spriteName = isOn ? "uniqueSkill_icon_a_027" : "uniqueSkill_icon_b_027"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_ASSAULT: spriteName = isOn ? "uniqueSkill_icon_a_028" : "uniqueSkill_icon_b_028"; break;
            case ASBattleMasterData.CommandID.BRIS_CHARGE_THUNDER_EXPLOsION:
            case ASBattleMasterData.CommandID.YUMMY_SKILL_BORTON: spriteName = isOn ? "uniqueSkill_icon_a_029" : "uniqueSkill_icon_b_029"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_BORT_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_030" : "uniqueSkill_icon_b_030"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_BORT_ACCEL: spriteName = isOn ? "uniqueSkill_icon_a_031" : "uniqueSkill_icon_b_031"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_HOP: spriteName = isOn ? "uniqueSkill_icon_a_048" : "uniqueSkill_icon_b_048"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_PUSHPULL: spriteName = isOn ? "uniqueSkill_icon_a_049" : "uniqueSkill_icon_b_049"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROTATE_PUSHPULL: spriteName = isOn ? "uniqueSkill_icon_a_043" : "uniqueSkill_icon_b_043"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROTATE_ATK: spriteName = isOn ? "uniqueSkill_icon_a_042" : "uniqueSkill_icon_b_042"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_ASSAULT: spriteName = isOn ? "uniqueSkill_icon_a_034" : "uniqueSkill_icon_b_034"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_035" : "uniqueSkill_icon_b_035"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_ASSAULT_SHOT: spriteName = isOn ? "uniqueSkill_icon_a_036" : "uniqueSkill_icon_b_036"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_GATHERING_SHOT: spriteName = isOn ? "uniqueSkill_icon_a_037" : "uniqueSkill_icon_b_037"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_SHOT_ASSAULT: spriteName = isOn ? "uniqueSkill_icon_a_032" : "uniqueSkill_icon_b_032"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_SHOT_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_033" : "uniqueSkill_icon_b_033"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROLL1: spriteName = isOn ? "uniqueSkill_icon_a_040" : "uniqueSkill_icon_b_040"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROLL2: spriteName = isOn ? "uniqueSkill_icon_a_041" : "uniqueSkill_icon_b_041"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_REVOLVER: spriteName = isOn ? "uniqueSkill_icon_a_044" : "uniqueSkill_icon_b_044"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_045" : "uniqueSkill_icon_b_045"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_BORT_CHARGE: spriteName = isOn ? "uniqueSkill_icon_a_038" : "uniqueSkill_icon_b_038"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_BORT_BASHERS: spriteName = isOn ? "uniqueSkill_icon_a_039" : "uniqueSkill_icon_b_039"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_SPURT: spriteName = isOn ? "uniqueSkill_icon_a_050" : "uniqueSkill_icon_b_050"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_SWEEP: spriteName = isOn ? "uniqueSkill_icon_a_051" : "uniqueSkill_icon_b_051"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_BRAKE: spriteName = isOn ? "uniqueSkill_icon_a_046" : "uniqueSkill_icon_b_046"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_047" : "uniqueSkill_icon_b_047"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_FREEZING: spriteName = isOn ? "uniqueSkill_icon_a_052" : "uniqueSkill_icon_b_052"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_STAMP: spriteName = isOn ? "uniqueSkill_icon_a_053" : "uniqueSkill_icon_b_053"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_THROWING_SHOT: spriteName = isOn ? "uniqueSkill_icon_a_054" : "uniqueSkill_icon_b_054"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_ASSAULT: spriteName = isOn ? "uniqueSkill_icon_a_055" : "uniqueSkill_icon_b_055"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_ASCEND: spriteName = isOn ? "uniqueSkill_icon_a_056" : "uniqueSkill_icon_b_056"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_BRAKE: spriteName = isOn ? "uniqueSkill_icon_a_057" : "uniqueSkill_icon_b_057"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_SHAKE: spriteName = isOn ? "uniqueSkill_icon_a_058" : "uniqueSkill_icon_b_058"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_JUMP: spriteName = isOn ? "uniqueSkill_icon_a_059" : "uniqueSkill_icon_b_059"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BLOW: spriteName = isOn ? "uniqueSkill_icon_a_060" : "uniqueSkill_icon_b_060"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BLOWLAND: spriteName = isOn ? "uniqueSkill_icon_a_061" : "uniqueSkill_icon_b_061"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BOMB: spriteName = isOn ? "uniqueSkill_icon_a_062" : "uniqueSkill_icon_b_062"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BOMB_EXPLOSION: spriteName = isOn ? "uniqueSkill_icon_a_063" : "uniqueSkill_icon_b_063"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIM_BOMB: spriteName = isOn ? "uniqueSkill_icon_a_064" : "uniqueSkill_icon_b_064"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIR_POPCORN: spriteName = isOn ? "uniqueSkill_icon_a_065" : "uniqueSkill_icon_b_065"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIR_POPCORN2: spriteName = isOn ? "uniqueSkill_icon_a_066" : "uniqueSkill_icon_b_066"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_CARAMEL: spriteName = isOn ? "uniqueSkill_icon_a_067" : "uniqueSkill_icon_b_067"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_CARAMEL_TWIN: spriteName = isOn ? "uniqueSkill_icon_a_068" : "uniqueSkill_icon_b_068"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_PAIR_ATK: spriteName = isOn ? "uniqueSkill_icon_a_069" : "uniqueSkill_icon_b_069"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_ROLLING_BOX: spriteName = isOn ? "uniqueSkill_icon_a_070" : "uniqueSkill_icon_b_070"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_ROLLING_ATK: spriteName = isOn ? "uniqueSkill_icon_a_071" : "uniqueSkill_icon_b_071"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_POPCORNBOX: spriteName = isOn ? "uniqueSkill_icon_a_072" : "uniqueSkill_icon_b_072"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_HYPER_EXPLOSION: spriteName = isOn ? "uniqueSkill_icon_a_075" : "uniqueSkill_icon_b_075"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_EXPLOSION_MAX: spriteName = isOn ? "uniqueSkill_icon_a_076" : "uniqueSkill_icon_b_076"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_SHOT: spriteName = isOn ? "uniqueSkill_icon_a_077" : "uniqueSkill_icon_b_077"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_YUMMY_SKILL_CORN_SHIELD: spriteName = isOn ? "uniqueSkill_icon_a_078" : "uniqueSkill_icon_b_078"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_SHIELD_RUN: spriteName = isOn ? "uniqueSkill_icon_a_079" : "uniqueSkill_icon_b_079"; break;
            case ASBattleMasterData.CommandID.RYUICHI_INOMA_BMID_DASH_SWORD: spriteName = isOn ? "uniqueSkill_icon_a_080" : "uniqueSkill_icon_b_080"; break;
            case ASBattleMasterData.CommandID.GORIN_SUZUKI_BMID_PAIR_THROWING: spriteName = isOn ? "uniqueSkill_icon_a_081" : "uniqueSkill_icon_b_081"; break;
            case ASBattleMasterData.CommandID.GORIN_SUZUKI_BMID_PAIR_THROWING_KING: spriteName = isOn ? "uniqueSkill_icon_a_082" : "uniqueSkill_icon_b_082"; break;
            case ASBattleMasterData.CommandID.KOTETSU_TAKEUCHI_BMID_SLASH: spriteName = isOn ? "uniqueSkill_icon_a_083" : "uniqueSkill_icon_b_083"; break;
            case ASBattleMasterData.CommandID.KOTETSU_TAKEUCHI_BMID_FOLD: spriteName = isOn ? "uniqueSkill_icon_a_084" : "uniqueSkill_icon_b_084"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_BIG_BANG_SLASH: spriteName = isOn ? "uniqueSkill_icon_a_085" : "uniqueSkill_icon_b_085"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_BIG_BANG_FINAL: spriteName = isOn ? "uniqueSkill_icon_a_086" : "uniqueSkill_icon_b_086"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_RELEASE: spriteName = isOn ? "uniqueSkill_icon_a_087" : "uniqueSkill_icon_b_087"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_VORTEX_CHARGE: spriteName = isOn ? "uniqueSkill_icon_a_088" : "uniqueSkill_icon_b_088"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_VORTEX_BLOW: spriteName = isOn ? "uniqueSkill_icon_a_089" : "uniqueSkill_icon_b_089"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_CURSUOSLY: spriteName = isOn ? "uniqueSkill_icon_a_090" : "uniqueSkill_icon_b_090"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_VANASDHING: spriteName = isOn ? "uniqueSkill_icon_a_091" : "uniqueSkill_icon_b_091"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_NOVA: spriteName = isOn ? "uniqueSkill_icon_a_092" : "uniqueSkill_icon_b_092"; break;
            case ASBattleMasterData.CommandID.KINTARO_HINOMARU_BMID_BRACK: spriteName = isOn ? "uniqueSkill_icon_a_093" : "uniqueSkill_icon_b_093"; break;
            case ASBattleMasterData.CommandID.KINTARO_HINOMARU_BMID_BIG_SHOOTER: spriteName = isOn ? "uniqueSkill_icon_a_094" : "uniqueSkill_icon_b_094"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_BELAGAN: spriteName = isOn ? "uniqueSkill_icon_a_095" : "uniqueSkill_icon_b_095"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_BELAGAN_FINISH: spriteName = isOn ? "uniqueSkill_icon_a_096" : "uniqueSkill_icon_b_096"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_COUNTER_POSSIBLE: spriteName = isOn ? "uniqueSkill_icon_a_097" : "uniqueSkill_icon_b_097"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_COUNTER_CLAW: spriteName = isOn ? "uniqueSkill_icon_a_098" : "uniqueSkill_icon_b_098"; break;
            case ASBattleMasterData.CommandID.KAZUHIKO_HARUNA_BMID_CONFIT_MOVESTOP: spriteName = isOn ? "uniqueSkill_icon_a_099" : "uniqueSkill_icon_b_099"; break;
            case ASBattleMasterData.CommandID.KAZUHIKO_HARUNA_BMID_CONFIT_DASH: spriteName = isOn ? "uniqueSkill_icon_a_100" : "uniqueSkill_icon_b_100"; break;
            case ASBattleMasterData.CommandID.YUKU_KASANAGI_BMID_DASH: spriteName = isOn ? "uniqueSkill_icon_a_101" : "uniqueSkill_icon_b_101"; break;
            case ASBattleMasterData.CommandID.YUKU_KASANAGI_BMID_FOUR_WING: spriteName = isOn ? "uniqueSkill_icon_a_102" : "uniqueSkill_icon_b_102"; break;
            case ASBattleMasterData.CommandID.AIDA_MIKUNIYA_BMID_YUKE_ASSAULT: spriteName = isOn ? "uniqueSkill_icon_a_103" : "uniqueSkill_icon_b_103"; break;
            case ASBattleMasterData.CommandID.AIDA_MIKUNIYA_BMID_YUKE_SCULPTURE: spriteName = isOn ? "uniqueSkill_icon_a_104" : "uniqueSkill_icon_b_104"; break;
            case ASBattleMasterData.CommandID.BEE_SUZUMEBACHI_BMID_BOUNCE: spriteName = isOn ? "uniqueSkill_icon_a_105" : "uniqueSkill_icon_b_105"; break;
            case ASBattleMasterData.CommandID.BEE_SUZUMEBACHI_BMID_BOUND: spriteName = isOn ? "uniqueSkill_icon_a_106" : "uniqueSkill_icon_b_106"; break;
            case ASBattleMasterData.CommandID.GORO_SUKEZAEMON_BMID_CURGET_CLAW: spriteName = isOn ? "uniqueSkill_icon_a_107" : "uniqueSkill_icon_b_107"; break;
            case ASBattleMasterData.CommandID.GORO_SUKEZAEMON_BMID_MILITARY_CLEAVER: spriteName = isOn ? "uniqueSkill_icon_a_108" : "uniqueSkill_icon_b_108"; break;
            case ASBattleMasterData.CommandID.SAYA_HIGASHIMARU_BMID_FIRE: spriteName = isOn ? "uniqueSkill_icon_a_109" : "uniqueSkill_icon_b_109"; break;
            case ASBattleMasterData.CommandID.SAYA_HIGASHIMARU_BMID_MORVASIDE: spriteName = isOn ? "uniqueSkill_icon_a_110" : "uniqueSkill_icon_b_110"; break;
            case ASBattleMasterData.CommandID.KURERU_HIGASHIMARU_BMID_BARIVOLT: spriteName = isOn ? "uniqueSkill_icon_a_111" : "uniqueSkill_icon_b_111"; break;
            case ASBattleMasterData.CommandID.KURERU_HIGASHIMARU_BMID_ARROW: spriteName = isOn ? "uniqueSkill_icon_a_112" : "uniqueSkill_icon_b_112"; break;
            default: spriteName = string.Empty; break;
        }

        return spriteName;
    }


    /// <summary>
    /// コマンドテーブルIDからスプライト名を返す(吹き出し用)
    /// </summary>
    /// <param name="commandId">対象のコマンドID</param>
    /// <param name="myTeam">自分のチームであるかどうか</param>
    /// <returns>吹き出し名</returns>
    public static string GetCommandBalloonSpriteName(ASBattleMasterData.CommandID commandId, bool myTeam)
    {
        // Picks the speech balloon sprite for a command. myTeam selects the "1"/"a" variant for
        // the player's side and "2"/"b" for the other side. Unlike the two icon tables, an
        // unlisted command falls to "unique1" or "unique2" instead of an empty string, so every
        // command gets some balloon unless a case below returns empty.
        string spriteName = string.Empty;

        switch (commandId)
        {
            // The basic commands use short fixed names such as attack1/attack2 instead of numbered
            // uniqueSkill_text sprites.
            case ASBattleMasterData.CommandID.NORMAL_ATTACK: spriteName = myTeam ? "attack1" : "attack2"; break;
            case ASBattleMasterData.CommandID.SHIELD: spriteName = myTeam ? "shield1" : "shield2"; break;
            case ASBattleMasterData.CommandID.SHIELD_BREAK: spriteName = myTeam ? "break1" : "break2"; break;
            case ASBattleMasterData.CommandID.BRAKE: spriteName = myTeam ? "brake1" : "brake2"; break;
            case ASBattleMasterData.CommandID.DASH: spriteName = myTeam ? "dash1" : "dash2"; break;
            case ASBattleMasterData.CommandID.JUMP: spriteName = myTeam ? "uniqueSkill_text_a_027" : "uniqueSkill_text_b_027"; break;
            case ASBattleMasterData.CommandID.FREEZING_SMASH: spriteName = myTeam ? "uniqueSkill_text_a_001" : "uniqueSkill_text_b_001"; break;
            // FREEZING_SLIDE reuses the brake balloon, and WHIPPING_BRAKE and KINPATSU_DASH below
            // reuse the dash balloon. This matches their shared 999 and 998 pairs in the icon
            // tables.
            case ASBattleMasterData.CommandID.FREEZING_SLIDE: spriteName = myTeam ? "brake1" : "brake2"; break;
            case ASBattleMasterData.CommandID.FREEZING_PULL: spriteName = myTeam ? "uniqueSkill_text_a_018" : "uniqueSkill_text_b_018"; break;
            case ASBattleMasterData.CommandID.WHIPPING_SWING: spriteName = myTeam ? "uniqueSkill_text_a_019" : "uniqueSkill_text_b_019"; break;
            case ASBattleMasterData.CommandID.WHIPPING_BRAKE: spriteName = myTeam ? "dash1" : "dash2"; break;
            case ASBattleMasterData.CommandID.WHIPPING_DASH: spriteName = myTeam ? "uniqueSkill_text_a_006" : "uniqueSkill_text_b_006"; break;
            case ASBattleMasterData.CommandID.WHIPPING_DASH_DIRECTION: spriteName = myTeam ? "uniqueSkill_text_a_007" : "uniqueSkill_text_b_007"; break;
            case ASBattleMasterData.CommandID.WHIPPING_ROCK_FATTING: spriteName = myTeam ? "uniqueSkill_text_a_008" : "uniqueSkill_text_b_008"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_SCRAW: spriteName = myTeam ? "uniqueSkill_text_a_014" : "uniqueSkill_text_b_014"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_015" : "uniqueSkill_text_b_015"; break;
            case ASBattleMasterData.CommandID.KINPATSU_DASH: spriteName = myTeam ? "dash1" : "dash2"; break;
            case ASBattleMasterData.CommandID.KINPATSU_SMASH: spriteName = myTeam ? "uniqueSkill_text_a_011" : "uniqueSkill_text_b_011"; break;
            case ASBattleMasterData.CommandID.KINPATSU_WALL: spriteName = myTeam ? "uniqueSkill_text_a_012" : "uniqueSkill_text_b_012"; break;
            case ASBattleMasterData.CommandID.KINPATSU_JUMP_AND_BARKE: spriteName = myTeam ? "uniqueSkill_text_a_013" : "uniqueSkill_text_b_013"; break;
            case ASBattleMasterData.CommandID.KINPATSU_RINSE_SHIELD: spriteName = myTeam ? "uniqueSkill_text_a_016" : "uniqueSkill_text_b_016"; break;
            case ASBattleMasterData.CommandID.KINPATSU_RINSE_ENEMY_SMASH: spriteName = myTeam ? "uniqueSkill_text_a_017" : "uniqueSkill_text_b_017"; break;
            case ASBattleMasterData.CommandID.URUSERON_BRAKE_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_009" : "uniqueSkill_text_b_009"; break;
            case ASBattleMasterData.CommandID.URUSERON_JUMP_BACK: spriteName = myTeam ? "uniqueSkill_text_a_010" : "uniqueSkill_text_b_010"; break;
            case ASBattleMasterData.CommandID.GOROGORON_SPURT: spriteName = myTeam ? "uniqueSkill_text_a_004" : "uniqueSkill_text_b_004"; break;
            case ASBattleMasterData.CommandID.GOROGORON_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_005" : "uniqueSkill_text_b_005"; break;
            case ASBattleMasterData.CommandID.GOROGORON_FREEZING: spriteName = myTeam ? "uniqueSkill_text_a_003" : "uniqueSkill_text_b_003"; break;
            case ASBattleMasterData.CommandID.GOROGORON_STAMP: spriteName = myTeam ? "uniqueSkill_text_a_002" : "uniqueSkill_text_b_002"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT1: spriteName = myTeam ? "uniqueSkill_text_a_020" : "uniqueSkill_text_b_020"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT2: spriteName = myTeam ? "uniqueSkill_text_a_021" : "uniqueSkill_text_b_021"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT3: spriteName = myTeam ? "uniqueSkill_text_a_022" : "uniqueSkill_text_b_022"; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_023" : "uniqueSkill_text_b_023"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDERBALL: spriteName = myTeam ? "uniqueSkill_text_a_024" : "uniqueSkill_text_b_024"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_KINKAN_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_025" : "uniqueSkill_text_b_025"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_026" : "uniqueSkill_text_b_026"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_HOVER: spriteName = myTeam ? "uniqueSkill_text_a_027" : "uniqueSkill_text_b_027"; break;
            case ASBattleMasterData.CommandID.BRIS_BARRIER_ASSAULT: spriteName = myTeam ? "uniqueSkill_text_a_028" : "uniqueSkill_text_b_028"; break;
            case ASBattleMasterData.CommandID.BRIS_CHARGE_THUNDER_EXPLOsION: spriteName = myTeam ? "uniqueSkill_text_a_029" : "uniqueSkill_text_b_029"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_BORT_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_030" : "uniqueSkill_text_b_030"; break;
            case ASBattleMasterData.CommandID.BRIS_THUNDER_BORT_ACCEL: spriteName = myTeam ? "uniqueSkill_text_a_031" : "uniqueSkill_text_b_031"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_HOP: spriteName = myTeam ? "uniqueSkill_text_a_048" : "uniqueSkill_text_b_048"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_PUSHPULL: spriteName = myTeam ? "uniqueSkill_text_a_049" : "uniqueSkill_text_b_049"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROTATE_PUSHPULL: spriteName = myTeam ? "uniqueSkill_text_a_043" : "uniqueSkill_text_b_043"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROTATE_ATK: spriteName = myTeam ? "uniqueSkill_text_a_042" : "uniqueSkill_text_b_042"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_ASSAULT: spriteName = myTeam ? "uniqueSkill_text_a_034" : "uniqueSkill_text_b_034"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_035" : "uniqueSkill_text_b_035"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_ASSAULT_SHOT: spriteName = myTeam ? "uniqueSkill_text_a_036" : "uniqueSkill_text_b_036"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_GATHERING_SHOT: spriteName = myTeam ? "uniqueSkill_text_a_037" : "uniqueSkill_text_b_037"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_SHOT_ASSAULT: spriteName = myTeam ? "uniqueSkill_text_a_032" : "uniqueSkill_text_b_032"; break;
            case ASBattleMasterData.CommandID.BERRYCOREN_SHOT_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_033" : "uniqueSkill_text_b_033"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROLL1: spriteName = myTeam ? "uniqueSkill_text_a_040" : "uniqueSkill_text_b_040"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_ROLL2: spriteName = myTeam ? "uniqueSkill_text_a_041" : "uniqueSkill_text_b_041"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_REVOLVER: spriteName = myTeam ? "uniqueSkill_text_a_044" : "uniqueSkill_text_b_044"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_045" : "uniqueSkill_text_b_045"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_BORT_CHARGE: spriteName = myTeam ? "uniqueSkill_text_a_038" : "uniqueSkill_text_b_038"; break;
            case ASBattleMasterData.CommandID.DAIZAN_YUMMY_SKILL_BORT_BASHERS: spriteName = myTeam ? "uniqueSkill_text_a_039" : "uniqueSkill_text_b_039"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_SPURT: spriteName = myTeam ? "uniqueSkill_text_a_050" : "uniqueSkill_text_b_050"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_SWEEP: spriteName = myTeam ? "uniqueSkill_text_a_051" : "uniqueSkill_text_b_051"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_BRAKE: spriteName = myTeam ? "uniqueSkill_text_a_046" : "uniqueSkill_text_b_046"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_047" : "uniqueSkill_text_b_047"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_FREEZING: spriteName = myTeam ? "uniqueSkill_text_a_052" : "uniqueSkill_text_b_052"; break;
            case ASBattleMasterData.CommandID.WAKUSEI_GORO_SKILL_STAMP: spriteName = myTeam ? "uniqueSkill_text_a_053" : "uniqueSkill_text_b_053"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_THROWING_SHOT: spriteName = myTeam ? "uniqueSkill_text_a_054" : "uniqueSkill_text_b_054"; break;
            // Both branches of this ternary are empty, so this command shows no balloon for either
            // side. The same holds for the three cases near the end of the switch that return
            // string.Empty on both branches.
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_YUMMY_SKILL_CORN_CRUSH: spriteName = myTeam ? string.Empty : string.Empty; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_ASSAULT: spriteName = myTeam ? "uniqueSkill_text_a_055" : "uniqueSkill_text_b_055"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_ASCEND: spriteName = myTeam ? "uniqueSkill_text_a_056" : "uniqueSkill_text_b_056"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_BRAKE: spriteName = myTeam ? "uniqueSkill_text_a_057" : "uniqueSkill_text_b_057"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_SHAKE: spriteName = myTeam ? "uniqueSkill_text_a_058" : "uniqueSkill_text_b_058"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_JUMP: spriteName = myTeam ? "uniqueSkill_text_a_059" : "uniqueSkill_text_b_059"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BLOW: spriteName = myTeam ? "uniqueSkill_text_a_060" : "uniqueSkill_text_b_060"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BLOWLAND: spriteName = myTeam ? "uniqueSkill_text_a_061" : "uniqueSkill_text_b_061"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BOMB: spriteName = myTeam ? "uniqueSkill_text_a_062" : "uniqueSkill_text_b_062"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_BOMB_EXPLOSION: spriteName = myTeam ? "uniqueSkill_text_a_063" : "uniqueSkill_text_b_063"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIM_BOMB: spriteName = myTeam ? "uniqueSkill_text_a_064" : "uniqueSkill_text_b_064"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIR_POPCORN: spriteName = myTeam ? "uniqueSkill_text_a_065" : "uniqueSkill_text_b_065"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_AIR_POPCORN2: spriteName = myTeam ? "uniqueSkill_text_a_066" : "uniqueSkill_text_b_066"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_CARAMEL: spriteName = myTeam ? "uniqueSkill_text_a_067" : "uniqueSkill_text_b_067"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_CARAMEL_TWIN: spriteName = myTeam ? "uniqueSkill_text_a_068" : "uniqueSkill_text_b_068"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_PAIR_ATK: spriteName = myTeam ? "uniqueSkill_text_a_069" : "uniqueSkill_text_b_069"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_ROLLING_BOX: spriteName = myTeam ? "uniqueSkill_text_a_070" : "uniqueSkill_text_b_070"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_ROLLING_ATK: spriteName = myTeam ? "uniqueSkill_text_a_071" : "uniqueSkill_text_b_071"; break;
            case ASBattleMasterData.CommandID.HARU_FUJIWARA_BMID_POPCORNBOX: spriteName = myTeam ? "uniqueSkill_text_a_072" : "uniqueSkill_text_b_072"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_HYPER_EXPLOSION: spriteName = myTeam ? "uniqueSkill_text_a_075" : "uniqueSkill_text_b_075"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_EXPLOSION_MAX: spriteName = myTeam ? "uniqueSkill_text_a_076" : "uniqueSkill_text_b_076"; break;
            case ASBattleMasterData.CommandID.FROSTIES_JACK_SKILL_SHOT: spriteName = myTeam ? "uniqueSkill_text_a_077" : "uniqueSkill_text_b_077"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_YUMMY_SKILL_CORN_SHIELD: spriteName = myTeam ? "uniqueSkill_text_a_078" : "uniqueSkill_text_b_078"; break;
            case ASBattleMasterData.CommandID.SAKURA_HANAMI_BMID_SHIELD_RUN: spriteName = myTeam ? "uniqueSkill_text_a_079" : "uniqueSkill_text_b_079"; break;
            case ASBattleMasterData.CommandID.RYUICHI_INOMA_BMID_DASH_SWORD: spriteName = myTeam ? "uniqueSkill_text_a_080" : "uniqueSkill_text_b_080"; break;
            case ASBattleMasterData.CommandID.GORIN_SUZUKI_BMID_PAIR_THROWING: spriteName = myTeam ? "uniqueSkill_text_a_081" : "uniqueSkill_text_b_081"; break;
            case ASBattleMasterData.CommandID.GORIN_SUZUKI_BMID_PAIR_THROWING_KING: spriteName = myTeam ? "uniqueSkill_text_a_082" : "uniqueSkill_text_b_082"; break;
            case ASBattleMasterData.CommandID.KOTETSU_TAKEUCHI_BMID_SLASH: spriteName = myTeam ? "uniqueSkill_text_a_083" : "uniqueSkill_text_b_083"; break;
            case ASBattleMasterData.CommandID.KOTETSU_TAKEUCHI_BMID_FOLD: spriteName = myTeam ? "uniqueSkill_text_a_084" : "uniqueSkill_text_b_084"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_BIG_BANG_SLASH: spriteName = myTeam ? "uniqueSkill_text_a_085" : "uniqueSkill_text_b_085"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_BIG_BANG_FINAL: spriteName = myTeam ? "uniqueSkill_text_a_086" : "uniqueSkill_text_b_086"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_RELEASE: spriteName = myTeam ? "uniqueSkill_text_a_087" : "uniqueSkill_text_b_087"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_VORTEX_CHARGE: spriteName = myTeam ? "uniqueSkill_text_a_088" : "uniqueSkill_text_b_088"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_VORTEX_BLOW: spriteName = myTeam ? "uniqueSkill_text_a_089" : "uniqueSkill_text_b_089"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_CURSUOSLY: spriteName = myTeam ? "uniqueSkill_text_a_090" : "uniqueSkill_text_b_090"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_VANASDHING: spriteName = myTeam ? "uniqueSkill_text_a_091" : "uniqueSkill_text_b_091"; break;
            case ASBattleMasterData.CommandID.MIYUKI_MIUCHI_BMID_SPIRIT_NOVA: spriteName = myTeam ? "uniqueSkill_text_a_092" : "uniqueSkill_text_b_092"; break;
            case ASBattleMasterData.CommandID.KINTARO_HINOMARU_BMID_BRACK: spriteName = myTeam ? "uniqueSkill_text_a_093" : "uniqueSkill_text_b_093"; break;
            case ASBattleMasterData.CommandID.KINTARO_HINOMARU_BMID_BIG_SHOOTER: spriteName = myTeam ? "uniqueSkill_text_a_094" : "uniqueSkill_text_b_094"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_BELAGAN: spriteName = myTeam ? "uniqueSkill_text_a_095" : "uniqueSkill_text_b_095"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_BELAGAN_FINISH: spriteName = myTeam ? "uniqueSkill_text_a_096" : "uniqueSkill_text_b_096"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_COUNTER_POSSIBLE: spriteName = myTeam ? "uniqueSkill_text_a_097" : "uniqueSkill_text_b_097"; break;
            case ASBattleMasterData.CommandID.YU_TENNOJI_BMID_COUNTER_CLAW: spriteName = myTeam ? "uniqueSkill_text_a_098" : "uniqueSkill_text_b_098"; break;
            case ASBattleMasterData.CommandID.KAZUHIKO_HARUNA_BMID_CONFIT_MOVESTOP: spriteName = myTeam ? "uniqueSkill_text_a_099" : "uniqueSkill_text_b_099"; break;
            case ASBattleMasterData.CommandID.KAZUHIKO_HARUNA_BMID_CONFIT_DASH: spriteName = myTeam ? "uniqueSkill_text_a_100" : "uniqueSkill_text_b_100"; break;
            case ASBattleMasterData.CommandID.YUKU_KASANAGI_BMID_DASH: spriteName = myTeam ? "uniqueSkill_text_a_101" : "uniqueSkill_text_b_101"; break;
            case ASBattleMasterData.CommandID.YUKU_KASANAGI_BMID_FOUR_WING: spriteName = myTeam ? "uniqueSkill_text_a_102" : "uniqueSkill_text_b_102"; break;
            case ASBattleMasterData.CommandID.AIDA_MIKUNIYA_BMID_YUKE_ASSAULT: spriteName = myTeam ? "uniqueSkill_text_a_103" : "uniqueSkill_text_b_103"; break;
            case ASBattleMasterData.CommandID.AIDA_MIKUNIYA_BMID_YUKE_SCULPTURE: spriteName = myTeam ? "uniqueSkill_text_a_104" : "uniqueSkill_text_b_104"; break;
            case ASBattleMasterData.CommandID.BEE_SUZUMEBACHI_BMID_BOUNCE: spriteName = myTeam ? "uniqueSkill_text_a_105" : "uniqueSkill_text_b_105"; break;
            case ASBattleMasterData.CommandID.BEE_SUZUMEBACHI_BMID_BOUND: spriteName = myTeam ? "uniqueSkill_text_a_106" : "uniqueSkill_text_b_106"; break;
            case ASBattleMasterData.CommandID.GORO_SUKEZAEMON_BMID_CURGET_CLAW: spriteName = myTeam ? "uniqueSkill_text_a_107" : "uniqueSkill_text_b_107"; break;
            case ASBattleMasterData.CommandID.GORO_SUKEZAEMON_BMID_MILITARY_CLEAVER: spriteName = myTeam ? "uniqueSkill_text_a_108" : "uniqueSkill_text_b_108"; break;
            case ASBattleMasterData.CommandID.SAYA_HIGASHIMARU_BMID_FIRE: spriteName = myTeam ? "uniqueSkill_text_a_109" : "uniqueSkill_text_b_109"; break;
            case ASBattleMasterData.CommandID.SAYA_HIGASHIMARU_BMID_MORVASIDE: spriteName = myTeam ? "uniqueSkill_text_a_110" : "uniqueSkill_text_b_110"; break;
            case ASBattleMasterData.CommandID.KURERU_HIGASHIMARU_BMID_BARIVOLT: spriteName = myTeam ? "uniqueSkill_text_a_111" : "uniqueSkill_text_b_111"; break;
            case ASBattleMasterData.CommandID.KURERU_HIGASHIMARU_BMID_ARROW: spriteName = myTeam ? "uniqueSkill_text_a_112" : "uniqueSkill_text_b_112"; break;
            case ASBattleMasterData.CommandID.YUMMY_SKILL_NONE1: spriteName = myTeam ? string.Empty : string.Empty; break;
            case ASBattleMasterData.CommandID.BRIS_ASSAULT_BMID_YUMMY_SKILL_BORT_SPARK: spriteName = myTeam ? string.Empty : string.Empty; break;
            case ASBattleMasterData.CommandID.GOROGORON_BMID_YUMMY_SKILL_GRILLED: spriteName = myTeam ? string.Empty : string.Empty; break;
            // From here on the own side gets an empty string and the other side gets a
            // yummySkill_text_b sprite, so these commands show a balloon only when the opposing
            // team uses them. Several of them share an icon with another command in the icon
            // tables but have their own balloon here. FRYING_DASH and CURRY_BURST share the 005
            // balloon.
            case ASBattleMasterData.CommandID.WHIPPING_PULL: spriteName = myTeam ? string.Empty : "yummySkill_text_b_001"; break;
            case ASBattleMasterData.CommandID.WHIPPING_ROCK_THROW: spriteName = myTeam ? string.Empty : "yummySkill_text_b_002"; break;
            case ASBattleMasterData.CommandID.YUMMY_SKILL_BORTON: spriteName = myTeam ? string.Empty : "yummySkill_text_b_003"; break;
            case ASBattleMasterData.CommandID.YUMMY_SKILL_RING: spriteName = myTeam ? string.Empty : "yummySkill_text_b_004"; break;
            case ASBattleMasterData.CommandID.FRYING_DASH:
            case ASBattleMasterData.CommandID.CURRY_BURST: spriteName = myTeam ? string.Empty : "yummySkill_text_b_005"; break;
            case ASBattleMasterData.CommandID.KAKIGORI_JUMP_AND_BRAKE: spriteName = myTeam ? string.Empty : "yummySkill_text_b_006"; break;
            case ASBattleMasterData.CommandID.FRYING_BRAKE: spriteName = myTeam ? string.Empty : "yummySkill_text_b_007"; break;
            case ASBattleMasterData.CommandID.FRYING_JUMP: spriteName = myTeam ? string.Empty : "yummySkill_text_b_008"; break;
            // A command without a case here shows the generic unique balloon instead of nothing.
            default: spriteName = myTeam ? "unique1" : "unique2"; break;
        }

        return spriteName;
    }

    /// <summary>
    /// 指定したIDから、スプライト名を返す
    /// </summary>
    /// <param name="abilityId">アビリティID</param>
    /// <returns>スプライト名</returns>
    public static string GetAbilityIconSpriteName(uint abilityId)
    {
        // Maps an ability id to its status icon. 0 keeps the empty string, each listed id has its
        // own icon, and every other id falls back to "icon_st999". The icon numbers don't follow
        // the ids in order: 1000001 gives icon 001, while 2000001 gives 002.
        string spriteName = string.Empty;

        switch (abilityId)
        {
            // Zero is the only id that yields an empty name, so an empty result means the id was
            // 0.
            case 0: break;
            case 1000001: spriteName = "icon_st_ability_001"; break;
            case 2000001: spriteName = "icon_st_ability_002"; break;
            case 1000002: spriteName = "icon_st_ability_003"; break;
            case 2000002: spriteName = "icon_st_ability_004"; break;
            case 1000003: spriteName = "icon_st_ability_005"; break;
            case 2000003: spriteName = "icon_st_ability_006"; break;
            case 1000501: spriteName = "icon_st_ability_007"; break;
            case 1000547: spriteName = "icon_st_ability_017"; break;
            case 1000543: spriteName = "icon_st_ability_018"; break;
            case 1000502:
            case 1000503:
            case 1000504:
            case 1000505:
            case 1000506:
            case 1000507:
            // These ids produce the same name as the default branch, so listing them doesn't
            // change the result.
            case 1000512: spriteName = "icon_st999"; break;
            default: spriteName = "icon_st999"; break;
        }

        return spriteName;
    }

    /// <summary>
    /// ゲーム内文字置き換え用処理(半角・全角スペースは削除)
    /// </summary>
    public static string GetRemoveSpace(string text)
    {
        text = text.Replace(" ", string.Empty);

        return text.Replace("　", string.Empty);
    }

    /// <summary>
    /// string.Formatの省略形
    /// </summary>
    public static string F(this string format, params object[] args)
    {
        // Extension shorthand for string.Format: "{0}/{1}".F(3, 5) gives "3/5". A placeholder with
        // no matching argument throws FormatException, and a null format throws
        // ArgumentNullException.
        return string.Format(format, args);
    }

    /// <summary>
    /// ゲーム内文字置き換え用処理(日本語・特殊記号・私用領域・絵文字のみ表示)
    /// </summary>
    public static string GetRemoveEnvironmentChar(this string text)
    {
        // Empty text is returned unchanged. A null text throws here, because Length is read before
        // anything else.
        if (text.Length <= 0)
        {
            return text;
        }

        // Output is rebuilt element by element. Each user-perceived character, such as a surrogate
        // pair, is judged as one unit rather than as separate chars.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // The enumerator walks the string by text elements, and each GetTextElement call returns a
        // whole element, e.g. a surrogate pair as one two-char string. Reset puts it before the
        // first element, which is also where a new enumerator starts.
        System.Globalization.TextElementEnumerator emojiRoop = System.Globalization.StringInfo.GetTextElementEnumerator(text);
        emojiRoop.Reset();

        while (emojiRoop.MoveNext())
        {
            string emojiText = emojiRoop.GetTextElement();

            // 結合サロゲートペア絵文字対策
            // サロゲートペア文字の結合(異性同体絵文字)制御用文字列(U-FE0F,200D,20E3)の文字を含む置き換えて出力
            emojiText = System.Text.RegularExpressions.Regex.Replace(emojiText, REGEX_SUFFIX, string.Empty);

            // An element made only of the stripped control characters, such as a lone variation
            // selector, becomes empty and produces no output.
            if (string.IsNullOrEmpty(emojiText))
            {
                continue;
            }

            // The UTF-8 length of what remains decides the branch. U+0000–U+007F take 1 byte,
            // characters up to U+07FF take 2 bytes, the rest of the Basic Multilingual Plane 3
            // bytes, and supplementary characters 4 bytes. So "A" is 1 byte, "あ" is 3 bytes and a
            // supplementary-plane emoji is 4 bytes.
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(emojiText);

            // Only an element of exactly 4 bytes is replaced wholesale. A longer element goes to
            // the default branch and is kept. An example is two supplementary characters left in
            // one element after a joiner was stripped.
            switch (temp.Length)
            {
                // 文字数が4byteの場合は絵文字（サロゲートペア対策なし絵文字部分の対応）
                case 4:
                    // A single supplementary character becomes one "?", though it takes two chars
                    // in the string.
                    stringBuilder.Append(FOURBYTE_CHANGE_TEXT);
                    break;
                // 文字数が3byteの場合は日本語・記号・絵文字類の正規表現で出力切り替え
                case 3:
                    // 記号類の置き換え除外対応
                    if (System.Text.RegularExpressions.Regex.IsMatch(emojiText, REGEX_EXCEPTION_PERMISSION))
                    {
                        // The exception list is tested before the range check, because many of its
                        // symbols lie in the range replaced next. U+2605 encodes as E2 98 85,
                        // which meets the 0xE2 and 0x84–0xBF test and would otherwise become "?".
                        stringBuilder.Append(emojiText);
                    }
                    else if (temp[0] == 0xE2 && (temp[1] >= 0x84 && temp[1] <= 0xBF))
                    {
                        // U+2100からU+2FFFの範囲の記号は置き換え
                        stringBuilder.Append(FOURBYTE_CHANGE_TEXT);
                    }
                    else
                    {
                        // The remaining 3-byte elements are kept. This covers U+2000–U+20FF (lead
                        // byte E2 with second byte 0x80–0x83) and everything from U+3000 up, such
                        // as kana, kanji and full-width forms, whose lead byte is above E2.
                        stringBuilder.Append(emojiText);
                    }
                    break;
                // 文字数が1byte,2byte,5byte,6byte...
                default:
                    // One- and two-byte elements, such as ASCII, accented Latin letters, Greek and
                    // Cyrillic, pass through unchanged, as does any element longer than four
                    // bytes.
                    stringBuilder.Append(emojiText);
                    break;
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// ゲーム内金表示処理(カンマ区切り)
    /// </summary>
    public static string GetSpaceFormatGold(this int _gold)
    {
        // The "#,0" pattern groups thousands and always prints at least one digit: 1234567 gives
        // "1,234,567", 0 gives "0" and -5000 gives "-5,000". The group separator comes from the
        // current culture, so it may not be a comma on every device.
        return _gold.ToString("#,0");
    }

    /// <summary>
    /// 引数から 【tr_ + 4桁(ゼロ埋め)】の文字列を返す
    /// </summary>
    /// <param name="vehicleId"></param>
    /// <returns></returns>
    public static string MakeVehicleModelName(uint vehicleId)
    {
        // "D4" pads to at least four digits without truncating: 12 gives "tr_0012" and 12345 gives
        // "tr_12345".
        return "tr_" + vehicleId.ToString("D4");
    }

    /// <summary>
    /// 引数から、[tr_ + 4桁(ゼロ埋め)]のテクスチャ名を返す(合成テクスチャ以外はnull)
    /// </summary>
    /// <param name="vehicleid"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string MakeVehicleTextureName(uint vehicleid, eVehicleTextureType type)
    {
        // Only the COMP type yields a name, in the same form MakeVehicleModelName gives for that
        // id. Every other texture type returns null, so callers must check for null before using
        // the name.
        uint id = 0;
        switch (type)
        {
            case eVehicleTextureType.COMP: id = vehicleid; break; // 合成テクスチャ
            default: return null;
        }
        return "tr_" + id.ToString("D4");
    }

    /// <summary>
    /// 3Dベクトルに変換(左手系)
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="offsetX"></param>
    /// <returns></returns>
    public static ASClientOperations.Room.Game.Base.Vector3 CastASClientVector3FromVector3(Vector3 vector, double offsetX = 0)
    {
        // Copies the components into the network client's Vector3, widening each float to double
        // and adding offsetX to X only. No axis is flipped or negated.
        // CastVector3FromASClientVector3 subtracts the same offset, so converting there and back
        // with one offset restores the original vector.
        return new ASClientOperations.Room.Game.Base.Vector3(vector.x + offsetX, vector.y, vector.z);
    }

    /// <summary>
    /// 3Dベクトルに変換(左手系)
    /// </summary>
    public static Vector3 CastVector3FromASClientVector3(ASClientOperations.Room.Game.Base.Vector3 vector, double offsetX = 0)
    {
        // Subtracts offsetX from X before narrowing each double to float, so values beyond float
        // precision are rounded. With offsetX 100, a network X of 105 becomes 5.
        return new Vector3((float)(vector.X - offsetX), (float)vector.Y, (float)vector.Z);
    }

    /// <summary>
    /// 引数のアビリティから、指定回数分レベルを上げる(最大Levelまで)
    /// </summary>
    public static MasterAbility.MasterAbilityData GetLevelUpAbility(MasterAbility.MasterAbilityData _base, uint _count)
    {
        // Walks the nextAbilityId chain for up to _count steps, looking each id up in
        // MasterAbility by its string form. It stops at the first id that isn't found, so asking
        // for 5 steps from an ability with 2 successors returns the second successor. A _count of
        // 0 returns _base itself, and a null _base throws on the first step.
        var ability = _base;
        for (int i = 0; i < _count; i++)
        {
            MasterAbility.MasterAbilityData next = MasterAbility.Get(ability.nextAbilityId.ToString());
            if (next == null)
            {
                break;
            }
            ability = next;
        }
        return ability;
    }

    /// <summary>
    /// 引数のアビリティから、指定回数分レベルを下げる(Level1まで)
    /// </summary>
    public static MasterAbility.MasterAbilityData GetLevelDownAbility(MasterAbility.MasterAbilityData _base, uint _count)
    {
        // Walks prevAbilityId the same way, stopping at the first id missing from MasterAbility.
        // The result is the object MasterAbility.Get returned on the last successful step, or
        // _base if no step succeeded.
        var ability = _base;
        for (int i = 0; i < _count; i++)
        {
            MasterAbility.MasterAbilityData prev = MasterAbility.Get(ability.prevAbilityId.ToString());
            if (prev == null)
            {
                break;
            }
            ability = prev;
        }
        return ability;
    }

    public static int GetRecommendLvMin(uint difficulty)
    {
        // Lower bound of the recommended level for a difficulty value. The parameter is a raw
        // uint, so each eMapLevel member is cast for comparison. Paired with GetRecommendLvMax,
        // the ranges are Easy 1–2, Normal 2–3, Hard 3–5 and VeryHard 6–10.
        int Lv = 0;
        switch (difficulty)
        {
            case (uint)eMapLevel.Easy: Lv = 1; break;
            case (uint)eMapLevel.Normal: Lv = 2; break;
            case (uint)eMapLevel.Hard: Lv = 3; break;
            case (uint)eMapLevel.VeryHard: Lv = 6; break;
            // An unknown difficulty gets 1 here and 10 from GetRecommendLvMax, the widest range
            // the two methods produce.
            default: Lv = 1; break;
        }
        return Lv;
    }

    public static int GetRecommendLvMax(uint difficulty)
    {
        int Lv = 0;
        switch (difficulty)
        {
            case (uint)eMapLevel.Easy: Lv = 2; break;
            case (uint)eMapLevel.Normal: Lv = 3; break;
            case (uint)eMapLevel.Hard: Lv = 5; break;
            case (uint)eMapLevel.VeryHard: Lv = 10; break;
            default: Lv = 10; break;
        }
        return Lv;
    }

    /// <summary>
    /// アイコン定義を取得
    /// </summary>
    public static string GetSepcialMapIconSpriteName(eMapKind _mapKind)
    {
        // Each map kind has its own icon, and an unknown kind shows the same icon as Normal.
        // GetSepcialMapIconBgSpriteName uses the same names with a "_BG" suffix, so both switches
        // must stay in step when a kind is added.
        string spriteName = string.Empty;
        switch (_mapKind)
        {
            case eMapKind.Single: spriteName = "courseSelect_soloIcon"; break;
            case eMapKind.Normal: spriteName = "courseSelect_finalIcon"; break;
            case eMapKind.Limited: spriteName = "courseSelect_limitIcon"; break;
            case eMapKind.Three: spriteName = "courseSelect_threeIcon"; break;
            default: spriteName = "courseSelect_finalIcon"; break;
        }
        return spriteName;
    }

    /// <summary>
    /// アイコン背景定義を取得
    /// </summary>
    public static string GetSepcialMapIconBgSpriteName(eMapKind _mapKind)
    {
        // Every branch returns the matching icon name from GetSepcialMapIconSpriteName plus "_BG",
        // including the Normal fallback for unknown kinds.
        string spriteName = string.Empty;
        switch (_mapKind)
        {
            case eMapKind.Single: spriteName = "courseSelect_soloIcon_BG"; break;
            case eMapKind.Normal: spriteName = "courseSelect_finalIcon_BG"; break;
            case eMapKind.Limited: spriteName = "courseSelect_limitIcon_BG"; break;
            case eMapKind.Three: spriteName = "courseSelect_threeIcon_BG"; break;
            default: spriteName = "courseSelect_finalIcon_BG"; break;
        }
        return spriteName;
    }

    /// <summary>
    /// チュートリアルマップの判定
    /// </summary>
    public static bool IsTutorialMap(uint mapId)
    {
        // Only the presence of the key matters. The values stored in TUTORIAL_MAP_LIST are not
        // read here.
        return TorokkoConst.TUTORIAL_MAP_LIST.ContainsKey(mapId);
    }

    /// <summary>
    /// ＮＰＣか
    /// </summary>
    public static bool IsNPCUser(uint userId)
    {
        // Ids strictly below the threshold are NPCs, so a user id equal to USER_ID_NPC_THRETHOLD
        // counts as a real user.
        return userId < TorokkoConst.USER_ID_NPC_THRETHOLD;
    }

    /// <summary>
    /// リワードID指定でスプライト名を取得
    /// </summary>
    /// <param name="rewardId">リワードID</param>
    /// <returns>スプライト名</returns>
    public static string GetRewardItemSpriteName(uint rewardId)
    {
        // TryGetValue leaves name null when the id is missing. The assignment turns a missing
        // reward into an empty string, so callers never receive null.
        string name;
        if (!TorokkoConst.REWARD_ITEM_SPRITE_NAME_DICT.TryGetValue(rewardId, out name))
        {
            name = string.Empty;
        }
        return name;
    }

    /// <summary>
    /// 報酬アイテムから素材プリズムの画像を返す
    /// </summary>
    /// <param name="rewardId">リワードID</param>
    /// <returns>スプライト名</returns>
    public static string GetRewardItemCommonSoulSpriteName(uint rewardId)
    {
        // Same lookup against the common soul dictionary: a missing id yields an empty string,
        // never null.
        string name;
        if (!TorokkoConst.REWARD_ITEM_COMMON_SOUL_SPRITE_NAME_DICT.TryGetValue(rewardId, out name))
        {
            name = string.Empty;
        }
        return name;
    }

    public static Texture2D Capture(int ignoreLayer = -1)
    {
        // The result texture is screen-sized, 32-bit ARGB and has no mipmaps. The RenderTexture
        // has the same size and a 24-bit depth buffer, so cameras can depth-test while drawing
        // into it.
        Texture2D screenshotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        RenderTexture renderTexture = new RenderTexture(screenshotTexture.width, screenshotTexture.height, 24);

        // Cameras draw one after another into the same render target, in Camera.allCameras order.
        // Later cameras draw over earlier ones according to their own clear flags.
        var cameraCount = Camera.allCamerasCount;
        for (var i = 0; i < cameraCount; i++)
        {
            var camera = Camera.allCameras[i];
            // A camera is rendered only when its culling mask shares at least one bit with
            // ignoreLayer. With the default -1, every camera whose mask isn't zero is drawn, and a
            // camera with mask 0 is always skipped. A single-layer mask keeps only the cameras
            // that can see that layer.
            if ((camera.cullingMask & ignoreLayer) == 0) continue;

            // The previous target is saved and restored after Render, so each camera keeps drawing
            // to the screen or to its own texture after the capture.
            var beforeTexture = camera.targetTexture;
            camera.targetTexture = renderTexture;
            camera.Render();
            camera.targetTexture = beforeTexture;
        }

        // ReadPixels copies from the active RenderTexture, so the render texture has to be made
        // active before the read.
        RenderTexture.active = renderTexture;

        // Reads the full rectangle into the texture at offset 0,0. Apply then uploads the CPU-side
        // pixels to the GPU so the texture can be drawn.
        screenshotTexture.ReadPixels(new Rect(0, 0, screenshotTexture.width, screenshotTexture.height), 0, 0);
        screenshotTexture.Apply();

        // Restores the default of no active render texture before the temporary one is released
        // and destroyed.
        RenderTexture.active = null;
        renderTexture.Release();
        UnityEngine.Object.Destroy(renderTexture);

        // The caller owns the returned Texture2D. It isn't tracked or destroyed here.
        return screenshotTexture;
    }

    /// <summary>
    /// メンバーの上側の線の色
    /// </summary>
    public static string GetUserTopColorImage(this eMemberKind _kind, bool enable)
    {
        // When enable is true, each member kind maps to its own top-line sprite and unknown kinds
        // share the default. When it is false, every kind gets the same disabled sprite. The Guild
        // and default names match what GetGuildTopColorImage returns for the player's own guild
        // and for other guilds.
        if (enable == true)
        {
            switch (_kind)
            {
                case eMemberKind.Mine: return "dot_FF5A72";
                case eMemberKind.Friend: return "dot_FFDC48";
                case eMemberKind.Guild: return "dot_3EDBFF";
                case eMemberKind.LineFriend: return "dot_AEF440";
                default: return "dot_FFE8C7";
            }
        }
        return "dot_C6B6B1";
    }


    /// <summary>
    /// メンバーの下側の線の色
    /// </summary>
    public static string GetUserBottomColorImage(this eMemberKind _kind, bool enable)
    {
        // Bottom-line counterpart of GetUserTopColorImage, with a per-kind sprite when enabled and
        // one shared sprite when disabled. Its Guild and default names match those of
        // GetGuildBottomColorImage.
        if (enable == true)
        {
            switch (_kind)
            {
                case eMemberKind.Mine: return "dot_E52C2C";
                case eMemberKind.Friend: return "dot_FFA440";
                case eMemberKind.Guild: return "dot_5C9BFF";
                case eMemberKind.LineFriend: return "dot_61C93F";
                default: return "dot_D8B288";
            }
        }
        return "dot_998E8E";
    }

    public static string GetUserFrameImage(this eMemberKind _kind)
    {
        // Only the player's own entry gets the distinct frame. Every other kind, including friends
        // and guild members, shares the team select friend frame.
        if (_kind == eMemberKind.Mine) return "user_frame";
        return "teamSelect_friend_frame";
    }

    /// <summary>
    /// ギルドメンバーの上側の線の色
    /// </summary>
    public static string GetGuildTopColorImage(this ulong _guildId)
    {
        // Equality with PlayerManager.Instance.GuildId is the only test, so any id equal to it
        // gets the Guild kind's top sprite, including 0 when both hold 0. PlayerManager.Instance
        // is read on every call and must exist.
        if (_guildId == PlayerManager.Instance.GuildId)
        {
            return "dot_3EDBFF";
        }
        return "dot_FFE8C7";
    }

    /// <summary>
    /// ギルドメンバーの下側の線の色
    /// </summary>
    public static string GetGuildBottomColorImage(this ulong _guildId)
    {
        // Bottom-line counterpart with the same equality test. It returns the sprites
        // GetUserBottomColorImage uses for the Guild kind and for its default.
        if (_guildId == PlayerManager.Instance.GuildId)
        {
            return "dot_5C9BFF";
        }
        return "dot_D8B288";

    }

    public static string GetGuildFrameImage(this ulong _guildId)
    {
        // A matching guild id gets the guild friend frame, and any other id gets the plain friend
        // frame that GetUserFrameImage returns for non-self kinds.
        if (_guildId == PlayerManager.Instance.GuildId)
        {
            return "teamSelect_friend_frame_guild";
        }
        return "teamSelect_friend_frame";
    }

    /// <summary>
    /// アニメーションの再生制御
    /// </summary>
    /// <param name="_anim"></param>
    /// <param name="_callback"></param>
    public static void PlayAnimator(Animator _anim, bool _initActive = false, float _delay = DEFAULT_DELAY, string _callbackUniqueKey = null, System.Action _callback = null)
    {
        // The coroutine is hosted on MenuManager.Instance, so it stops if that object is
        // deactivated or destroyed before it finishes. This method returns at once. Any callback
        // is registered later, after the delay and any fade.
        MenuManager.Instance.StartCoroutine(PlayAnimatorCoroutine(_anim, _initActive, _delay, _callbackUniqueKey, _callback));
    }

    /// <summary>
    /// アニメーターの再生コルーチン
    /// </summary>
    /// <param name="_anim"></param>
    /// <param name="_delay"></param>
    /// <param name="_callbackUniqueKey"></param>
    /// <param name="_callback"></param>
    /// <returns></returns>
    public static IEnumerator PlayAnimatorCoroutine(Animator _anim, bool _initActive = false, float _delay = DEFAULT_DELAY, string _callbackUniqueKey = null, System.Action _callback = null)
    {
        // A null animator ends the coroutine at once, without waiting or registering a callback.
        if (_anim != null)
        { // 制御準備
            // The object is set to _initActive and the Animator is disabled, so nothing plays
            // during the wait. With the default false, the object stays hidden until playback
            // starts. This runs in the same frame as PlayAnimator, because a started coroutine
            // runs synchronously up to its first yield.
            _anim.gameObject.SetActive(_initActive);
            _anim.enabled = false;
        }
        else { yield break; }

        // ディレイ
        yield return new WaitForSeconds(_delay);

        // フェード待機
        while (MenuManager.FadeIsOpen()) yield return null;

        // アニメーション再生
        _anim.gameObject.SetActive(true);
        // This point is reached only after the delay and after the fade check has returned false.
        // The delay uses scaled time, so a Time.timeScale of 0 holds it. The fade check repeats
        // each frame while MenuManager.FadeIsOpen() is true.
        _anim.enabled = true;

        // コールバック処理が無い場合は待機する必要がない
        if (_callback == null) { yield break; }
        else if (_callbackUniqueKey == string.Empty) { yield break; }

        // アニメアクションの取得(ここでパラメータによっては例外を吐くので、Catch)
        AnimatorClipInfo animClip;
        // A callback is registered only when _callback is non-null and the key isn't the empty
        // string. A null key passes that check and goes to AddCallback as is. The layer 0 clip is
        // read right after enabling. If the layer reports no clip, indexing the empty array
        // throws, and the catch ends the coroutine without registering anything.
        try { animClip = _anim.GetCurrentAnimatorClipInfo(0)[0]; }
        catch { yield break; }

        // Receiverの取得、ついていない場合は追加しておく
        AnimatorCallbackReceiver animReceiver = _anim.gameObject.GetComponent<AnimatorCallbackReceiver>();
        // The receiver is reused when present and added otherwise, so repeated calls on one
        // animator all register on the same component, under the clip name and _callbackUniqueKey.
        if (animReceiver == null) { animReceiver = _anim.gameObject.AddComponent<AnimatorCallbackReceiver>(); }

        // コールバック処理を追加しておく
        animReceiver.AddCallback(animClip.clip.name, _callbackUniqueKey, _callback);
    }

    public static GameObject LoadEffect(string path)
    {
        // Resources.Load takes a path relative to a Resources folder, without extension, and
        // returns null when no GameObject is found there. The result is the prefab asset, not an
        // instance, so the caller still has to instantiate it.
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// 現在のレベルと、次のレベルまでの必要数と、今取得してる数を返す
    /// </summary>
    /// <param name="_count">取得数</param>
    /// <param name="_lv">現在のレベル</param>
    /// <param name="_cur">現在のカウント数</param>
    /// <param name="_max">必要最大カウント数</param>
    public static void GetLevelParam(int _count, out int _lv, out int _cur, out int _max)
    {
        // Finds the highest index whose threshold count has reached, stopping at the first
        // threshold above count, so UNIT_LEVEL must be ascending. If the table were {0, 10, 30},
        // count 15 would give _lv 1, _cur 5 and _max 20, and count 40 would give _lv 2, _cur 10
        // and _max 0.
        int lv = 0;
        for (int i = 0; i < TorokkoConst.UNIT_LEVEL.Length; i++)
        {
            if (_count >= TorokkoConst.UNIT_LEVEL[i]) { lv = i; }
            else { break; }
        }
        // _cur is counted from the start of the current level. A count below UNIT_LEVEL[0] leaves
        // lv at 0 and makes _cur negative.
        _cur = _count - TorokkoConst.UNIT_LEVEL[lv];
        // The top index has no next threshold, so _max is 0 there. Callers that divide _cur by
        // _max to draw progress have to handle that case.
        if (lv == TorokkoConst.UNIT_LEVEL.Length - 1) { _max = 0; }
        else { _max = TorokkoConst.UNIT_LEVEL[lv + 1] - TorokkoConst.UNIT_LEVEL[lv]; }
        // Unlike CalculateLevelByCount, a count of 0 isn't special-cased here, so the two agree
        // only for nonzero counts.
        _lv = lv;
    }

    /// <summary>
    /// デバック専用マップかどうか
    /// </summary>
    /// <param name="mapId"></param>
    /// <returns></returns>
    public static bool IsDebugMap(uint mapId)
    {
        // The map id is expected to exist in MasterMap. If Get returns null, reading battleKind
        // throws NullReferenceException.
        MasterMap.MasterMapData masterMapData = MasterMap.Get(mapId.ToString());
        // Only the DEBUG battle kind counts. The stored value is compared with the enum cast to
        // uint.
        return masterMapData.battleKind == (uint)eBattleKind.DEBUG;
    }
}
