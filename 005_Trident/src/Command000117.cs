/*
 * Front break command that jumps. Activation plays ATK1, and creating the hit area runs the base
 * handling before playing one effect offset from the hit area after 0.17 seconds. An animation
 * callback hides the weapon. No sounds are played here.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000117 : BaseCommandAction
{
	readonly Vector3 FRONT_BREAK_2D_POSITION_OFFSET = new Vector3( 0.0f, 2.45f, -1.6f );

	const int KEY_EFFECT_ID = 11701;
	const float EFFECT_DELAY_TIME = 0.17f;

	public Command000117()
	{ }

    public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID, "ef_yetiBreakFront" );
		return dic;
	}

    protected override bool isJump { get { return true; } }

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );
	}

	protected override void CreateHitArea( BattleHitArea hitArea )
	{
		base.CreateHitArea( hitArea );

		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID )
		 .SetDelay( EFFECT_DELAY_TIME )
		 .SetRelativePosition( hitArea.CachedTransform, FRONT_BREAK_2D_POSITION_OFFSET )
		);
	}

    public override Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        var dataDict = new Dictionary<string, AnimationCallbackData>();
        // The FRONT_BREAK entry hides the weapon 0.22 into the "atk2" clip; nothing in this class
        // shows it again.
        dataDict.Add( "FRONT_BREAK", new AnimationCallbackData( "atk2", 0.22f, () =>
        {
            m_Player.ShowWeapon( false );
        } ) );
        return dataDict;
    }
}
