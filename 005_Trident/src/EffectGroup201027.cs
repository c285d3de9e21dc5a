/*
 * Marks a team with a looping hit effect and, for the local team, seals one command in its
 * players' command UI while the group lasts. EffectTeam plays a one-shot start effect and then the
 * loop, or on sync only the loop with no delay. The loop's play listener stops the start effect so
 * the two hand over. EffectPlayer adds a seal to each matching command, through the command
 * buttons for the local user and through the member list for other players. Remove takes those
 * seals off the same way, then ends the loop with an end effect and stops both invokers.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;
using System.Collections.Generic;

public class EffectGroup201027 : BaseEffectGroupAction
{
	/// <summary>
	/// Icon shown on a sealed command button or member-list entry.
	/// </summary>
	private const string SEAL_ICON_NAME = "uniqueSkill_jammer_004";

	private const int HIT_START_KEY_EFFECT_ID = 20102701;
	private const int HIT_LOOP_KEY_EFFECT_ID = 20102702;
	private const int HIT_END_KEY_EFFECT_ID = 20102703;

	/// <summary>
	/// The loop starts 0.34 s after the call, which is 0.18 s after the start effect at 0.16 s.
	/// </summary>
	private const float ATK_UNUSABLE_EFFECT_DELAY_TIME = 0.16f;
	private const float ATK_UNUSABLE_LOOP_EFFECT_DELAY_TIME = 0.34f;

	/// <summary>
	/// Neither invoker is passed to AddEffectInvoker; they are kept here so that the loop listener,
	/// RemoveInvoker and Remove can reach them.
	/// </summary>
	private EffectInvoker m_AtkUnusableInvoker;
	private EffectInvoker m_AtkUnusableLoopInvoker;

	private readonly Vector3 BRAKE_SWORD_2D_POSITION_OFFSET = new Vector3( 0f, 2.75f, -1.3f );


	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> effectPaths = new Dictionary<int, string>();
		effectPaths.Add( HIT_START_KEY_EFFECT_ID, "ef_swordBreaker_hit" );
		effectPaths.Add( HIT_LOOP_KEY_EFFECT_ID, "ef_swordBreaker_hit_loop" );
		effectPaths.Add( HIT_END_KEY_EFFECT_ID, "ef_swordBreaker_hit_end" );
		return effectPaths;
	}


	public override bool DoLoadFromResources()
	{
		return false;
	}


	protected override void EffectTeam( BattleTeam team, EffectData data, bool isSync )
	{
		Transform tsfTeam = team.CachedTransform;

		// On sync the start effect is skipped and the loop shows at once.
		if( isSync == false )
		{
			m_AtkUnusableInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance
										.PlayEffect( SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
														.SetCode( HIT_START_KEY_EFFECT_ID )
														.SetSortLayer( eEffectSortLayer.Attach )
														.SetRelativePosition( tsfTeam, BRAKE_SWORD_2D_POSITION_OFFSET )
														.SetDelay( ATK_UNUSABLE_EFFECT_DELAY_TIME ) );
			PlayLoopEffect( tsfTeam, ATK_UNUSABLE_LOOP_EFFECT_DELAY_TIME );
		}
		else
		{
			PlayLoopEffect( tsfTeam, 0f );
		}
	}


	private void PlayLoopEffect( Transform teamTrans, float delayTime )
	{
		m_AtkUnusableLoopInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance
											.PlayEffect( SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
															.SetCode( HIT_LOOP_KEY_EFFECT_ID )
															.SetSortLayer( eEffectSortLayer.Attach )
															.SetLoop( true )
															.SetDelay( delayTime )
															.SetRelativePosition( teamTrans, BRAKE_SWORD_2D_POSITION_OFFSET )
															.SetOnPlayListener( delegate
																				{
																					// Stops the start effect as soon as the loop
																					// appears; when no start effect is stored, the stop
																					// is skipped.
																					if( m_AtkUnusableInvoker != null )
																					{
																						SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect( m_AtkUnusableInvoker );
																					}
																				} ) );
	}


	/// <summary>
	/// Stops whichever of the two invokers is set; Remove calls this after asking for the loop's
	/// finish.
	/// </summary>
	void RemoveInvoker()
	{
		if( m_AtkUnusableInvoker != null )
		{
			SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect( m_AtkUnusableInvoker );
		}
		if( m_AtkUnusableLoopInvoker != null )
		{
			SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect( m_AtkUnusableLoopInvoker );
		}
	}


	protected override void EffectPlayer( BattlePlayer player, EffectData data )
	{
		// Seals are applied only on the local player's team; other teams' UI is left alone.
		if( m_EffectTeam.IsMyTeam == true )
		{
			// The local user's commands are buttons in the main view, while teammates' commands
			// are entries in the member list, so each needs its own lookup.
			if( player.UniqueUserId == SingletonMonoBehaviour<BattleManager>.Instance.UserId )
			{
				List<BattleCommandButton> commandButtonList = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.GetUsefullCommandButtons( player.UserId );
				foreach( BattleCommandButton battleButton in commandButtonList )
				{
					if( battleButton.commandId == CommandID.FREYA_STEALTH_COMMAND )
					{
						// The seal is keyed by data.EffectIndex, which Remove uses to take it off
						// again.
						battleButton.AddSealCondition( data.EffectIndex, data.EffectGroupId, SEAL_ICON_NAME );
					}
				}
			}
			else
			{
				List<BattleMemberListItem.CommandStateInfo> commandStateInfoList = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.memberList.GetUsefullCommands( player.UserId );
				foreach( BattleMemberListItem.CommandStateInfo commandStateInfo in commandStateInfoList )
				{
					if( commandStateInfo.data.CommandId == CommandID.FREYA_STEALTH_COMMAND )
					{
						commandStateInfo.AddSealCondition( data.EffectIndex, data.EffectGroupId, SEAL_ICON_NAME );
					}
				}
			}
		}
	}


	protected override void Remove( EffectData data, bool isForce )
	{
		// Unlike EffectPlayer, this walks every player in the team and unseals the same command by
		// effect index; a null team skips the UI step entirely.
		if( m_EffectTeam != null && m_EffectTeam.IsMyTeam == true )
		{
			List<BattlePlayer> playerList = m_EffectTeam.PlayerList;
			foreach( BattlePlayer battlePlayer in playerList )
			{
				if( battlePlayer.UniqueUserId == SingletonMonoBehaviour<BattleManager>.Instance.UserId )
				{
					List<BattleCommandButton> commandButtonList = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.GetUsefullCommandButtons( battlePlayer.UserId );
					foreach( BattleCommandButton battleButton in commandButtonList )
					{
						if( battleButton.commandId == CommandID.FREYA_STEALTH_COMMAND )
						{
							battleButton.RemoveSealCondition( data.EffectIndex );
						}
					}
				}
				else
				{
					List<BattleMemberListItem.CommandStateInfo> commandStateInfoList = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.memberList.GetUsefullCommands( battlePlayer.UserId );
					foreach( BattleMemberListItem.CommandStateInfo commandStateInfo in commandStateInfoList )
					{
						if( commandStateInfo.data.CommandId == CommandID.FREYA_STEALTH_COMMAND )
						{
							commandStateInfo.RemoveSealCondition( data.EffectIndex );
						}
					}
				}
			}
		}

		if( m_AtkUnusableLoopInvoker != null )
		{
			// The end effect is played from the finish callback, at the same offset as the loop.
			SingletonMonoBehaviour<BattleEffectManager>.Instance.ReserveLoopFinish( m_AtkUnusableLoopInvoker,
																					delegate( AbEffectInvoker obj )
																					{
																						SingletonMonoBehaviour<BattleEffectManager>.Instance
																							.PlayEffect( SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
																											.SetCode( HIT_END_KEY_EFFECT_ID )
																											.SetSortLayer( eEffectSortLayer.Oneshot )
																											.SetRelativePosition( m_EffectTeam.CachedTransform, BRAKE_SWORD_2D_POSITION_OFFSET ) );
																					} );
		}
		// Stops both stored invokers directly after the finish request.
		RemoveInvoker();
	}
}
