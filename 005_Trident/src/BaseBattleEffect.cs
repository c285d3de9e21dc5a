/*
 * Turns one command result into effect callbacks that subclasses override; every hook and resource
 * getter here is empty or returns null, and DoLoadFromResources returns true.
 * SetExecuteInternalData is protected, so only subclasses can call it with a ResultData. It calls
 * Execute first. It then calls Miss when there is no result; otherwise it calls Transport for each
 * moved team and gives each team entry either guard handling (sound, guard effect, BaseGuard) or
 * hit handling (damage animation, BaseHit). ExecuteEnd runs last. Flags come from bits of each
 * entry's effectBitArray, and teams are looked up through BattleManager.
 */
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public abstract class BaseBattleEffect
{
    /// <summary>
    /// Pairs a command result with the world position handed to Miss, BaseHit and BaseGuard; the
    /// position stays Vector3.zero unless the result is non-null or SetPosition is called.
    /// </summary>
    protected class ResultData
    {
        private Vector3 m_Position;
        private CommandResultBaseData m_BaseData;

        public Vector3 position => m_Position;

        public CommandResultBaseData baseData => m_BaseData;

        /// <summary>
        /// Leaves baseData null, so passing this instance to SetExecuteInternalData ends in Miss.
        /// </summary>
        public ResultData()
        {
        }

        public ResultData(CommandResultBaseData resultData)
        {
            m_BaseData = resultData;
            if (resultData != null)
            {
                SetPosition(TorokkoUtil.CastVector3FromASClientVector3(resultData.cmdPosition));
            }
        }

        public void SetPosition(Vector3 position)
        {
            m_Position = position;
        }
    }

    /// <summary>
    /// Overridable sound for guarded entries, whereas HudouGuardName below cannot be overridden.
    /// </summary>
    protected virtual string GuardSeName => "cmdAttackGuard";

    private string HudouGuardName => "cmdHudouGuard";

    public virtual Dictionary<int, string> GetEffectPaths()
    {
        return null;
    }

    public virtual bool DoLoadFromResources()
    {
        return true;
    }

    public virtual Dictionary<int, ModelEffectInitData> GetEffectModelInitDatas()
    {
        return null;
    }

    public virtual Dictionary<int, BattleJointEffectData> GetJointModels()
    {
        return null;
    }

    /// <summary>
    /// Execute runs first and ExecuteEnd last whichever branch is taken; Transport calls for a
    /// team-position result come before any hit or guard handling, and Miss still fires afterwards
    /// when the team info list is null or empty.
    /// </summary>
    protected void SetExecuteInternalData(ResultData data)
    {
        Execute(data);
        if (data.baseData == null)
        {
            Miss(data.position);
        }
        else
        {
            if (data.baseData is CommandResultTeamPos)
            {
                CommandResultTeamPos commandResultTeamPos = (CommandResultTeamPos)data.baseData;
                List<ResultTeamPos> receiveTeamDiffPosList = commandResultTeamPos.receiveTeamDiffPosList;
                if (receiveTeamDiffPosList != null && receiveTeamDiffPosList.Count > 0)
                {
                    for (int i = 0; i < receiveTeamDiffPosList.Count; i++)
                    {
                        ResultTeamPos resultTeamPos = receiveTeamDiffPosList[i];
                        BattleTeam teamById = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(resultTeamPos.teamId);
                        Transport(teamById);
                    }
                }
            }

            List<ResultTeamInfo> receiveTeamInfoList = data.baseData.receiveTeamInfoList;
            if (receiveTeamInfoList != null && receiveTeamInfoList.Count > 0)
            {
                for (int j = 0; j < receiveTeamInfoList.Count; j++)
                {
                    ResultTeamInfo resultTeamInfo = receiveTeamInfoList[j];
                    // Entries with this bit set are skipped entirely: no sound, effect, animation,
                    // BaseHit or BaseGuard.
                    bool isCopy = Util.IsBit((uint)resultTeamInfo.GetDamageInfoAll().effectBitArray, 32u);
                    if (isCopy)
                    {
                        continue;
                    }

                    bool isShield = Util.IsBit((uint)resultTeamInfo.GetDamageInfoAll().effectBitArray, 1u);
                    BattleTeam teamById = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(resultTeamInfo.teamId);
                    // This bit adds its own sound and an effect placed relative to the team
                    // transform, and does not stop the guard or hit handling that follows for the
                    // same entry.
                    if (Util.IsBit((uint)resultTeamInfo.GetDamageInfoAll().effectBitArray, 1024u))
                    {
                        SoundManager.PlaySE(HudouGuardName, TorokkoSound.GetDopplerRate(teamById.Position));
                        Vector3 position = new Vector3(0f, 1.93f, -1.6f);
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode((int)eEffectCd.InvalidDamageVec)
                            .SetRelativePosition(teamById.transform, position)
                            .SetSortLayer(eEffectSortLayer.Oneshot)
                            .SetScale(new Vector3(1f, 1f, 1f)));
                    }

                    bool isBreakGuard = Util.IsBit((uint)resultTeamInfo.GetDamageInfoAll().effectBitArray, 4096u);
                    // Either flag routes the entry to guard handling; when both are set, the
                    // isBreakGuard effect is the one played.
                    if (isShield || isBreakGuard)
                    {
                        SoundManager.PlaySE(GuardSeName, TorokkoSound.GetDopplerRate(teamById.Position));
                        if (isBreakGuard)
                        {
                            Command000140.PlayGuardEffect(teamById.gameObject);
                        }
                        else
                        {
                            Command000013.PlayGuardEffect(teamById.gameObject);
                        }

                        BaseGuard(teamById, resultTeamInfo, data.position);
                    }
                    else
                    {
                        // Negative damage skips the animation, but BaseHit is still called.
                        if (resultTeamInfo.GetDamageInfoAll().damage >= 0)
                        {
                            //ヒットしたので、被ダメモーション再生
                            teamById.Vehicle.PlayVehicleAnimation((int)eTeamAnimation.Damage);
                        }

                        BaseHit(teamById, resultTeamInfo, data.position);
                    }
                }
            }
            else
            {
                Miss(data.position);
            }
        }

        ExecuteEnd(data);
    }

    protected virtual void Execute(ResultData resultData)
    {
    }

    protected virtual void ExecuteEnd(ResultData resultData)
    {
    }

    protected virtual void Transport(BattleTeam target)
    {
    }

    protected virtual void BaseHit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
    }

    protected virtual void BaseGuard(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
    }

    protected virtual void Miss(Vector3 position)
    {
    }
}
