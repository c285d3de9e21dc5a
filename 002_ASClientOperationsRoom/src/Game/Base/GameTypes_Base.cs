using ASBattleMasterData;


namespace ASClientOperations.Room.Game.Base
{
    // =========================================
    // @brief  当たり判定の形状        
    public enum CollisionType : byte
    {
        /// <summary>
        /// NONE through CYLINDER take the implicit values 0 to 4; PLANE is fixed at 10, so new
        /// shapes inserted before it shift the earlier values but not PLANE's.
        /// </summary>
        NONE,           //!< 無し
        RECTANGLE,      //!< 四角形
        SPHERE,         //!< 球
        CAPSULE,        //!< カプセル
        CYLINDER,       //!< 円柱
        PLANE = 10,     //!< 平面
    }

    // =========================================
    // @brief  アビリティデータ
    public struct AbilityData
    {
        /// <summary>
        /// Holds the same pair of values as EventAbilityData, but as a value type with no
        /// serialization of its own.
        /// </summary>
        public byte mAbilityNumber;         // ナンバー番号
        public AbilityID mAbilityId;        // 技ID
    }

    // =========================================
    // @brief  当たり判定対象カテゴリー
    public enum AttributeKind : byte
    {
        /// <summary>
        /// attrKind in the player record is sent as one byte.
        /// </summary>
        NONE = 0,         //!< 属性無し
        FIRE = 1,         //!< 炎
        WATER = 2,        //!< 水
        WOOD = 3,         //!< 木
    }

    // =========================================
    // @brief  AABB(axis-aligned bounding box)
    public struct AABB
    {
        /// <summary>
        /// Vector3 comes from outside this namespace; min and max are expected to hold the lower
        /// and upper corners of the box.
        /// </summary>
        public Vector3 min;       //!< 最小値
        public Vector3 max;       //!< 最大値
    }

    // =========================================
    // @brief  極友のコマンド予約のためのセットデータ
    public struct CommandObjectReservationSetData
    {
        /// <summary>
        /// Gathers the values needed to schedule a command object; the countdown is in
        /// milliseconds, so 1500 means a 1.5-second delay.
        /// </summary>
        public uint commandObjectReservationIndex;      //!< コマンドオブジェクトの予約インデックス
        public uint commandObjectIndex;                 //!< コマンドオブジェクトのインデックス
        public int countdownMs;                         //!< 発動までのカウントダウン(ミリ秒)
        public ulong activateTeamId;                    //!< 誰が発動したか
        public ActivateType activateType;               //!< 発動タイプ
    }

    // =========================================
    // @brief   アクション情報
    // @date     2014.08.08
    public enum ActionId : ushort
    {
        /// <summary>
        /// Values run in sequence from 0 to 18 and are used as identifiers, so new entries go at
        /// the end.
        /// </summary>
        ATTACK_COUNT                  = 0,     //!< 攻撃した回数
        SUCCESS_ATTACK_COUNT          = 1,     //!< 攻撃に成功した回数
        SHIELD_COUNT                  = 2,     //!< シールド
        SUCCESS_SHIELD_COUNT          = 3,     //!< シールドに成功した回数
        SHIELD_BREAK_COUNT            = 4,     //!< シールドブレイク
        SUCCESS_SHIELD_BREAK_COUNT    = 5,     //!< シールドブレイクに成功した回数
        GIVE_DAMAGE_COUNT             = 6,     //!< 与えたダメージ数
        RECEIVE_DAMAGE_COUNT          = 7,     //!< 受けたダメージ数
        UNIQUE_COMMAND_COUNT          = 8,     //!< ユニークコマンド回数
        GIMMICK_CORRESPONDENCE        = 9,	//!< ギミック対応数
        MAX_GIVE_DAMAGE               = 10,	//!< 与えた最大ダメージ
        GOAL_RANKING                  = 11,	//!< なん位でゴールしたか
        TREASURE_GOAL                 = 12,	//!< 宝を持ってゴールした
        RETIRE_COUNT                  = 13,	//!< リタイアの回数
        DEFEATED_ENEMY_COUNT          = 14,	//!< 倒した敵の数
        TREASURE_DEPRIVED_COUNT       = 15,	//!< 宝を奪われた回数
        TREASURE_GET_COUNT            = 16,	//!< 宝を手に入れた回数
        DAMAGE_CUT_COUNT              = 17,	//!< 与えたダメージをカットされた回数
        EVENT_BOSS_GOAL_COUNT         = 18,	//!< 子ボスゴールカウントイベントでのゴール回数
    };

    // =========================================
    // @brief  活性発動タイプ
    public enum ActivateType : byte 
    {
        /// <summary>
        /// Implicit values 0 to 4 in declaration order; reordering these entries changes what each
        /// byte value means.
        /// </summary>
        NONE,   //!< 無し
        BREAK,  //!< 特殊ブロックから引き起こし
        OBJ,    //!< 他のギミックから引き起こし
        TEAM_HIT,   //!< チームにぶつかって引き起こし
        TEAM_LEAVE, //!< チームから外れた時に引き起こし
    }
}
