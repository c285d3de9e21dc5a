namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// チームオーダークラス.
    /// ゲーム画面に運ばれるオーダー(チームIDと番号)
    /// </summary>
    public class TeamCtrlOrder
    {
        /// <summary>
        /// チームID.
        /// </summary>
        public ulong teamId;

        /// <summary>
        /// 番号.
        /// </summary>
        public int number;

        /// <summary>
        /// 横軸.
        /// </summary>
        public double posZ;
    }
}
