/*
 * Plays the ATK5 animation on activation and registers one effect path under KEY_EFFECT_ID. The
 * effect and its removal sound come only from the static PlayEffect, which attaches the effect to
 * a given GameObject at a fixed offset from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000031 : BaseCommandAction
{
	const int KEY_EFFECT_ID = 3101;

	public Command000031()
	{ }

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID, "ef_stealth" );
		return dic;
	}

	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK5 );

	}

	public static void PlayEffect(GameObject target)
	{
		// Being static, this method has no m_CommandId, so the command ID is named explicitly.
		TorokkoSound.PlayCommandRemoveSe( ASBattleMasterData.CommandID.Member_TorokkoA_CommandD, target.transform.position );
        BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
         .SetCode( KEY_EFFECT_ID )
         .SetSortLayer( eEffectSortLayer.Attach )
         .SetRelativePosition( target.transform, TorokkoConst.STEALTH_FINISH_2D_POSITION_OFFSET )
        );
	}
}
