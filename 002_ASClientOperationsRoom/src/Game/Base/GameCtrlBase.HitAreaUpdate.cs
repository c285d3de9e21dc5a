/*
 * Builds and updates the boxes that command attacks use along the X axis. Builder helpers place a
 * box in front of or behind a team's vehicle, working from its collision centre and the shared
 * size constants. Two target pickers choose a team by squared X distance, and for normal attacks a
 * treasure-holding team takes priority. UpdateCommandHitArea resolves the team, player and target,
 * asks GetCreateHitArea for a box built from the first hit area's range, then moves the stored hit
 * areas by create type. On clients only, the display methods run that update for reserved commands
 * and send floor-fitted, Z-trimmed shapes for reservations and command objects to callbacks.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
	public partial class GameCtrlBase : ReuseObject
	{
        /// <summary>
        /// Returns a box lying wholly behind the vehicle: its front edge sits half of
        /// CollisionScale.X plus CollisionScale.Y behind the collision centre, and it extends
        /// range.X further back. For example, centre X 10, a scale sum of 4 and range X 6 give a
        /// centre of 10 - 2 - 3 = 5, spanning 2 to 8. Position Z is zeroed, and a null team yields
        /// a default area.
        /// </summary>
        CreateHitArea GetCreateTypeMyTeamNearBackSuperLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea area = new CreateHitArea();
            CreateHitArea ret = new CreateHitArea();
            if( myTeam == null ) return ret;

            area.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;
            area.position.Z = 0;

            // Depth is twice TOROKKO_SIZE.X plus half of DIST_ATTACK_TOROKKO, while Y takes
            // TOROKKO_SIZE.Y and Z covers the full ROAD_WIDTH.
            area.range.X = CommonMethods.TOROKKO_SIZE.X * 2 + CommonMethods.DIST_ATTACK_TOROKKO / 2;
            area.range.Y = CommonMethods.TOROKKO_SIZE.Y;
            area.range.Z = CommonMethods.ROAD_WIDTH;

            area.position.X -= (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y ) / 2;
            area.position.X -= area.range.X / 2;
            
            return area;
        }

        /// <summary>
        /// The box starts TOROKKO_SIZE.X plus half the collision scale sum ahead of the collision
        /// centre, leaving a gap of TOROKKO_SIZE.X before it. It then reaches forward by its own
        /// depth, which is half of TOROKKO_SIZE.X plus half of DIST_ATTACK_TOROKKO.
        /// </summary>
        CreateHitArea GetCreateTypeMyTeamRemoteFrontLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea area = new CreateHitArea();
            CreateHitArea ret = new CreateHitArea();

            Vector3 addRange = new Vector3();
            addRange.X = CommonMethods.TOROKKO_SIZE.X / 2 + CommonMethods.DIST_ATTACK_TOROKKO / 2;
            addRange.Y = CommonMethods.TOROKKO_SIZE.Y;
            addRange.Z = CommonMethods.ROAD_WIDTH;

            if( myTeam == null ) return ret;

            area.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;
            area.position.Z = 0;

            area.position.X += CommonMethods.TOROKKO_SIZE.X;
            area.position.X += (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2;
            area.position.X += addRange.X / 2;

            area.range = addRange;
            return area;
        }

        /// <summary>
        /// Same layout as the front long-range builder with every X offset negated, so the box lies
        /// behind the vehicle with the same gap.
        /// </summary>
        CreateHitArea GetCreateTypeMyTeamRemoteBackLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea area = new CreateHitArea();
            CreateHitArea ret = new CreateHitArea();

            Vector3 addRange = new Vector3();
            addRange.X = CommonMethods.TOROKKO_SIZE.X / 2 + CommonMethods.DIST_ATTACK_TOROKKO / 2;
            addRange.Y = CommonMethods.TOROKKO_SIZE.Y;
            addRange.Z = CommonMethods.ROAD_WIDTH;

            if( myTeam == null ) return ret;

            area.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;
            area.position.Z = 0;

            area.position.X -= CommonMethods.TOROKKO_SIZE.X;
            area.position.X -= (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2;
            area.position.X -= addRange.X / 2;

            area.range = addRange;
            return area;
        }

        /// <summary>
        /// Like the front long-range builder, but the caller supplies the whole range, so the
        /// centre shifts by half of the given range.X. For example, range.X 8 puts the centre 4
        /// past the near edge of the box.
        /// </summary>
        CreateHitArea GetCreateTypeMyTeamRemoteFrontLongRangeAdjust(TeamCtrl myTeam, Player myPlayer, Vector3 range)
        {
            CreateHitArea area = new CreateHitArea();
            CreateHitArea ret = new CreateHitArea();

            if( myTeam == null ) return ret;

            area.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;
            area.position.Z = 0;

            area.position.X += CommonMethods.TOROKKO_SIZE.X;
            area.position.X += (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2;
            area.position.X += range.X / 2;

            area.range = range;
            return area;
        }

        /// <summary>
        /// Mirror of the adjustable front builder: all X offsets are subtracted, so the caller's
        /// range lies behind the vehicle past the same gap.
        /// </summary>
        CreateHitArea GetCreateTypeMyTeamRemoteBackLongRangeAdjust(TeamCtrl myTeam, Player myPlayer, Vector3 range)
        {
            CreateHitArea area = new CreateHitArea();
            CreateHitArea ret = new CreateHitArea();

            if( myTeam == null ) return ret;

            area.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;
            area.position.Z = 0;

            area.position.X -= CommonMethods.TOROKKO_SIZE.X;
            area.position.X -= (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2;
            area.position.X -= range.X / 2;

            area.range = range;
            return area;
        }

		/// <summary>
		/// Returns the TeamId that a normal attack aims at, or 0 when no team qualifies. myTeam
		/// must not be null, since it is dereferenced in the treasure check.
		/// </summary>
		public ulong GetNormalAttackTargetTeam( TeamCtrl myTeam, CreateHitArea area )
		{
			TeamCtrl treaSureTargetTeam = null;

			// Only a treasure owner other than myTeam is considered; an OwnerTeamId of 0 is
			// skipped.
			if ( mTreasure.OwnerTeamId > 0 && mTreasure.OwnerTeamId != myTeam.TeamId )
			{
				treaSureTargetTeam = GetTeam( mTreasure.OwnerTeamId );
			}

			// 特殊処理、以前アイテム持ち逃げしたチームは絶対にターゲットとなる
			if( treaSureTargetTeam != null &&
				area.position.X - area.range.X / 2 <= treaSureTargetTeam.mVehicle.Position.X &&
				treaSureTargetTeam.mVehicle.Position.X <= area.position.X + (area.range.X + 2) )
			{
				// The right bound here is area.position.X plus the full range.X plus 2, while the
				// left bound uses half the range. For example, centre 10 and range 6 accept an
				// owner X from 7 to 18.
				return treaSureTargetTeam.TeamId;
			}

			ulong route_team_id = 0;
			// This fallback ignores the area and takes the eligible team nearest to myTeam by
			// squared X distance. Because the start value is 999999, a team more than about 1000
			// away in X is never chosen, and <= lets a later team win a tie.
			double minposx = 999999;

			List< TeamCtrl > team_list = GetTargetTeamList( myTeam );
			if( team_list != null )
			{
				foreach( TeamCtrl entry in team_list )
				{
					// Only teams in PLAY_QUEST that are not myTeam count.
					if ( entry.MyState == TeamState.PLAY_QUEST && myTeam.TeamId != entry.TeamId )
					{
						double diffX = myTeam.Vehicle.Position.X - entry.Vehicle.Position.X;
						diffX *= diffX;

						if (diffX <= minposx)
						{
							minposx = diffX;
							route_team_id = entry.TeamId;
						}					
					}
				}
			}

			return route_team_id;
		}

		/// <summary>
		/// Returns the TeamId chosen for an area attack, or 0 if none. Teams whose hit extent
		/// overlaps the area come first, picking the one nearest to myTeam. Failing that, and only
		/// when checkOutRange is true, the eligible team nearest the area centre is chosen.
		/// </summary>
		public ulong GetNearestAreaTargetTeam( TeamCtrl myTeam, CreateHitArea area, bool checkOutRange = true )
		{
			List< TeamCtrl > teamList = GetTargetTeamList( myTeam );
			List< TeamCtrl > insideTeamList = null;
			ulong result = 0;

			double left = area.position.X - area.range.X / 2;
			double right = area.position.X + area.range.X / 2;

			if( teamList != null )
			{
				for( int i = 0; i < teamList.Count; i++ )
				{
					if( teamList[i].MyState != TeamState.PLAY_QUEST || teamList[i].TeamId == myTeam.TeamId )
					{
						continue;
					}

					// The overlap test uses each vehicle's half hit scale. For example, an area
					// spanning 15 to 25 and a vehicle at X 27 with hit scale 6 (24 to 30) counts
					// as inside.
					if( left <= teamList[i].mVehicle.mPosition.X + teamList[i].mVehicle.mHitScale.X / 2 &&
						teamList[i].mVehicle.mPosition.X - teamList[i].mVehicle.mHitScale.X / 2 <= right )
					{
						// The list is created lazily, so a null list below means no team
						// overlapped.
						if( insideTeamList == null )
						{
							insideTeamList = new List< TeamCtrl >();
						}

						insideTeamList.Add( teamList[i] );
					}
				}

				// 範囲内に入ったチームがいる
				if( insideTeamList != null )
				{
					double minDist = 999999;

					for( int i = 0; i < insideTeamList.Count; i++ )
					{
						double diffX = insideTeamList[i].mVehicle.mPosition.X - myTeam.mVehicle.mPosition.X;
						diffX = diffX * diffX;

						// <= makes the later of two equally distant teams win.
						if( diffX <= minDist )
						{
							minDist = diffX;
							result = insideTeamList[i].TeamId;
						}
					}
				}
				// 範囲内に入ったチームがいない
				else if( checkOutRange )
				{
					// This equals area.position.X, so the fallback distance is measured from the
					// area centre, not from myTeam.
					double areaCenter = ( right - left ) / 2 + left;

					double minDist = 999999;

					for( int i = 0; i < teamList.Count; i++ )
					{
						if( teamList[i].MyState != TeamState.PLAY_QUEST || teamList[i].TeamId == myTeam.TeamId )
						{
							continue;
						}

						double diff_pos_x = teamList[i].mVehicle.mPosition.X - areaCenter;
						diff_pos_x = diff_pos_x * diff_pos_x;

						if( diff_pos_x <= minDist )
						{
							minDist = diff_pos_x;
							result = teamList[i].TeamId;
						}
					}
				}
			}

			return result;
		}

        /// <summary>
        /// Moves the hit areas of one command in place. Nothing changes when the type is AREA_NONE,
        /// the team or player is gone, or the list is empty. A targetTeamId of 0 or an unknown id
        /// leaves targetTeam null, which the helpers treat as having no target.
        /// </summary>
        public void UpdateCommandHitArea(CommandID commandId, CreateAreaType createType, HitAreaType type, List<HitArea> hitAreaList, ulong myTeamId, 
                                         ulong myUserId, ulong targetTeamId, float addHitAreaX)
        {
            if( type == HitAreaType.AREA_NONE )
            {
                return;
            }

            TeamCtrl myTeam = GetTeam( myTeamId );
            if( myTeam == null ) return; // チームが解散してる可能性がある
            Player myPlayer = myTeam.GetPlayer( myUserId );
            if( myPlayer == null ) return; // プレイヤーが抜けてる可能性がある

            TeamCtrl targetTeam = null;
            if( targetTeamId > 0 )
            {
                targetTeam = GetTeam( targetTeamId );
            }

            if( hitAreaList.Count == 0 )
            {
                return;
            }

            // Only the first hit area's range is passed, and areaList[0] is the box that every
            // case below uses.
            List< CreateHitArea > areaList = GetCreateHitArea( commandId, new Vector3[]{ hitAreaList[ 0 ].mRange }, addHitAreaX, createType, myTeam, myPlayer, targetTeam, null );

            // とりあえず一つ目だけ
            switch( createType )
            {
                // This case ignores areaList and places the first hit area beside the vehicle on
                // the Z axis.
                case CreateAreaType.CREATE_TYPE_NORMAL_ATTACK:
                    UpdateMyTeamOneSideRange( myTeam, targetTeam, hitAreaList );
                    break;

				// Each adjust case copies the computed box centre into the first hit area only;
				// the other entries keep their positions.
				case CreateAreaType.CREATE_TYPE_ADJUST_MY_POS:
					hitAreaList[ 0 ].mPosition = areaList[ 0 ].position;
					break;

				case CreateAreaType.CREATE_TYPE_ADJUST_TARGET_POS:
					hitAreaList[ 0 ].mPosition = areaList[ 0 ].position;
					break;

				case CreateAreaType.CREATE_TYPE_ADJUST_X1_TARGET_POS:
					hitAreaList[ 0 ].mPosition = areaList[ 0 ].position;
					break;

				case CreateAreaType.CREATE_TYPE_ADJUST_X1_EXACT_TARGET_POS:
					hitAreaList[ 0 ].mPosition = areaList[ 0 ].position;
					break;

				case CreateAreaType.CREATE_TYPE_ADJUST_X2_TARGET_POS:
					hitAreaList[ 0 ].mPosition = areaList[ 0 ].position;
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_INC_TARGET:
					// createType is not forwarded, so UpdateMyTeamMiddleRange runs with its
					// default. Its own-Z overrides are not applied for this case.
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_INC_BACK_TARGET:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_INC_BACK_TARGET_LR:
				case CreateAreaType.CREATE_TYPE_MY_TEAM_INC_TARGET_LR:
					// These types are forwarded with their createType, but inside
					// UpdateMyTeamMiddleRange only CREATE_TYPE_MY_TEAM_INC_TARGET_LR and
					// CREATE_TYPE_TARGET_INC_MY_Z change the result.
					// CREATE_TYPE_MY_TEAM_INC_BACK_TARGET_LR behaves like the default.
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ], createType );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_INC_EXACT_TARGET:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_NORMAL_ATTACK:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_REMOTE_ATTACK:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_NEAR_ATTACK:
				case CreateAreaType.CREATE_TYPE_TARGET_INC_MY_Z:
					// Of these two, only CREATE_TYPE_TARGET_INC_MY_Z triggers the Z override;
					// CREATE_TYPE_MY_TEAM_NEAR_ATTACK behaves like the default.
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ], createType );
					break;

				case CreateAreaType.CREATE_TYPE_TARGET_TEAM_FLOOR:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_FLOOR_NEAR:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				case CreateAreaType.CREATE_TYPE_MY_TEAM_NEAR_BACK_ATTACK:
					UpdateMyTeamMiddleRange( myTeam, targetTeam, hitAreaList, areaList[ 0 ] );
					break;

				// Unlisted types leave the hit areas as they are.
				default:
					break;
            }
        }

        // 自チーム被弾判定範囲
        void UpdateMyTeamOneSideRange( TeamCtrl myTeam, TeamCtrl targetTeam, List< HitArea > hitAreaList )
        {
            // With no target, only Z moves, starting from the first hit area's current position.
            // The shift is half the vehicle's collision Z plus half the area's Z range (for
            // example, 2 and 4 give 3), toward negative Z when DefaultAttackDirection() is
            // negative.
            if( targetTeam == null )
            {
                if( DefaultAttackDirection() < 0 )
                {
                    hitAreaList[ 0 ].mPosition.Z -= myTeam.mVehicle.mCollisionScale.Z / 2 + hitAreaList[ 0 ].mRange.Z / 2;
                    return;
                }

                hitAreaList[ 0 ].mPosition.Z += myTeam.mVehicle.mCollisionScale.Z / 2 + hitAreaList[ 0 ].mRange.Z / 2;
                return;

            }

            // With a target, the position is first reset to the collision centre, then pushed to
            // the Z side facing the target; equal Z goes to the negative side.
            hitAreaList[ 0 ].mPosition = myTeam.mVehicle.mPosition + myTeam.mVehicle.mCollisionPosition;

            if ( myTeam.mVehicle.mPosition.Z >= targetTeam.mVehicle.mPosition.Z )
            {
                hitAreaList[ 0 ].mPosition.Z -= myTeam.mVehicle.mCollisionScale.Z / 2 + hitAreaList[ 0 ].mRange.Z / 2;
            }
            else
            {
                hitAreaList[ 0 ].mPosition.Z += myTeam.mVehicle.mCollisionScale.Z / 2 + hitAreaList[ 0 ].mRange.Z / 2;
            }
        }

        // 自チーム被弾判定範囲の広いバージョン
        void UpdateMyTeamMiddleRange( TeamCtrl myTeam, TeamCtrl targetTeam, List< HitArea > hitAreaList, 
                                      CreateHitArea createArea, CreateAreaType createType = CreateAreaType.CREATE_TYPE_NORMAL )
        {
            // Each hit area is kept inside the box from left to right, inset by its own full
            // range.X. For example, a box from 0 to 20 with range.X 3 allows X from 3 to 17.
            double left = createArea.position.X - createArea.range.X / 2;
            double right = createArea.position.X + createArea.range.X / 2;

            for( int i = 0; i < hitAreaList.Count; i++ )
            {
                // A hit area whose TargetTeamId resolves to no team is placed at the box edge
                // farther from myTeam and takes myTeam's Y and Z.
                TeamCtrl hitTargetTeam = GetTeam( hitAreaList[ i ].TargetTeamId );

                if( hitTargetTeam == null )
                {
                    // If left is closer to myTeam's X, the area goes to right minus range.X;
                    // otherwise it goes to left plus range.X, so a tie picks left.
                    if( Math.Abs( left - myTeam.mVehicle.mPosition.X ) < Math.Abs( right - myTeam.mVehicle.mPosition.X ) )
                    {
                        hitAreaList[ i ].mPosition.X = right - hitAreaList[ i ].mRange.X;
                    }
                    else
                    {
                        hitAreaList[ i ].mPosition.X = left + hitAreaList[ i ].mRange.X;
                    }
                    hitAreaList[ i ].mPosition.Y = myTeam.mVehicle.mPosition.Y;
                    hitAreaList[ i ].mPosition.Z = myTeam.mVehicle.mPosition.Z;
                }
                // 攻撃済みのチームが中に入ってる
                else if( left + hitAreaList[ i ].mRange.X <= hitTargetTeam.mVehicle.mPosition.X && hitTargetTeam.mVehicle.mPosition.X <= right - hitAreaList[ i ].mRange.X )
                {
                    // A target inside the inset box gives the area the target's full position. For
                    // the two Z-override types, Z is then replaced by myTeam's.
                    hitAreaList[ i ].mPosition = hitTargetTeam.mVehicle.mPosition;
					if( createType == CreateAreaType.CREATE_TYPE_TARGET_INC_MY_Z || createType == CreateAreaType.CREATE_TYPE_MY_TEAM_INC_TARGET_LR )
					{
						hitAreaList[ i ].mPosition.Z = myTeam.mVehicle.mPosition.Z;
					}
                }
                // 攻撃済みチームが被ってる時
                else
                {
                    // 位置修正
                    if( left + hitAreaList[ i ].mRange.X > hitTargetTeam.mVehicle.mPosition.X )
                    {
                        hitAreaList[ i ].mPosition.X = left + hitAreaList[ i ].mRange.X;
                    }
                    else
                    {
                        hitAreaList[ i ].mPosition.X = right - hitAreaList[ i ].mRange.X;
                    }

                    {
                        hitAreaList[ i ].mPosition.Y = hitTargetTeam.mVehicle.mPosition.Y;
                        hitAreaList[ i ].mPosition.Z = hitTargetTeam.mVehicle.mPosition.Z;
						if( createType == CreateAreaType.CREATE_TYPE_TARGET_INC_MY_Z || createType == CreateAreaType.CREATE_TYPE_MY_TEAM_INC_TARGET_LR )
						{
							hitAreaList[ i ].mPosition.Z = myTeam.mVehicle.mPosition.Z;
						}
                    }
                }
            }
        }

        public void UpdateDispCommandReservationHitArea()
        {
			// Display work is skipped entirely on a server instance.
			if( GameParameters.Instance.IsServer )
			{
				return;
			}

            int resNum = mCommandReservationList.Count;

            for( int i = 0; i < resNum; i++ )
            {
                // Only commands whose master data sets IsDispHitArea are shown; their hit areas
                // are repositioned first so the shapes follow the current vehicle and target
                // places.
                if( MstCommandData.Instance.GetData(mCommandReservationList[ i ].CommandId).IsDispHitArea )
                {
                    UpdateCommandHitArea( mCommandReservationList[ i ].CommandId, MstCommandData.Instance.GetData(mCommandReservationList[ i ].CommandId).CreateAreaType,
                        MstCommandData.Instance.GetData(mCommandReservationList[ i ].CommandId).HitAreaType, mCommandReservationList[ i ].mHitAreaList, mCommandReservationList[ i ].TeamId,
                        mCommandReservationList[ i ].UserId, mCommandReservationList[ i ].TargetTeamId, mCommandReservationList[ i ].mAddHitAreaX );

                    for( int j = 0; j < mCommandReservationList[ i ].mHitAreaList.Count; j++ )
                    {
                        Vector3 range = mCommandReservationList[ i ].mHitAreaList[ j ].mRange;            
                        // Only rectangles are widened by mAddHitAreaX for display; other shapes
                        // keep their stored range.
                        if( mCommandReservationList[ i ].mHitAreaList[ j ].HitShape == HitShape.ATTACK_SHAPE_RECTANGLE )
                        {
                            range.X += mCommandReservationList[ i ].mAddHitAreaX;
                        }

                        // Each shape is fitted to the floor with a zero rotation input, trimmed on
                        // Z, and reported with the reservation index and the hit area's group
                        // number.
                        DispHitArea dispArea = GetFitFloorHitArea( mCommandReservationList[ i ].mHitAreaList[ j ].mPosition, range, 
                            Vector3.ZERO, mCommandReservationList[ i ].mHitAreaList[ j ].HitShape );
                        dispArea = CutOutsideZArea( dispArea );
                        CallbackCommandHitArea( mCommandReservationList[ i ].CommandReservationIndex,
                            mCommandReservationList[ i ].mHitAreaList[ j ].GroupNumber, dispArea.position, dispArea.range, dispArea.rotate );
                    }
                }
            }
        }

        public void UpdateDispCommandObjectHitArea()
        {
			if( GameParameters.Instance.IsServer )
			{
				return;
			}

			int objNum = mCommandObjectList.Count;

			for( int i = 0; i < objNum; i++ )
			{
                // RECTANGLE maps to a rectangle and SPHERE to a circle; any other collision type
                // is sent as ATTACK_SHAPE_NONE.
                HitShape hitShape = HitShape.ATTACK_SHAPE_NONE;
                if( mCommandObjectList[ i ].mCollisionType == CollisionType.RECTANGLE )
                {
                    hitShape = HitShape.ATTACK_SHAPE_RECTANGLE;
                }
                if( mCommandObjectList[ i ].mCollisionType == CollisionType.SPHERE )
                {
                    hitShape = HitShape.ATTACK_SHAPE_CIRCLE;
                }

				// The collision scale is used directly as the range, with no widening.
				Vector3 range = mCommandObjectList[ i ].mCollisionScale;
                DispHitArea dispArea = GetFitFloorHitArea( mCommandObjectList[ i ].mPosition, range, 
                    Vector3.ZERO, hitShape );
                dispArea = CutOutsideZArea( dispArea );
                CallbackCommandObjectHitArea( mCommandObjectList[ i ].mIndex, dispArea.position, dispArea.range, dispArea.rotate );
			}
        }

        // 補正が必要な攻撃時、自チームの移動予定座標を返す
        public Vector3 GetHitPositionTargetArea( TeamCtrl myTeam, TeamCtrl targetTeam )
        {
            // Returns myTeam's position moved 5.6 in X when there is no target, or the target's
            // position when it is less than 5.6 away in X. Otherwise it returns the Vector3 as
            // first constructed. myTeam must not be null.
            Vector3 result = new Vector3();
            double dist = 5.6;

            if( targetTeam == null )
            {
                result.X = myTeam.mVehicle.mPosition.X + dist;
                result.Y = myTeam.mVehicle.mPosition.Y;
                result.Z = myTeam.mVehicle.mPosition.Z;

                return result;
            }

            if( Math.Abs( myTeam.mVehicle.mPosition.X - targetTeam.mVehicle.mPosition.X ) < dist )
            {
                result = targetTeam.mVehicle.mPosition;
            }

            return result;
        }

        public void UpdateLightingCommand( TeamCtrl myTeam, UInt64 uniqueUserId )
        {
            // A null team or an id of 0 does nothing. Otherwise UpdateLightingCommandPlayer runs
            // for each player whose UniqueUserId matches, and the loop does not stop at the first
            // match.
            if( myTeam == null || uniqueUserId == 0 )
            {
                return;
            }

            for( int i = 0; i < myTeam.mPlayerList.Count; i++ )
            {
                if( myTeam.mPlayerList[ i ].UniqueUserId == uniqueUserId )
                {
                    UpdateLightingCommandPlayer( myTeam, myTeam.mPlayerList[ i ] );
                }
            }
        }
	}
}
