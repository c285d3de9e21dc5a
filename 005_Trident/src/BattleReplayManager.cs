/*
 * Wraps a ReplayDataCtrl for battle replay playback. Init checks the replay version, creates the
 * controller, sets its base data and deserializes the replay bytes. It reports any failure through
 * the error listener and returns 0, and on success returns the controller's start update count for
 * the team. The getters and ReleaseCtrl forward to that controller, so they require a successful
 * Init.
 */
using ASClientOperations.Room;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class BattleReplayManager
{
    private System.Action<string> mOnErrorListener;
    private ReplayDataCtrl mCtrl;

    public bool IsIdle { get; private set; }

    #region // public ====================

    public void SetOnErrorListener(System.Action<string> onErrorListener)
    {
        mOnErrorListener = onErrorListener;
    }

    /// <summary>
    /// A version mismatch returns before mCtrl is replaced, so a controller from an earlier Init
    /// stays. With no listener set, failures only return 0.
    /// </summary>
    public uint Init(ReplayBattleData data)
    {
        if (!IsVersionEnable(data.replayVersion))
        {
            if (mOnErrorListener != null)
            {
                mOnErrorListener(TextGetter.Get("Battle_Replay_VersionOldError"));
            }
            return 0;
        }
        else
        {
            // Combines the replay's battle ID, version and room type with this client's
            // GameCtrlVersion.
            var testData = new ReplayBaseData
            {
                battleId = data.battleId,
                replayVersion = data.replayVersion,
                gameCtrlVersion = GameParameters.Instance.GameCtrlVersion,
                roomType = (byte)data.roomType,
            };
            mCtrl = new ReplayDataCtrl();
            SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("Create ReplayDataCtrl", Color.red);

            mCtrl.Init();
            SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("Init ReplayDataCtrl", Color.red);

            if (mCtrl.Set(testData) == false)
            {
                if (mOnErrorListener != null)
                {
                    mOnErrorListener(TextGetter.Get("Battle_Replay_InvalidError"));
                }
                return 0;
            }
            SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("Set ReplayDataCtrl", Color.red);

            // Deserialization starts at offset 0 of replayData.
            if (mCtrl.Deserialize(data.replayData, 0) == false)
            {
                if (mOnErrorListener != null)
                {
                    mOnErrorListener(TextGetter.Get("Battle_Replay_ParseError"));
                }
                return 0;
            }
            SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("Deserialize ReplayDataCtrl", Color.red);

            var frameMoveCountTotal = mCtrl.GetStartUpdateCountTotal(data.teamId);
            SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("GetStartFrameMoveCountTotal: " + frameMoveCountTotal, Color.red);

            return frameMoveCountTotal;
        }
    }

    /// <summary>
    /// Returns the first parameter of the team's quest data, cast to a byte array.
    /// </summary>
    public byte[] GetQuestData(ulong teamId)
    {
        var data = mCtrl.GetQuestData(teamId);
        return (byte[])data.Parameters[0];
    }

    public byte[] GetSyncAllData(ulong teamId)
    {
        var data = mCtrl.GetGameSyncAll(teamId);
        return (byte[])data.Parameters[0];
    }

    public Dictionary<EventOperationCode, EventReplayData> GetEventData(uint frameMoveCountTotal, ulong teamId, ulong userId)
    {
        return mCtrl.GetEventData(frameMoveCountTotal, teamId, userId);
    }

    public int GetIntervalMs(uint frameMoveCountTotal, bool isSlow)
    {
        return mCtrl.GetIntervalMs(frameMoveCountTotal, isSlow);
    }

    /// <summary>
    /// Only an exact match passes; any other version, lower or higher, is rejected.
    /// </summary>
    public static bool IsVersionEnable(ushort version)
    {
        return version == GameParameters.Instance.GameCtrlReplayVersion;
    }

    public void ReleaseCtrl()
    {
        mCtrl.Release();
    }
    #endregion
}
