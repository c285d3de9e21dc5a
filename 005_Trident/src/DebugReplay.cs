/// <summary>
/// Debug IMGUI button that loads a stored replay file, starts a replay battle and then removes
/// itself.
/// </summary>
public class DebugReplay : UnityEngine.MonoBehaviour
{
    private void PlayReplay()
    {
        #region デフォルトリプレイ

        ulong battleId = 2074;
        ulong teamId = 1000212uL;
        ulong userId = 10000207uL;

        #endregion

        // The file name comes from battleId; ReadAllBytes throws if the file is absent under
        // StreamingAssets/DebugReplay.
        string replayTestMasterDataPath = UnityEngine.Application.streamingAssetsPath + "/DebugReplay/" + battleId + ".rep";
        var replayLoadData = System.IO.File.ReadAllBytes(replayTestMasterDataPath);

        var data =
            new ReplayBattleData()
            .SetBattleId(battleId)
            .SetRoomType(eBattleRoomType.Solo)
            .SetReplayVersion(8)
            .SetReplayData(replayLoadData)
            .SetTeamId(teamId)
            .SetUserId(userId);

        // The battle data reaches the next scene through the transfer store under KEY_BATTLE_DATA,
        // so it must be set before the transition starts.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_BATTLE_DATA", data);
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward(eSceneId.SearchBattle, false);
    }

    private void OnGUI()
    {
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, 100), "Play Replay"))
        {
            PlayReplay();
            UnityEngine.Object.DestroyImmediate(this);
        }
    }
}
