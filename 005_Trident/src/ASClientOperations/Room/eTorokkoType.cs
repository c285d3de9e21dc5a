namespace ASClientOperations.Room {
    /// <summary>
    /// @brief ゲーム同期で届くトロッコ(ルーム)の状態
    /// </summary>
    public enum eTorokkoType : byte {
        // 0 is the state before any sync arrives (GameCtrlLogic starts from 0, not prepared)
        PREPARATION_COMPLETE = 1,
    }
}
