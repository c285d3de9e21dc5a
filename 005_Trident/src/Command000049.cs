/*
 * Tornado command that jumps. Activation plays ATK1, an animation callback plays the activation
 * sound, and execution drops three tornado effects around the result position before the execute
 * sound. Every sound names Member_TorokkoA_CommandG directly instead of m_CommandId.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000049 : BaseCommandAction
{
    public const int KEY_EFFECT_ID = 4901;

    public Command000049()
	{ }

    protected override bool isJump { get { return true; } }

    public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
	    dic.Add( KEY_EFFECT_ID, "ef_tornado" );
		return dic;
	}

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );
	}

	protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
		// pos and delay are parallel arrays read by the same index up to pos.Length. The middle
		// tornado is shifted by 1 in x and starts 0.06 seconds after the other two.
		var pos = new Vector3[]
		{
			new Vector3( 0, -1.4f, 1.55f ),
			new Vector3( 1f, -1.4f, -1.41f ),
			new Vector3( 0, -1.4f, -4.37f )
		};
		var delay = new float[]{0f,0.06f,0f};

		var polypos = resultData.position;
		for ( var i = 0 ; i < pos.Length ; i++ )
		{
			// キャラの、中央寄り前方の人が狙われやすいエフェクトで３回発動
			BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
			 .SetCode( KEY_EFFECT_ID )
			 .SetRelativePosition( m_Player.Team.CachedTransform, polypos, pos[i] )
			 .SetDelay( delay[i] )
			);
		}

		// ダメージが発生した（ダメージ毎回出るエフェクト）ガードエフェクトの座標にエフェクトが出現(シャキーンって音)
		TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.Member_TorokkoA_CommandG, GetPosition() );
	}

    protected override void Hit( BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position )
    {
        TorokkoSound.PlayCommandHitSe( ASBattleMasterData.CommandID.Member_TorokkoA_CommandG, GetPosition() );
    }

    /// <summary>
    /// The WHIRL entry plays the activation sound 0.4 into the "atk2" clip. Activate itself plays
    /// no sound in this class.
    /// </summary>
    public override Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        var dataDict = new Dictionary<string, AnimationCallbackData>();
        dataDict.Add( "WHIRL", new AnimationCallbackData( "atk2", 0.4f, () =>
        {
            TorokkoSound.PlayCommandActivateSe( ASBattleMasterData.CommandID.Member_TorokkoA_CommandG, GetPosition() );
        } ) );
        return dataDict;
    }
}
