/// <summary>
/// チュートリアル状態.
/// </summary>
public enum eTutorialState : int
{
    /// <summary>
    /// Values are spaced with gaps so states can be compared by size; Gacha1End to Gacha4End are
    /// consecutive at 80 to 83.
    /// </summary>
    None = 0,
    UserRegist = 10, // ユーザー登録
    DownloadEnd = 20, // ダウンロード完了
    Tutorial1TeamCreate = 24, // チーム作成
    Tutorial5 = 70, // チュートリアル5
    Gacha1End = 80, //ガチャ1回目を引いた後
    Gacha2End = 81, //ガチャ2回目を引いた後
    Gacha3End = 82, //ガチャ3回目を引いた後
    Gacha4End = 83, //ガチャ4回目を引いた後
    TutorialEnd = 100 //チュートリアル終了
}
