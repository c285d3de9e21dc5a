using System;

namespace ASBattleMasterData
{
    /// <summary>
    /// アビリティID
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("StyleCop.CSharp.MaintainabilityRules"
        , "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName"
        , Justification = "Reviewed. Suppression is OK here.")]
    public enum AbilityID : uint
    {
        /// <summary>
        /// なし
        /// </summary>
        NONE = 0,

        /// <summary>
        /// HP+5%
        /// </summary>
        HP_5RATE_UP = 1,

        /// <summary>
        /// 攻撃力+5%
        /// </summary>
        ATK_5RATE_UP = 2,

        /// <summary>
        /// 防御力+5%
        /// </summary>
        DEF_5RATE_UP = 3,

        /// <summary>
        /// 攻撃力+10%、HP-10%
        /// </summary>
        ATK_10RATE_UP_HP_10RATE_DOWN = 4,

        /// <summary>
        /// 攻撃力+10%、防御力-10%
        /// </summary>
        ATK_10RATE_UP_DEF_10RATE_DOWN = 5,

        /// <summary>
        /// HP+10%、防御力-10%
        /// </summary>
        HP_10RATE_UP_DEF_10RATE_DOWN = 6,

        /// <summary>
        /// 防御力+10%、HP-10%
        /// </summary>
        DEF_10RATE_UP_HP_10RATE_DOWN = 7,

        /// <summary>
        /// コマンド使用する時、相手のシールド時ダメージ軽減-10%
        /// </summary>
        USE_MY_ATTACK_ENEMY_SHIELD_DAMAGE_CUT_10RATE_DOWN = 8,

        /// <summary>
        /// コマンド使用する時、自分のシールド時ダメージ軽減+10%
        /// </summary>
        USE_MY_SHIELD_DAMAGE_CUT_10RATE_UP = 9,

        /// <summary>
        /// コマンド使用する時、回復力+10%
        /// </summary>
        USE_MY_HEAL_POWER_10RATE_UP = 10,

        /// <summary>
        /// コマンド使用する時、加速力+10%
        /// </summary>
        USE_MY_ATTACK_BOOST_POWER_10RATE_UP = 11,

        /// <summary>
        /// Obsolete with error=false only raises a compiler warning. The member still compiles and
        /// its value 12 stays reserved, so do not reuse it.
        /// </summary>
        [System.Obsolete("非推奨", false)]
        AFTER_USE_MY_DASH_GET_1SEC_TEAMMATE_DAMAGE_5RATE_UP = 12,

        /// <summary>
        /// Warning-only obsolete member; keep value 13 reserved so stored or transmitted numbers
        /// keep their meaning.
        /// </summary>
        [System.Obsolete("非推奨", false)]
        AFTER_USE_MY_BRAKE_GET_1SEC_TEAMMATE_DAMAGE_5RATE_UP = 13,

        /// <summary>
        /// Warning-only obsolete member holding value 14. Values 15 and 17 are unassigned, so
        /// casting those numbers gives an unnamed AbilityID.
        /// </summary>
        [System.Obsolete("非推奨", false)]
        AFTER_USE_MY_ENERGY_BOMB_GET_1SEC_TEAMMATE_DAMAGE_5RATE_UP = 14,

        /// <summary>
        /// 宝を持つ場合、ダメージ軽減+2%
        /// </summary>
        WHEN_KEEP_TREASURE_GET_DAMAGE_CUT_2RATE_UP = 16,

        /// <summary>
        /// 宝を持たない場合、ダメージ軽減+2%
        /// </summary>
        WHEN_NON_TREASURE_GET_DAMAGE_CUT_2RATE_UP = 18,

        /// <summary>
        /// HP 80%以上の時、味方ダメージ+10%
        /// </summary>
        WHEN_MY_HP_MORE_THAN80_GET_DAMAGE_10RATE_UP = 19,

        /// <summary>
        /// HP 80%以上の時、ダメージ軽減+2%
        /// </summary>
        WHEN_MY_HP_MORE_THAN80_GET_DAMAGE_CUT_2RATE_UP = 20,

        /// <summary>
        /// HP 20%以下の時、味方ダメージ+10%
        /// </summary>
        WHEN_MY_HP_LESS_THAN20_GET_DAMAGE_10RATE_UP = 21,

        /// <summary>
        /// HP 20%以下の時、ダメージ軽減+2%
        /// </summary>
        WHEN_MY_HP_LESS_THAN20_GET_DAMAGE_CUT_2RATE_UP = 22,

        /// <summary>
        /// 自身のコマンドボット命中（シールド以外何でもよい）時、次5秒間???に予定
        /// </summary>
        [System.Obsolete("非推奨", false)]
        WHEN_USE_MY_ATTACK_HIT_GET_2SEC_TEAMMATE_DAMAGE_5RATE_UP = 23,

        /// <summary>
        /// 自身のコマンドボット命中（シールド以外何でもよい）時、次5秒間ダメージ軽減+2%
        /// </summary>
        WHEN_USE_MY_ATTACK_HIT_GET_2SEC_DAMAGE_CUT_2RATE_UP = 24,

        /// <summary>
        /// 味方ボットのコマンド攻撃命中時(味方シールド程度はOKにする)、次2秒間、自身与ダメ+10%
        /// </summary>
        WHEN_USE_TEAMMATE_ATTACK_HIT_GET_2SEC_DAMAGE_10RATE_UP = 25,

        /// <summary>
        /// 味方ボットのコマンド攻撃命中時(味方シールド程度はOKにする)、次2秒間、自身ダメ軽減+1%
        /// </summary>
        WHEN_USE_TEAMMATE_ATTACK_HIT_GET_2SEC_DAMAGE_CUT_1RATE_UP = 26,

        /// <summary>
        /// 自身のシールドブレイク命中時、次5秒間TM 与ダメ+5%
        /// </summary>
        [System.Obsolete("非推奨", false)]
        WHEN_USE_MY_SHIELD_BREAK_HIT_GET_2SEC_TEAMMATE_DAMAGE_5RATE_UP = 27,

        /// <summary>
        /// 自身のシールドブレイク命中時、次5秒間ダメージ軽減+2%
        /// </summary>
        WHEN_USE_MY_SHIELD_BREAK_HIT_GET_2SEC_DAMAGE_CUT_2RATE_UP = 28,

        /// <summary>
        /// 自身シールドの命中(防御？失敗？)で反撃した時、次5秒間【TM】与ダメ+5%
        /// </summary>
        [System.Obsolete("非推奨", false)]
        WHEN_USE_MY_SHIELD_SUCCESS_GET_2SEC_TEAMMATE_DAMAGE_5RATE_UP = 29,

        /// <summary>
        /// 自身シールドの命中(防御？失敗？)で反撃した時、次5秒間ダメージ軽減+2%
        /// </summary>
        WHEN_USE_MY_SHIELD_SUCCESS_GET_2SEC_DAMAGE_CUT_2RATE_UP = 30,

        /// <summary>
        /// 味方ボットのコマンド防御・成功時(味方シールド程度はOKにする)、次2秒間自身与ダメ+10%
        /// </summary>
        WHEN_USE_TEAMMATE_SHIELD_SUCCESS_GET_2SEC_DAMAGE_10RATE_UP = 31,

        /// <summary>
        /// 味方ボットのコマンド防御・成功時(味方シールド程度はOKにする)、次2秒間自身ダメ軽減+1%
        /// </summary>
        WHEN_USE_TEAMMATE_SHIELD_SUCCESS_GET_2SEC_DAMAGE_CUT_1RATE_UP = 32,

        /// <summary>
        /// 敵ボットのコマンド防御・失敗時、次2秒間相手の与ダメ-10%
        /// </summary>
        WHEN_USE_ENEMY_SHIELD_SUCCESS_GET_2SEC_DAMAGE_10RATE_UP = 33,

        /// <summary>
        /// MSコマアン-全伝(自身のコマンドがすべて使えない状態になった？）時、次5秒間【TM】与ダメ+5%
        /// </summary>
        [System.Obsolete("非推奨", false)]
        WHEN_MY_COMMAND_ALL_COOLTIME_GET_TEAMMATE_DAMAGE_5RATE_UP = 34,

        /// <summary>
        /// MSコマアン-全伝(自身のコマンドがすべて使えない状態になった？）時、次5秒間ダメージ軽減+2%
        /// </summary>
        WHEN_MY_COMMAND_ALL_COOLTIME_GET_DAMAGE_CUT_2RATE_UP = 35,

        /// <summary>
        /// 敵ボットの攻撃命中時、次2秒間、相手の与ダメ-10%
        /// </summary>
        WHEN_USE_ENEMY_ATTACK_HIT_GET_2SEC_DAMAGE_10RATE_UP = 36,

        /// <summary>
        /// 敵ボットの攻撃命中時、次2秒間、相手の与ダメ-1%
        /// </summary>
        WHEN_USE_ENEMY_ATTACK_HIT_GET_2SEC_DAMAGE_CUT_1RATE_UP = 37,

        /// <summary>
        /// コマンド防御・成功時、自分の防御以外のスキルのクールタイム-20%
        /// </summary>
        WHEN_USE_MY_SHIELD_SUCCESS_GET_COOLTIME_CUT_20RATE = 38,

        /// <summary>
        /// コマンド防御・失敗（シールドブレイクされた）時、自分の防御以外のスキルのクールタイム-20%
        /// </summary>
        WHEN_USE_MY_SHIELD_BREAK_HIT_GET_COOLTIME_CUT_20RATE = 39,

        /// <summary>
        /// 通常攻撃に毒のアビリティを付与
        /// </summary>
        ENCHANTMENT_POSION_NORMAL_ATTACK = 40,

        /// <summary>
        /// 通常攻撃に痺れのアビリティを付与
        /// </summary>
        ENCHANTMENT_PARALYSIS_NORMAL_ATTACK = 41,

        //--------------- ボット戦用の実装!! 2013/12/08

        /// <summary>
        /// 自身が1/2の割合で毒状態になる
        /// </summary>
        RESIST_POISON_50 = 1000001,
        /// <summary>
        /// 自身が1/2の割合で痺れ状態になる
        /// </summary>
        RESIST_PARALYSIS_50 = 1000002,
        /// <summary>
        /// 自身が1/2の割合でアイスクラック状態になる
        /// </summary>
        RESIST_ICECRACK_50 = 1000003,

        /// <summary>
        /// 自身が毒状態の時、敵のダメージが1.5倍になる
        /// </summary>
        WHEN_ENEMY_STATUS_POISON_GET_DAMAGE_50RATE_UP = 1000011,
        /// <summary>
        /// 自身が痺れ状態の時、敵のダメージが1.5倍になる
        /// </summary>
        WHEN_ENEMY_STATUS_PARALYSIS_GET_DAMAGE_50RATE_UP = 1000012,
        /// <summary>
        /// 自身がアイスクラック状態の時、敵のダメージが1.5倍になる
        /// </summary>
        WHEN_ENEMY_STATUS_ICECRACK_GET_DAMAGE_50RATE_UP = 1000013,

        /// <summary>
        /// HPの残量が1になる
        /// </summary>
        STRADDLE_HP_1 = 1000501,


        // Character実装部分

        /// <summary>
        /// 宝を持つ場合、ダメージ10%アップ
        /// </summary>
        WHEN_KEEP_TREASURE_GET_DAMAGE_10RATE_UP = 1000502,

        /// <summary>
        /// 宝を持つ場合、ダメージ5%軽減
        /// </summary>
        WHEN_KEEP_TREASURE_GET_DAMAGE_CUT_5RATE_UP = 1000503,

        /// <summary>
        /// 宝を持たない場合、ダメージ10%アップ
        /// </summary>
        WHEN_NON_TREASURE_GET_DAMAGE_10RATE_UP = 1000504,

        /// <summary>
        /// 宝を持たない場合、ダメージ5%軽減
        /// </summary>
        WHEN_NON_TREASURE_GET_DAMAGE_CUT_5RATE_UP = 1000505,

        /// <summary>
        /// 状態異常の場合 ダメージ 20%アップ
        /// </summary>
        WHEN_STATUS_AILMENT_GET_DAMAGE_20RATE_UP = 1000506,

        /// <summary>
        /// 状態異常の場合 ダメージ 10%軽減
        /// </summary>
        WHEN_STATUS_AILMENT_GET_DAMAGE_CUT_10RATE_UP = 1000507,

        /// <summary>
        /// 攻撃した場合 ボットは 与えたダメージの 10%回復する
        /// </summary>
        USE_MY_ATTACK_DAMAGE_10RATE_DRAIN = 1000508,

        /// <summary>
        /// 自分の攻撃でボットを倒す毎に すべてのスキルのクールタイムを解除
        /// </summary>
        WHEN_MY_DAMAGE_KILL_ENEMY_GET_COOLTIME_RESET = 1000509,

        
        /// <summary>
        /// 対象の場合 自分の攻撃でボットを倒す毎に HPを 25% 回復する
        /// </summary>
        WHEN_MY_DAMAGE_KILL_ENEMY_GET_HEAL_HP_25RATE_UP = 1000510,

        /// <summary>
        /// 対象の場合 毎秒HPを1%回復する  1000511
        /// </summary>
        WHEN_KEEP_TREASURE_GET_REGENE = 1000511,

        /// <summary>
        /// 敵から攻撃を受けた時上記のダメージ量を敵に跳ね返す。
        /// </summary>
        USE_ENEMY_ATTACK_DAMAGE_10RATE_REVERSE = 1000512,


        /// <summary>
        /// 対象の場合 受けるシールド攻撃ダメージ10%軽減
        /// </summary>
        WHEN_KEEP_TREASURE_GET_SHIELD_DAMAGE_CUT_15RATE_DOWN = 1000513,

        /// <summary>
        /// 対象の場合 受ける シールド攻撃ダメージ10%軽減
        /// </summary>
        WHEN_NON_TREASURE_GET_SHIELD_DAMAGE_CUT_15RATE_DOWN = 1000514,

        /// <summary>
        /// 対象の場合 受ける シールド攻撃ダメージ10%軽減
        /// </summary>
        WHEN_STATUS_AILMENT_GET_SHIELD_DAMAGE_CUT_25RATE_DOWN = 1000515,


        /// <summary>
        /// 対象の場合 ボット攻撃後 ダメージが10%アップする
        /// </summary>
        USE_ATTACK_COMBO_10RATE_UP = 1000516,

        /// <summary>
        /// 対象の場合 攻撃シールドブレイク成功でHPを5%回復する
        /// </summary>
        WHEN_USE_MY_SHIELD_BREAK_HIT_GET_HEAL_HP_5RATE = 1000517,


        /// <summary>
        /// 対象の場合HPが最大の時　15%ダメージアップ
        /// </summary>
        WHEN_MY_HP_MAX_GET_DAMAGE_15RATE_UP = 1000518,

        /// <summary>
        /// 対象の場合HPが最大の時　ダメージ7.5%軽減
        /// </summary>
        WHEN_MY_HP_MAX_GET_DAMAGE_CUT_7P5RATE_UP = 1000519,

        /// <summary>
        /// 対象の場合HPが20％以下の時　15%ダメージアップ
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN20_GET_DAMAGE_15RATE_UP = 1000520,

        /// <summary>
        /// 対象の場合HPが20％以下の時　ダメージ7.5%軽減
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN20_GET_DAMAGE_CUT_7P5RATE_UP = 1000521,

        /// <summary>
        /// 対象の場合 ボットが宝を持つ 30秒経過後 以降 10%ダメージアップ持つまでの間
        /// </summary>
        WHEN_GET_TREASURE_GET_30SEC_DAMAGE_10RATE_UP = 1000522,

        /// <summary>
        /// 対象の場合 ボットが宝を持つ 一撃のダメージが10%アップ  1000523
        /// </summary>
        WHEN_GET_TREASURE_GET_ONE_ATTACK_DAMAGE_10RATE_UP = 1000523,

        /// <summary>
        /// 対象の場合 ボットが宝を持つ 30秒経過後 以降 ダメージ10%軽減持つまでの間
        /// </summary>
        WHEN_GET_TREASURE_GET_30SEC_DAMAGE_CUT_10RATE_UP = 1000524,

        /// <summary>
        /// 対象の場合 ボットが宝を持つ 最初の一撃目のクリティカルダメージを50%軽減して受ける
        /// </summary>
        WHEN_GET_TREASURE_GET_INVALID_DAMAGE_ONCE = 1000525,
    
        /// <summary>
        /// 対象の場合 ボットが宝を持つ 宝を持って最初の一撃目のベクターダメージを50%軽減して受ける
        /// </summary>
        WHEN_GET_TREASURE_GET_INVALID_VECTOR_DAMAGE_ONCE = 1000526,


        //③ リスタート中以下を維持


        /// <summary>
        /// リスタート時 復活時から 30秒以内 与ダメージが10%アップ
        /// </summary>
        WHEN_RESTART_GET_30SEC_DAMAGE_10RATE_UP = 1000527,

        /// <summary>
        /// リスタート時 復活時から 最初一撃のダメージがが%10%アップ  1000528
        /// </summary>
        WHEN_RESTART_GET_ONE_ATTACK_DAMAGE_10RATE_UP = 1000528,

        /// <summary>
        /// リスタート時 復活時 から 30秒以内 与ダメージが10%ダウン
        /// </summary>
        WHEN_RESTART_GET_30SEC_DAMAGE_CUT_10RATE_UP = 1000529,

        /// <summary>
        /// リスタート時 復活時 から 30秒以内最初の一撃目のクリティカルダメージを50%軽減して受ける 無効シールド
        /// </summary>
        WHEN_RESTART_GET_INVALID_DAMAGE_ONCE = 1000530,

        /// <summary>
        /// リスタート時  復活時 から 30秒以内ベクターダメージを75%軽減して受ける 
        /// </summary>
        WHEN_RESTART_GET_INVALID_VECTOR_DAMAGE_ONCE = 1000531,

        //3⃣ 状態異常を受けた状態ではない

        /// <summary>
        /// ボットが状態異常を受けた状態ではない 状態異常を受けた状態ではない場合から 30秒以内 与ダメージが10%アップ
        /// </summary>
        WHEN_GET_STATUS_AILMENT_GET_30SEC_DAMAGE_10RATE_UP = 1000532,

        /// <summary>
        /// ボットが状態異常を受けた状態ではない 状態異常を受けた状態ではない場合から 30秒以内 与ダメージが10%アップ
        /// </summary>
        WHEN_GET_STATUS_AILMENT_GET_30SEC_DAMAGE_CUT_10RATE_UP = 1000533,

        //4⃣ボットが宝を持っている（状態異常を受けた状態ではない）

        /// <summary>
        /// 対象の場合 ボットが宝を持ってい状態異常を受けた状態ではない 宝を持って30秒経過ボットが宝を持ってい状態異常を受けた状態ではない以降 受けるシールド攻撃ダメージ15%軽減
        /// </summary>
        WHEN_GET_TREASURE_GET_30SEC_SHIELD_DAMAGE_CUT_15RATE_DOWN = 1000534,

        //4⃣リスタートを持っている（宝を持っている状態異常を受けた状態ではない）

        /// <summary>
        /// 対象の場合 リスタート宝を持っている1状態異常を受けた状態ではない 復活時30秒以内 受けるシールド攻撃ダメージ15%軽減
        /// </summary>
        WHEN_RESTART_GET_30SEC_SHIELD_DAMAGE_CUT_15RATE_DOWN = 1000535,

        //4⃣状態異常を受けた状態ではた状態ではない（宝を持っている）
        /// <summary>
        /// 対象の場合　状態異常を受けた状態ではた状態ではない状態異常を受けた状態ではた状態ではない30秒以内 受けるシールド攻撃ダメージ15%軽減
        /// </summary>
        WHEN_GET_STATUS_AILMENT_GET_30SEC_SHIELD_DAMAGE_CUT_15RATE_DOWN = 1000536,

        //⑤HPが25%以下の時ダメージが15%アップ

        /// <summary>
        /// 対象の場合　状態異常を受けた状態ではたHPが25%以下の時状態異常を受けた状態ではた状態ではない30秒以内 与ダメージが15%アップ
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN_25RATE_GET_30SEC_DAMAGE_15RATE_UP = 1000537,

        /// <summary>
        /// 対象の場合　HPが25%以下の時状態異常を受けた状態ではた状態ではない一撃のダメージが15%アップ
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN_25RATE_GET_ONE_ATTACK_DAMAGE_15RATE_UP = 1000538,

        /// <summary>
        /// 対象の場合　HPが25%以下の時状態異常を受けた状態ではた状態ではない30秒以内 またHPが25％以下になっていない状態で30秒経過していれば以降 受けるダメージが15％軽減
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN_25RATE_GET_30SEC_DAMAGE_CUT_15RATE_UP = 1000539,

        /// <summary>
        /// 対象の場合　HPが25%以下の時30秒以内最初の一撃目のクリティカルダメージを50%軽減して受ける　CoolTime
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN_25RATE_GET_INVALID_DAMAGE_ONCE = 1000540,

        /// <summary>
        /// 対象の場合　HPが25%以下の時　HPが25%以下の時30秒以内ベクターダメージを75%軽減して受ける
        /// </summary>
        WHEN_MY_HP_NOT_GREATER_THAN_25RATE_GET_INVALID_VECTOR_DAMAGE_ONCE = 1000541,



        /// <summary>
        /// ボットが攻撃を与えた時、50％の確率で3倍のダメージを与える
        /// </summary>
        WHEN_GIVE_DAMAGE_RANDOM_GET_DAMAGE_50RATE_UP = 1000542,

        /// <summary>
        /// ボットが攻撃を受けた時、25％の確率でHP奪小回復する
        /// </summary>
        WHEN_RECEIVE_DAMAGE_RANDOM_GET_HEAL_FOR_25RATE_OF_DAMAGE = 1000543,

        /// <summary>
        /// ボットが攻撃を与えた時、コンボ最終のダメージを50%アップする
        /// </summary>
        WHEN_FIRST_ATTACK_GET_ATTACK_DAMAGE_50RATE_UP = 1000544,

        /// <summary> 
        /// ボットが状態異常になった時100%の確率で回復する
        /// </summary>
        RESIST_STATUS_AILMENT = 1000545,

        /// <summary> 
        /// ボットが攻撃をシールドでブレイクした時、25％の確率で敵のバフを削除する
        /// </summary>
        WHEN_MY_SHIELD_BREAK_HIT_RANDOM_GET_REMOVE_ENEMY_BUFF = 1000546,

        /// <summary> 
        /// ボットが宝を持った時、HPを25%回復する
        /// </summary>
        WHEN_GET_TREASURE_GET_RECOVERY_HP_25RATE = 1000547,

        /// <summary> 
        /// ボットが宝を持った時、ゴールの200m手前で、50%だけ最大時間の30秒間、30%ダメージを上げる
        /// </summary>
        WHEN_200METERS_TO_GOAL_GET_30SEC_DAMAGE_20RATE_UP = 1000548,

        ANTI_DEBUFF = 1000549,
        CHARM_DAMAGE_REDUCTION_MY_TEAM_RETURN_TO_BASE_MUCH_75_RATE_4P = 1000550,
        CHARM_DAMAGE_REDUCTION_MY_TEAM_RETURN_TO_SUB_4P = 1000551,
        CHARM_DAMAGE_REDUCTION_THANKS_TO_DEFENSE_SUCCESS_4P = 1000552,
        CHARM_DAMAGE_REDUCTION_UNTIL_MY_HP_25_RATE_4P = 1000553,
        CHARM_DAMAGE_REDUCTION_UNTIL_RECIEVE_DAMAGE_1P = 1000554,
        CHARM_DAMAGE_REDUCTION_WHEN_MY_HP_25_RATE_4P = 1000555,
        CHARM_DAMAGE_REDUCTION_WHEN_MY_TEAM_GET_TREASURE_4P = 1000556,
        CHARM_DAMAGE_REDUCTION_WHEN_REBORN_ASH_4P = 1000557,
        CHARM_DEFENSE_SEAL_KAI_4P = 1000558,
        CHARM_DEFENSE_SEAL_WHEN_STATUS_AILMENT_KAI_4P = 1000559,
        CHARM_DEFENSE_UP_UNTIL_MY_HP_25_RATE_4P = 1000560,
        CHARM_DEFENSE_UP_WHEN_ENEMY_TEAM_GET_TREASURE_4P = 1000561,
        CHARM_DEFENSE_UP_WHEN_GET_STATUS_AILMENT_4P = 1000562,
        CHARM_DEFENSE_UP_WHEN_GET_STATUS_AILMENT_ALL_TEAM = 1000563,
        CHARM_DEFENSE_UP_WHEN_MAX_HP_ONLY_4P = 1000564,
        CHARM_DEFENSE_UP_WHEN_MY_HP_25_RATE_4P = 1000565,
        CHARM_DEFENSE_UP_WHEN_MY_HP_NOT_GREATER_2_RATE_4P = 1000566,
        CHARM_DEFENSE_UP_WHEN_MY_TEAM_GET_TREASURE_4P = 1000567,
        CHARM_DEFENSE_UP_WHEN_REBORN_ASH_4P = 1000568,
        CHARM_DEFENSE_UP_WHEN_WE_MOVE = 1000569,
        CHARM_DEFENSE_UP_WHEN_WE_MOVE_4P = 1000570,
        CHARM_DEFENSE_UP_WHILE_MY_TEAM_HOLD_TREASURE_4P = 1000571,
        CHARM_DROP_ITEM_AFTER_SECOND_TIEM_1P = 1000572,
        CHARM_DROP_ITEM_WHEN_REBORN_ASH_4P = 1000573,
        CHARM_EXTEND_TRANSMIT_EFECT_HOUR_4P = 1000574,
        CHARM_EXTEND_TRANSMIT_SUPPLY_HOUR_4P = 1000575,
        CHARM_GR_BOND_COMMAND_1P = 1000576,
        CHARM_HP_REGENE_UP_1P = 1000577,
        CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_ENEMY_TEAM_GET_TREASURE_1P = 1000578,
        CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_GET_STAT_AILMENT_ALL_TEAM_1P = 1000579,
        CHARM_IGNORE_DEFENSE_15_PERCENT_WHEN_MY_TEAM_GET_TREASURE_1P = 1000580,
        CHARM_IGNORE_DEFENSE_WHEN_GET_STATUS_AILMENT_4P = 1000581,
        CHARM_IGNORE_DEFENSE_WHEN_GET_TREASURE_4P = 1000582,
        CHARM_IGNORE_DEFENSE_WHEN_REBORN_ASH_4P = 1000583,
        CHARM_INCREASE_INHIBIT_4P = 1000584,
        CHARM_INHIBIT_UP_MULTIPLE_TIMES_4P = 1000585,
        CHARM_LEVEL_START_LEVEL_DOUBLE_1P = 1000586,
        CHARM_MOB_POWER_UP_UNTIL_MY_HP_25_RATE_4P = 1000587,
        CHARM_MOB_POWER_UP_WHEN_MAX_HP_ONLY_4P = 1000588,
        CHARM_MOB_POWER_UP_WHEN_MY_HP_25_RATE_4P = 1000589,
        CHARM_MOB_POWER_UP_WHEN_MY_TEAM_GET_TREASURE_4P = 1000590,
        CHARM_MOB_POWER_UP_WHEN_REBORN_ASH_4P = 1000591,
        CHARM_MOB_POWER_UP_WHEN_WE_MOVE_4P = 1000592,
        CHARM_RECOVER_ABILITY_COMMAND_4P = 1000593,
        CHARM_RECOVER_ABILITY_CUT_OFF_4P = 1000594,
        CHARM_RECOVER_ABILITY_WHEN_GET_POINT_4P = 1000595,
        CHARM_REGENERATION_WHEN_MY_HP_25_RATE_4P = 1000596,
        CHARM_REGENERATION_WHEN_MY_TEAM_GET_TREASURE_4P = 1000597,
        CHARM_REGENERATION_WHEN_REBORN_ASH_4P = 1000598,
        CHARM_RESEPTION_BACK_4P = 1000599,
        CHARM_RESEPTION_HEAL_UP_4P = 1000600,
        CHARM_SHIMMERING_SHIELD_IN_ATTACK_4P = 1000601,
        CHARM_SKILL_DENY_STAT_AILMENT_ALL_ENEMY_1P = 1000602,
        CHARM_STRENGTH_DOUBLE_WHEN_ATACK_SUCCESS_1P = 1000603,
        CHARM_STRENGTH_DOUBLE_WHEN_ENEMY_TEAM_GET_TREASURE_4P = 1000604,
        CHARM_STRENGTH_DOUBLE_WHEN_GET_STATUS_AILMENT_4P = 1000605,
        CHARM_STRENGTH_DOUBLE_WHEN_GET_STATUS_AILMENT_ALL_TEAM = 1000606,
        CHARM_STRENGTH_DOUBLE_WHEN_MY_HP_25_RATE_4P = 1000607,
        CHARM_STRENGTH_DOUBLE_WHEN_MY_HP_NOT_GREATER_2_RATE_4P = 1000608,
        CHARM_STRENGTH_DOUBLE_WHEN_MY_TEAM_GET_TREASURE_4P = 1000609,
        CHARM_STRENGTH_DOUBLE_WHEN_REBORN_ASH_4P = 1000610,
        CHARM_STRENGTH_DOUBLE_WHEN_RETURN_TO_BASE_200_1P = 1000611,
        CHARM_STRENGTH_DOUBLE_WHILE_MY_TEAM_HOLD_TREASURE_4P = 1000612,
        CHARM_TRANSMIT_HIT_4P = 1000613,
        CHARM_TRANSMIT_SUPPLY_UP_4P = 1000614,
        CHARM_UNDEFENSED_STAT_AILMENT_ALL_ENEMY_1P = 1000615,
        CHARM_UNSEAL_ABILITY_WHEN_REBORN_ASH_4P = 1000616,
        CHARM_WEAK_DAMAGE_STAT_AILMENT_ALL_ENEMY_1P = 1000617,
        CITY_COMBAT_COMMAND_PLAYER1 = 1000618,
        CITY_COMBAT_COMMAND_PLAYER2 = 1000619,
        CITY_COMBAT_COMMAND_PLAYER3 = 1000620,
        CITY_COMBAT_COMMAND_PLAYER4 = 1000621,
        COMBAT_TRAINING_COMBAT_COMMAND = 1000622,
        COMBAT_TRAINING_TEAM = 1000623,
        FEI_MAD = 1000624,
        IMPACT_COUNTER = 1000625,
        INCREASED_ITEM_DROP_RATE = 1000626,
        INCREASED_ITEM_DROP_RATE_POSSES_TREASURE = 1000627,
        INCREASED_ITEM_DROP_RATE_UNTIL_REBORN_ASH = 1000628,
        INCREASED_ITEM_RARITY = 1000629,
        INCREASED_MATERIAL = 1000630,
        IVSA_A1_09_BATU_20170414 = 1000631,
        IVSA_A1_21_UBATERU_20170414 = 1000632,
        MORI_NO_KENJA = 1000633,
        REAKUTO_BOUTOU = 1000634,
        RETURN_TO_BASE_HP_REGENE = 1000635,
        SWITCH_FIGHTER_FORMATION = 1000636,
        SWITCH_GUNNER_FORMATION = 1000637,
        SWITCH_MAGICIAN_FORMATION = 1000638,
        SWITCH_RANGER_FORMATION = 1000639,
        TREASURE_GUARD_HEAL = 1000640,
        WILD_BEAK_TEAM = 1000641,
    }
}
