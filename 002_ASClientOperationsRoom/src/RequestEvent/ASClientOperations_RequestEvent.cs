namespace ASClientOperations.Room.RequestEvent
{
    /// <summary>
    /// フレーズの種別
    /// </summary>
    public enum PhraseType
    {
        NONE = 0,
        /// <summary>
        /// Zero is NONE, so an unset phrase type is neither a stamp nor a phrase.
        /// </summary>
        STAMP = 1,           //スタンプ
        COMMAND_PHRASE = 2,  //通常フレーズ
    }

    /// <summary>
    /// 再戦コマンドを押した結果の列挙
    /// </summary>
    public enum RematchState
    {
        NONE = 0,       //通常
        THINKING = 1,   //リクエスト送信完了し、楽しく思考している状態
        /// <summary>
        /// OK needs every member's request accepted; any other outcome ends as NG.
        /// </summary>
        OK = 2,         //メンバー全員のリクエストが受理された状態
        NG = 3,         //OKにならなかったら NG！失敗！
        TO_RESULT = 4,  //リザルト画面へ
        Disconnect = 5
    }
}
