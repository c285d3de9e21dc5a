namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// receiveTeamInfoInstanceArray の用途別スロット番号。
    /// </summary>
    public enum ReceiveTeamInfo
    {
        AreaMaker = 0,  // 投擲先エリアのターゲット
    }
}
