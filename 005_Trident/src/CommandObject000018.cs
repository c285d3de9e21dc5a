/*
 * Defines a spinning command model. It plays a sound when it is created, plays one positioned
 * effect with a sound when it executes, and plays a hit sound when a team is struck.
 * GetEffectPaths maps the single effect key to its asset name, and Execute passes the same key to
 * SetCode.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
[System.Serializable]
public class CommandObject000018 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID = 18000001;

    public CommandObject000018()
    {
    }
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID, "ef_lavaStone");

        return effectPaths;
    }


    public override uint modelId
    {
        get { return 800; }
    }

    public override Vector3 appearOffset
    {
        get { return new Vector3(-1.0f, -2.5f, 0.5f); }
    }

    protected override void Update(Transform transform)
    {
        // Fixed rotation per call in degrees, scaled by both battle speed factors. For example,
        // SlowRate 0.5 and MasterPlaySpeed 1 give (7.56, 7.56, 10.06).
        Vector3 rot = new Vector3(15.12f, 15.12f, 20.12f);

        rot = rot * BattleManager.Instance.SlowRate;
        rot = rot * BattleManager.Instance.MasterPlaySpeed;

        transform.Rotate(rot);
    }

    protected override void Create(GameObject target, Vector3 position)
    {
        // Base creation runs first, then the activate sound plays at the spawn position.
        base.Create(target, position);
        
		TorokkoSound.PlayCommandActivateSe(ASBattleMasterData.CommandID.ART_LAVASTONE, position);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The execute sound is tied to the effect's play listener, so it sounds when the effect
        // starts playing rather than at the moment Execute is called.
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetAbsolutePosition(resultData.position, new Vector3(0, 1.8f, -1.3f))
            .SetOnPlayListener(() =>
            {
				TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.ART_LAVASTONE, resultData.position);
            })
        );
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        base.Hit(target, hitInfo, position);
		TorokkoSound.PlayCommandHitSe(ASBattleMasterData.CommandID.ART_LAVASTONE, target.Position);

    }

}
