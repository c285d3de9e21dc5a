/*
 * Runs the server side of command handling once per tick, given the elapsed milliseconds. It
 * counts down queued command reservations and executes the activated ones for teams in an allowed
 * state, flagging each with a remove condition. Flagged entries are removed only after the index
 * loops, so the lists never shift mid-iteration. Command-object reservations follow the same
 * countdown, execute, then remove order. The Activate handlers turn area damage, area effects,
 * ground hits and team hits into zero-countdown command-object reservations, which the reservation
 * pass executes. Command objects are deleted, with a remove callback, only once they are flagged
 * and no reservation still refers to them.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using System.Linq;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// マルチプレイ サーバーゲームコントロールベースクラス.
	/// </summary>
	public class GameCtrlServerBase : GameCtrlBase
	{
		//=========================================================================
		#region		コマンド予約処理（サーバー処理）

		//----------------------------------------------------
		/// <summary>
		/// コマンド予約処理（サーバー処理）.
		/// </summary>
		//----------------------------------------------------
		protected sealed override void CommandReservationProcess( int countMs )
		{
			// The count is taken once, so the countdown and execute passes cover only entries
			// present at entry.
			int listCount = mCommandReservationList.Count;
			if ( listCount <= 0 ) return;

			// コマンド予約計算.
			for ( int index = 0; index < listCount; index++ )
			{
				// コマンド予約再実施する場合はコマンド予約計算に掛かる時間を考慮する.
				//※サーバーでクライアントの時間を操作する.
				if ( mCommandReservationList[index].mRepeatCount > 0 && mPlayRate < 1.0f ) {
					mCommandReservationList[index].Countdown( (int)(countMs / mPlayRate) );
				}
				else {
					mCommandReservationList[index].Countdown( countMs );
				}
			}

			// コマンド予約実行.
			for ( int index = 0; index < listCount; index++ )
			{
				// コマンド予約削除条件が設定されている場合は実行しない.
				if ( mCommandReservationList[index].RemoveCon != RemoveCondition.NONE )
				{
					// ログ出力.
					Log( LogLevel.INFO, "[CommandReservationProcess]Remove Reservation Command. cmdResIndex[{0}], cmdId[{1}], con[{2}]",
						mCommandReservationList[index].CommandReservationIndex, mCommandReservationList[index].CommandId, mCommandReservationList[index].RemoveCon );
				}
				else
				{
					// Reservations still counting down are left untouched and get no remove
					// condition, so they stay for later ticks.
					if ( mCommandReservationList[index].IsActivate == true )
					{
						// コマンド実施チームコントロールを取得する.
						TeamCtrl team = GetTeam( mCommandReservationList[index].TeamId );
						// A missing team marks the reservation NOT_PLAY_TEAM, so it is dropped
						// without executing.
						if ( team != null )
						{
							// チームが「クエスト中」または「クリア」の場合のみ.
							if ( (team.MyState == TeamState.PLAY_QUEST && team.IsRetire() == false && team.IsRestart() == false) ||
								(team.MyState == TeamState.CLEAR ||
								 team.MyState == TeamState.BATTLE_WIN ||
								 team.MyState == TeamState.LEAVE) )
							{
								// ログ出力.
								Log( LogLevel.INFO, "[CommandReservationProcess]Execute. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]",
									mCommandReservationList[index].CommandReservationIndex, mCommandReservationList[index].CommandId, mCommandReservationList[index].TeamId, mCommandReservationList[index].UserId );

								// プレイヤー取得.
								Player player = team.GetPlayer( mCommandReservationList[index].UserId );

								// コマンド反映追加.
								mCommandReservationList[index].mRepeatCount--;
								CommandExecution( mCommandReservationList[index], null, team, player );

								// コマンド予約削除条件を「コマンド予約の実施完了」に設定する.
								mCommandReservationList[index].SetRemoveCondition( RemoveCondition.EXECUTION );
							}
							else
							{
								// ログ出力.
								Log( LogLevel.WARN, "[CommandReservationProcess]TeamState is not PlayQuest. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]",
									mCommandReservationList[index].CommandReservationIndex, mCommandReservationList[index].CommandId, mCommandReservationList[index].TeamId, mCommandReservationList[index].UserId );

								// コマンド予約削除条件を「通信切断(チーム存在無し)」に設定する.
								mCommandReservationList[index].SetRemoveCondition( RemoveCondition.NOT_PLAY_TEAM );
							}
						}
						else
						{
							// ログ出力.
							Log( LogLevel.WARN, "[CommandReservationProcess]Team is null. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]",
								mCommandReservationList[index].CommandReservationIndex, mCommandReservationList[index].CommandId, mCommandReservationList[index].TeamId, mCommandReservationList[index].UserId );

							// コマンド予約削除条件を「通信切断(チーム存在無し)」に設定する.
							mCommandReservationList[index].SetRemoveCondition( RemoveCondition.NOT_PLAY_TEAM );
						}
					}
				}
			}

			// コマンド予約削除条件チェック .
			List<CommandReservation> removeList = null;
			// Collects every flagged entry, including CANCELLATION flags set outside this method,
			// and logs cancellations separately.
			for ( int index = 0; index < listCount; index++ )
			{
				if ( mCommandReservationList[index].RemoveCon != RemoveCondition.NONE )
				{
					if ( removeList == null ) {
						// The removal list is created only when something is flagged, so ticks
						// with nothing to remove allocate nothing.
						removeList = new List<CommandReservation>( 12 );
					}
					removeList.Add( mCommandReservationList[index] );

					// ログ出力.
					if ( mCommandReservationList[index].RemoveCon == RemoveCondition.CANCELLATION )
					{
						// ログ出力.
						Log( LogLevel.INFO, "[CommandReservationProcess]Cancellation. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]",
							mCommandReservationList[index].CommandReservationIndex, mCommandReservationList[index].CommandId, mCommandReservationList[index].TeamId, mCommandReservationList[index].UserId );
					}
				}
			}

			// コマンド予約削除実行.
			if ( removeList != null )
			{
				// Removal happens after all three index loops so none of them sees shifted
				// positions.
				foreach ( CommandReservation data in removeList )
				{
					// コマンド予約リストから削除.
					RemoveCommand( data );
				}
			}
		}

		#endregion	// コマンド予約処理（サーバー処理）
		//=========================================================================
		#region		コマンドオブジェクト予約処理（サーバー処理）

		//----------------------------------------------------
		// コマンドオブジェクト予約処理（サーバー処理）.
		//----------------------------------------------------
		protected sealed override void CommandObjectReservationProcess( int countMs )
		{
			// Every command-object reservation first advances its countdown by the full elapsed
			// time, with no play-rate scaling.
			int listCount = mCommandObjectReservationList.Count;
			if ( listCount <= 0 ) return;

			// 予約コマンドオブジェクト リストカウント.
			for ( int index = 0; index < listCount; index++ )
			{
				// コマンドオブジェクト予約コントロール計算.
				mCommandObjectReservationList[index].Countdown( countMs );
			}

			// コマンドオブジェクト予約 実行処理.
			List<CommandObjectReservation> cmdObjResList = null;
			// Unlike the countdown loop, this loop re-reads Count each pass, so any reservation
			// appended while this loop runs is also visited in this call.
			for ( int index = 0; index < mCommandObjectReservationList.Count; index++ )
			{
				CommandObjectReservation cmdObjRes = mCommandObjectReservationList[index];
				// 発動するまでカウントダウン中の場合はスルー.
				if ( cmdObjRes.IsActivate == true )
				{
					// 予約発動したコマンドオブジェクトコントロールを取得.
					CommandObject cmdObj = GetCommandObject( cmdObjRes.CommandObjectIndex );

					// If the command object no longer exists, the reservation is only logged and
					// then queued for removal below.
					if ( cmdObj != null )
					{
						// コマンドオブジェクトの送信者チームのコントロール取得.
						TeamCtrl team = GetTeam( cmdObj.mSetTeamId );
						// Allowed sender states are narrower than for commands: quest play without
						// retire or restart, or CLEAR. BATTLE_WIN and LEAVE are skipped.
						if ( team != null )
						{
							// 送信者のチームが「クエスト中もしくはクリア済み」の場合のみ.
							if ( (team.MyState == TeamState.PLAY_QUEST && team.IsRetire() == false && team.IsRestart() == false) ||
								  team.MyState == TeamState.CLEAR )
							{
								Player player = team.GetPlayer( cmdObj.mSetUserId );
								CommandObjectReservationExecution( cmdObj, cmdObjRes, null, team, player );
							}
							else
							{
								// ログ出力.
								Log( LogLevel.WARN, "[CommandObjectReservationProcess]TeamState is not PlayQuest. cmdObjIndex[{0}], cmdObjId[{1}], teamId[{2}], userId[{3}]",
									cmdObj.CommandObjectIndex, cmdObj.CommandObjectId, cmdObj.mSetTeamId, cmdObj.mSetUserId );
							}
						}
						else
						{
							// ログ出力.
							Log( LogLevel.WARN, "[CommandObjectReservationProcess]TeamState is null. cmdObjIndex[{0}], cmdObjId[{1}], teamId[{2}], userId[{3}]",
								cmdObj.CommandObjectIndex, cmdObj.CommandObjectId, cmdObj.mSetTeamId, cmdObj.mSetUserId );
						}
					}
					else
					{
						// 存在しない場合はログ出力し、コマンドオブジェクト予約削除リストへ.
						Log( LogLevel.WARN, "[CommandObjectReservationProcess]CommandObject is null. cmdObjIndex[{0}], ActType[{1}], teamId[{2}]", cmdObjRes.CommandObjectIndex, cmdObjRes.ActivateType, cmdObjRes.TeamId );
					}

					// Every activated reservation is queued for removal whether it executed or was
					// skipped, so skipped ones are never retried.
					if ( cmdObjResList == null ) {
						cmdObjResList = new List<CommandObjectReservation>( );
					}
					cmdObjResList.Add( cmdObjRes );
				}
			}
			//コマンドオブジェクト予約削除予約処理
			if ( cmdObjResList != null )
			{
				// Deferred removal keeps the index loop above stable.
				for ( int i = 0; i < cmdObjResList.Count; i++ )
				{
					RemoveCommandObjectReservation( cmdObjResList[i] );
				}
			}
		}

		//----------------------------------------------------
		/// <summary>
		/// コマンドオブジェクト削除処理（サーバー処理）.
		/// </summary>
		//----------------------------------------------------
		protected override void RemoveCommandObjectProcess( ) {
			// Also runs at the end of a tick, after any flagged reservations have been removed.
			List<CommandObject> removeList = null;
			foreach ( CommandObject cmdObj in mCommandObjectList ) {
				// An object that still has a pending reservation is kept even when flagged, so the
				// reservation can still find it through GetCommandObject.
				bool removeReservation = mCommandObjectReservationList.Any( a => a.CommandObjectIndex == cmdObj.CommandObjectIndex );
				if ( cmdObj.mRemoveCon != RemoveCondition.NONE && removeReservation == false ) {
					if ( removeList == null ) {
						removeList = new List<CommandObject>( );
					}
					removeList.Add( cmdObj );
				}
			}
			if ( removeList != null ) {
				// The remove callback is sent with the object's index and remove condition before
				// the object leaves the list.
				for ( int i = 0; i < removeList.Count; i++ ) {
					// 削除リクエスト.
					CallbackSendCommandObjectRemove( removeList[i].mIndex, removeList[i].mRemoveCon );

					// コマンドオブジェクトリストから削除.
					RemoveCommandObject( removeList[i] );
				}
			}
		}

		//----------------------------------------------------
		/// <summary>
		/// 判定オブジェクトが範囲内ダメージ残留物だった場合の処理.
		/// </summary>
		/// <param name="cmdObj">The command object.</param>
		//----------------------------------------------------
		protected sealed override void ActivateCommandObjectAreaDamage( CommandObject cmdObj, int countMs )
		{
			// ヒットしたチームの中にコマンドオブジェクトのセット者が含まれていた場合はカウントしない.
			ActivateTeamCount activeData = (ActivateTeamCount)cmdObj.mActiveData;
			// The hit counts are rebuilt from the current hit list each call. The order is
			// CollisionClear, Countup for non-owner teams, then CountClear, so the owner's own
			// team never accumulates time.
			activeData.CollisionClear( );
			int hitCount = cmdObj.mHitTeamList.Count;
			for ( int j = 0; j < hitCount; j++ ) {
				if ( cmdObj.mHitTeamList[j].TeamId != cmdObj.mSetTeamId ) {
					activeData.Countup( cmdObj.mHitTeamList[j], countMs );
				}
			}
			activeData.CountClear( );

			//----------------
			for ( int i = 0; i < activeData.mCountList.Count; i++ ) {
				// A team whose count reaches mCountEnd gets a TEAM_HIT reservation with zero
				// countdown. Its count then restarts at 0, so the damage repeats each time the
				// count reaches mCountEnd again.
				if ( activeData.mCountList[i].countMs >= activeData.mCountEnd ) {
					// コマンドオブジェクト予約 設定用構造体を宣言し、必要情報を設定する.
					CommandObjectReservationSetData setData = default( CommandObjectReservationSetData );
					setData.commandObjectIndex = cmdObj.mIndex;
					setData.activateType = ActivateType.TEAM_HIT;
					setData.activateTeamId = activeData.mCountList[i].teamId;
					setData.countdownMs = 0;

					// コマンドオブジェクト予約設定処理(設定用構造体).
					SetCommandObjectReservation( setData );

					// カウントを0に戻す.
					activeData.mCountList[i].countMs = 0;
				}
			}
			//----------------
		}

		//----------------------------------------------------
		/// <summary>
		/// 判定オブジェクトが範囲内効果オブジェクトだった場合の処理.
		/// </summary>
		/// <param name="cmdObj">The command object.</param>
		//----------------------------------------------------
		protected sealed override void ActivateCommandObjectAreaEffectServer( CommandObject cmdObj )
		{
			// 範囲内にヒットしているチームへの処理.
			for ( int i = 0; i < cmdObj.mHitTeamList.Count; i++ ) {
				// Only teams playing the quest receive the area effect. Object ids outside the
				// four handled cases do nothing here.
				if ( cmdObj.mHitTeamList[i].MyState == TeamState.PLAY_QUEST ) {
					switch ( cmdObj.mId ) {
						case CommandObjectID.SONG_AREA:		// 吟遊詩人(範囲内スキル効果).
							SongAreaObjectExecution( cmdObj, cmdObj.mHitTeamList[i] );
							break;
						case CommandObjectID.DRAGON_SHOUT:	// 竜人(竜人の咆哮).
							DragonShoutObjectExecution( cmdObj, cmdObj.mHitTeamList[i] );
							break;
						case CommandObjectID.FREEZING_ZONE:	// 魔法戦士(凍てつく陣).
							ShieldFreezingZoneObjectExecution( cmdObj, cmdObj.mHitTeamList[i] );
							break;
						case CommandObjectID.WINDSTORM_VORTEX:	// 風塵術師(疾風の陣).
							WindstormObjectExecution( cmdObj, cmdObj.mHitTeamList[i] );
							break;
					}
				}
			}

			// 離脱した判定.
			for ( int j = 0; j < mTeamCtrlList.Count; j++ ) {
				// Leave detection covers every team except the setter's that is playing the quest
				// and is not inside the area this tick.
				TeamCtrl teamCtrl = mTeamCtrlList[j];
				// A TEAM_LEAVE reservation is queued only if the team still carries this setter's
				// matching sign effect with mRefEffectIndex 0. This limits it to teams the area
				// actually affected, and the check repeats each call until that effect is gone.
				if ( teamCtrl.TeamId != cmdObj.mSetTeamId &&
					 (cmdObj.mHitTeamList.Exists( t => t.TeamId == teamCtrl.TeamId )) == false &&
					 teamCtrl.MyState == TeamState.PLAY_QUEST ) {
					switch ( cmdObj.mId ) {
						case CommandObjectID.SONG_AREA:		// 吟遊詩人(範囲内スキル効果).
							// The song area looks for SIGN_HIGH_POWER in the movement effect list.
							if ( teamCtrl.mMoveEffectList.Exists(
								e => e.mEffectGroupId == EffectGroupID.SIGN_HIGH_POWER &&
									 e.mSetTeamId == cmdObj.mSetTeamId &&
									 e.mSetUserId == cmdObj.mSetUserId &&
									 e.mRefEffectIndex == 0 ) ) {
								CommandObjectReservationSetData setData = new CommandObjectReservationSetData {
									commandObjectIndex = cmdObj.mIndex,
									activateType = ActivateType.TEAM_LEAVE,
									activateTeamId = teamCtrl.TeamId,
									countdownMs = 0
								};
								SetCommandObjectReservation( setData );
							}
							break;
						case CommandObjectID.DRAGON_SHOUT:	// 竜人(竜人の咆哮).
							// The dragon shout looks for SIGN_DRAGON_SHOUT in the movement effect
							// list.
							if ( teamCtrl.mMoveEffectList.Exists(
								e => e.mEffectGroupId == EffectGroupID.SIGN_DRAGON_SHOUT &&
									 e.mSetTeamId == cmdObj.mSetTeamId &&
									 e.mSetUserId == cmdObj.mSetUserId &&
									 e.mRefEffectIndex == 0 ) ) {
								CommandObjectReservationSetData setData = new CommandObjectReservationSetData {
									commandObjectIndex = cmdObj.mIndex,
									activateType = ActivateType.TEAM_LEAVE,
									activateTeamId = teamCtrl.TeamId,
									countdownMs = 0
								};
								SetCommandObjectReservation( setData );
							}
							break;
						case CommandObjectID.FREEZING_ZONE:	// 魔法戦士(凍てつく陣).
							// The freezing zone checks the common effect list rather than the
							// movement effect list used by the other three cases.
							if ( teamCtrl.mCommonEffectList.Exists(
								e => e.mEffectGroupId == EffectGroupID.SIGN_FREEZING_ZONE &&
									 e.mSetTeamId == cmdObj.mSetTeamId &&
									 e.mSetUserId == cmdObj.mSetUserId &&
									 e.mRefEffectIndex == 0 ) ) {
								CommandObjectReservationSetData setData = new CommandObjectReservationSetData {
									commandObjectIndex = cmdObj.mIndex,
									activateType = ActivateType.TEAM_LEAVE,
									activateTeamId = teamCtrl.TeamId,
									countdownMs = 0
								};
								SetCommandObjectReservation( setData );
							}
							break;
						case CommandObjectID.WINDSTORM_VORTEX:	// 風塵術師(疾風の陣).
							// The windstorm vortex looks for SIGN_WINDMILL in the movement effect
							// list.
							if ( teamCtrl.mMoveEffectList.Exists(
								e => e.mEffectGroupId == EffectGroupID.SIGN_WINDMILL &&
									 e.mSetTeamId == cmdObj.mSetTeamId &&
									 e.mSetUserId == cmdObj.mSetUserId &&
									 e.mRefEffectIndex == 0 ) ) {
								CommandObjectReservationSetData setData = new CommandObjectReservationSetData {
									commandObjectIndex = cmdObj.mIndex,
									activateType = ActivateType.TEAM_LEAVE,
									activateTeamId = teamCtrl.TeamId,
									countdownMs = 0
								};
								SetCommandObjectReservation( setData );
							}
							break;
					}
				}
			}
		}

		//----------------------------------------------------
		/// <summary>
		/// 判定オブジェクトが着地判定だった場合の処理.
		/// </summary>
		/// <param name="cmdObj">The command object.</param>
		//----------------------------------------------------
		protected sealed override void ActivateCommandObjectHitGround( CommandObject cmdObj ) 
		{
			// A ground hit queues a BREAK reservation with no target team (team 0) and flags the
			// object EXECUTION. RemoveCommandObjectProcess keeps the object until that reservation
			// is gone.
			if ( cmdObj.mGroundHitFlg == true ) {
				// コマンドオブジェクト予約 設定用構造体を宣言し、必要情報を設定する.
				CommandObjectReservationSetData setData = default( CommandObjectReservationSetData );
				setData.commandObjectIndex = cmdObj.mIndex;
				setData.activateType = ActivateType.BREAK;
				setData.activateTeamId = 0;
				setData.countdownMs = 0;

				// コマンドオブジェクト予約設定処理(設定用構造体).
				SetCommandObjectReservation( setData );

				// コマンドオブジェクト 削除する.
				cmdObj.mRemoveCon = RemoveCondition.EXECUTION;
			}
		}

		//----------------------------------------------------
		/// <summary>
		/// 判定オブジェクトがチームへの攻撃重心だった場合の処理.
		/// </summary>
		/// <param name="cmdObj">The command object.</param>
		//----------------------------------------------------
		protected sealed override void ActivateCommandObjectHitTeam( CommandObject cmdObj )
		{
			// A ground hit takes priority, so team hits recorded in the same tick are ignored.
			if ( cmdObj.mGroundHitFlg == true ) {
				// コマンドオブジェクト予約 設定用構造体を宣言し、必要情報を設定する.
				CommandObjectReservationSetData setData = default( CommandObjectReservationSetData );
				setData.commandObjectIndex = cmdObj.mIndex;
				setData.activateType = ActivateType.BREAK;
				setData.activateTeamId = 0;
				setData.countdownMs = 0;

				// コマンドオブジェクト予約設定処理(設定用構造体).
				SetCommandObjectReservation( setData );

				// コマンドオブジェクト 削除する.
				cmdObj.mRemoveCon = RemoveCondition.EXECUTION;
			}
			else {
				// Each non-owner team hit gets its own TEAM_HIT reservation. The object is flagged
				// for removal once any non-owner team is hit; if only the setter's team was hit,
				// nothing happens.
				for ( int i = 0; i < cmdObj.mHitTeamList.Count; i++ )
				{
					// 自分チームとの当たり判定は無視する.
					if ( cmdObj.mHitTeamList[i].TeamId != cmdObj.mSetTeamId )
					{
						// コマンドオブジェクト予約 設定用構造体を宣言し、必要情報を設定する.
						CommandObjectReservationSetData setData = default( CommandObjectReservationSetData );
						setData.commandObjectIndex = cmdObj.mIndex;
						setData.activateType = ActivateType.TEAM_HIT;
						setData.activateTeamId = cmdObj.mHitTeamList[i].TeamId;
						setData.countdownMs = 0;

						// コマンドオブジェクト予約設定処理(設定用構造体).
						SetCommandObjectReservation( setData );

						// コマンドオブジェクト 削除する.
						cmdObj.mRemoveCon = RemoveCondition.EXECUTION;
					}
				}
			}
		}

		#endregion	// コマンドオブジェクト予約処理（サーバー処理）
		//=========================================================================
	}
}
