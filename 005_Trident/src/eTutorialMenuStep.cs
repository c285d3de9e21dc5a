/// <summary>
/// チュートリアルメニューステップ.
/// </summary>
public enum eTutorialMenuStep : int
{
    /// <summary>
    /// Steps are declared in play order and numbered implicitly, so a new step inserted mid-list
    /// renumbers every later step; Finished must stay last.
    /// </summary>
    None = 0,
    First,
    UserRegist,        // ユーザー登録
    Download,          // ダウンロード
    Town_1_1,
    Town_1_2,
    DungeonList_1,
    DungeonInfo_1_1,
    TeamSelect,
    CharaSelect_1_1_Select,
    CharaSelect_1_1,
    CharaSelect_1_2_Select,
    CharaSelect_1_2,
    CharaSelect_1_3,
    Grouping_1_1,
    Grouping_1_2,
    FreePlay_1_5,
    FreePlay_2,
    DungeonListEnd,
    Town_6_1,
    Town_6_2,
    Town_6_3,
    Gacha_1_1,
    Gacha_1_2,
    Gacha_1_3,
    Gacha_1_4,
    Gacha_1_5,
    Gacha_2_1,
	Gacha_2_2,
	Gacha_2_3,
	Gacha_3_1,
	Gacha_3_2, 
	Gacha_3_3,
	Gacha_4_1,
	Gacha_4_2, 
	Gacha_4_3,
	Gacha_4_4,
	Gacha_End_1,
	Gacha_End_2,
	Town_End_1,
	Town_End_2,

	/// <summary>
	/// Finished marks the end of the tutorial; comparisons against it depend on its being the
	/// largest value.
	/// </summary>
	Finished,

	/// <summary>
	/// Names for existing steps; they take no value of their own so Finished stays the largest.
	/// </summary>
	DungeonInfo_2 = DungeonInfo_1_1,
	Battle_1 = FreePlay_1_5,

}
