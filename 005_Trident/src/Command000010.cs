/*
 * A jumping melee attack. Activate turns the player toward the target, starts the attack animation
 * and schedules a slash effect whose offset depends on which side the target stands. Execute
 * records the combo count from the result, and BaseHit later passes it to the damage display and
 * bend-back reaction. Hit, Guard and Miss each pick the follow-up animation, and Cancel stops the
 * stored slash effect if there is one.
 */
using static AnimationJsonData;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000010 : BaseCommandAction
{
	private const int KEY_EFFECT_ID = 1001;

	private EffectInvoker m_SlashEffect;

	/// <summary>
	/// Last combo value taken from a CommandResultCombo in Execute. It stays 0 until one arrives
	/// and keeps its old value when a result of another type comes in.
	/// </summary>
	private int m_Combo;

	protected override bool isJump
	{
		get
		{
			return true;
		}
	}

	protected override float landDelay
	{
		get
		{
			return 0.2f;
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID, "ef_attackSlash");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		Vector3 attackOffset = TorokkoConst.FRONT_ATTACK_POSITION_OFFSET;
		if (targetTeam != null)
		{
			Transform cachedTransform = targetTeam.CachedTransform;
			m_Player.SetAnimTarget(cachedTransform);
			// A target at the same or greater world Z than the player switches to the back offset.
			// With no target, or a null transform, the front offset stays.
			if (cachedTransform != null && cachedTransform.GetWorldPosZ() >= m_Player.transform.GetWorldPosZ())
			{
				attackOffset = TorokkoConst.BACK_ATTACK_POSITION_OFFSET;
			}
		}
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Attack);
		m_Player.ChangeDirection(ActionData.DirectionFlag.Left | ActionData.DirectionFlag.Right, (!(targetTeam != null)) ? null : targetTeam.CachedTransform);
		// The handle is kept so Cancel can stop the slash. The activate sound fires when the
		// effect actually plays, 0.6 s after activation.
		m_SlashEffect = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetRelativePosition(m_Player.Team.CachedTransform, attackOffset)
			.SetDelay(0.6f)
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandActivateSe(CommandID.Command0010, m_Player.Team.Position);
			}));
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		if (!(resultData.baseData is CommandResultCombo))
		{
			return;
		}
		CommandResultCombo commandResultCombo = (CommandResultCombo)resultData.baseData;
		m_Combo = commandResultCombo.combo;
	}

	protected override void BaseHit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		Hit(target, hitInfo, position);
		// Hit runs first for the player's animation and sound. Then the target shows damage with
		// the stored combo and bends back.
		target.ShowDamageOrGuard(m_CommandId, hitInfo, m_Combo);
		target.BendBack(m_CommandId, m_Player.Team.TeamId, hitInfo);
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.AttackDown);
		TorokkoSound.PlayCommandHitSe(CommandID.Command0010, GetPosition());
	}

	protected override void Guard(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.AttackBounce);
	}

	protected override void Miss(Vector3 position)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.AttackDown);
		TorokkoSound.PlayCommandMissSe(CommandID.Command0010, GetPosition());
	}

	protected override void Cancel()
	{
		if (m_SlashEffect != null)
		{
			SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffectImmediate(m_SlashEffect);
		}
	}

	protected override void OnCancelLand()
	{
		m_Player.SetAnimationToDefault();
	}
}
