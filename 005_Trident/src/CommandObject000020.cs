/*
 * Defines a command model, turned 180 degrees about Y and drawn at 1.5 scale, that spins about its
 * Z axis. It plays sounds on creation, execution and hit. Execute plays the single effect
 * registered in GetEffectPaths under the same key.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
[System.Serializable]
public class CommandObject000020 : BaseCommandObjectAction 
{
    private const int KEY_EFFECT_ID = 20000001;
    
    public CommandObject000020()
    {
    }
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID, "ef_tomahawk");

        return effectPaths;
    }


    public override uint modelId
    {
        get { return 900; }
    }

    public override Vector3 modelRotation
    {
        get { return new Vector3(0.0f, 180.0f, 0.0f); }
    }

    public override float modelScale
    {
        get { return 1.5f; }
    }

    public override Vector3 appearOffset
    {
        get { return new Vector3(0.0f, -3.5f, 0.0f); }
    }

    protected override void Create(GameObject target, Vector3 position)
    {
        // Base creation runs before the activate sound, matching the order used by the other
        // commands.
        base.Create(target, position);

        TorokkoSound.PlayCommandActivateSe(ASBattleMasterData.CommandID.ITM_TOMAHAWK, position);
    }

    protected override void Update(Transform transform)
    {
        // Spins only around Z, by -100 degrees per call at normal speed. Both speed factors scale
        // it, so MasterPlaySpeed 2 with SlowRate 1 gives -200.
        Vector3 rot = new Vector3(0, 0, -100);

        rot = rot * BattleManager.Instance.SlowRate;
        rot = rot * BattleManager.Instance.MasterPlaySpeed;

        transform.Rotate(rot);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // This offset has no height component, so the effect sits level with the result position
        // and 1.3 along negative Z.
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetAbsolutePosition(resultData.position, new Vector3(0, 0, -1.3f))
            .SetOnPlayListener(() =>
            {
                TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.ITM_TOMAHAWK, resultData.position);
            })
        );
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base hit handling runs first. The hit sound plays at the struck team's position, not at
        // the passed-in position.
        base.Hit(target, hitInfo, position);
        TorokkoSound.PlayCommandHitSe(ASBattleMasterData.CommandID.ITM_TOMAHAWK, target.Position);
    }
}
