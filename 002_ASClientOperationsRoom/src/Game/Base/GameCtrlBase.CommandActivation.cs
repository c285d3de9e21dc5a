/*
 * Decides where a command's hit areas appear and turns a command request into a timed reservation.
 * Display areas are built from master data and effect scaling, set on the terrain surface, and
 * clipped in Z. UseCommand checks the request and picks a target, ActivateCommand applies
 * cooldowns and fills the reservation data, and SetCommandActivate places it in a fixed pool and
 * builds its hit areas. Reservations, command objects and results each live in a fixed ReuseObject
 * array, with a list that tracks the live entries. A result and its reservation can arrive in
 * either order, so each side checks the other by reservation index and sets the countdown to zero
 * when they match.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.RequestEvent;



namespace ASClientOperations.Room.Game.Base
{
    public partial class GameCtrlBase : ReuseObject
    {
        /// <summary>
        /// Returns the shared mDispHitAreaList, which is cleared at the start of every call, so a
        /// caller that keeps the list will see it change on the next call. The list is empty when
        /// the team or player is null, when the team is not in PLAY_QUEST, or when the command's
        /// create-area type is TARGET_NONE.
        /// </summary>
        public List<DispHitArea> GetDispCreateCommandArea(TeamCtrl myTeam, Player myPlayer, byte commandNumber)
        {
            // Both buffers are cleared before any early return, so every exit path returns an
            // empty list or a list built only in this call.
            mDispCreateAreaList.Clear();
            mDispHitAreaList.Clear();
            if(myTeam == null || myPlayer == null)
            {
                return mDispHitAreaList;
            }
            if(myTeam.MyState != TeamState.PLAY_QUEST)
            {
                return mDispHitAreaList;
            }
            var commandId = myPlayer.GetCommandId(commandNumber);
            var hitAreaType = MstCommandData.Instance.GetData(commandId).HitAreaType;
            var createAreaType = MstCommandData.Instance.GetData(commandId).CreateAreaType;
            if (createAreaType == CreateAreaType.TARGET_NONE) // ターゲットが居ない場合は発動できない
            {
                return mDispHitAreaList;
            }
            var hitAreaRange = GetHitAreaRange(hitAreaType);
            // The effect scaling is the same one UseCommand stores as addHitAreaX, so the
            // displayed width matches the width sent with the reservation.
            EffectMixScale effectMixScale = GetEffectMixScale(myTeam,myPlayer,commandId);

            // Net width change in X, for example addHitScaleX 0.5 and subHitScaleX 0.2 give 0.3.
            float addHitScaleX = effectMixScale.addHitScaleX - effectMixScale.subHitScaleX;
            // The display buffer is passed in and the return value is assigned back to it, so the
            // list of created areas comes from GetCreateHitArea.
            mDispCreateAreaList = GetCreateHitArea(commandId, hitAreaRange, addHitScaleX, createAreaType, myTeam, myPlayer, null, mDispCreateAreaList);
            for (int i = 0; i < mDispCreateAreaList.Count; ++i)
            {
                // Each area is placed on the terrain with zero base rotation and forced to a
                // rectangle, so CutOutsideZArea below always clips it.
                DispHitArea pHitArea = GetFitFloorHitArea(mDispCreateAreaList[i].position, mDispCreateAreaList[i].range, Vector3.ZERO, HitShape.RECTANGLE);
                pHitArea = CutOutsideZArea(pHitArea);
                mDispHitAreaList.Add(pHitArea);

            }
            return mDispHitAreaList;
        }
        /// <summary>
        /// Finds the terrain segment under pos, puts pos.Y on that segment's line, and tilts the
        /// area by the segment's slope. Example: vertex1 (0,0), vertex2 (4,2) and pos.X 2 give Y =
        /// 2/4*2 + 0 = 1 and rotate.Z = atan2(2,4), about 0.4636 rad.
        /// </summary>
        DispHitArea GetFitFloorHitArea(Vector3 pos, Vector3 sca, Vector3 rot, HitShape shape)
        {
            DispHitArea area = default(DispHitArea);
            //頂点を含む地面を判定
            Vector2 vertex1, vertex2;
            GetBelongTerrainVertex(pos, out vertex1, out vertex2);

            //角度を算出
            Vector2 vertex = (vertex2 - vertex1);

            // 0除算対応（傾いてないから）
            double rotateAngle = 0;
            // When GetBelongTerrainVertex finds no segment, both vertices stay zero, so this
            // branch runs and Y becomes 0 with no rotation.
            if (vertex.Y == 0)
            {
                pos.Y = vertex1.Y;
            }
            else
            {
                // This value is the height offset along the slope from vertex1, not an angle, and
                // it is added to vertex1.Y on the next line.
                double radian =  vertex.Y / vertex.X * (pos.X - vertex1.X);
                pos.Y = radian + vertex1.Y;
                rotateAngle = Math.Atan2(vertex.Y, vertex.X);
            }
            //ポジションを置き換え
            area.position = pos;
            // Range and the X and Y rotation are copied as given, and only rotate.Z is replaced by
            // the slope angle.
            area.range    = sca;
            area.rotate   = rot;
            area.rotate.Z = rotateAngle;
            area.shape    = shape;
            return area;
        }
        /// <summary>
        /// Shrinks a rectangle so its Z extent stays within plus or minus 5.6. Other shapes are
        /// returned unchanged. Example: position.Z 4 and range.Z 4 span 2 to 6, so zDiff is 0.4,
        /// range becomes 3.6 and position becomes 3.8, which gives a new maximum of 3.8 + 1.8 =
        /// 5.6.
        /// </summary>
        DispHitArea CutOutsideZArea(DispHitArea area)
        {
            if(area.shape != HitShape.RECTANGLE)
            {
                return area;
            }
            double maxZTerrain = 5.6;
            // Both bounds are taken from the incoming area before any trim, so the lower check
            // below still uses the original minimum.
            double maxZArea = area.position.Z + area.range.Z / 2;
            double minZArea = area.position.Z - area.range.Z / 2;

            if(maxZArea > maxZTerrain)
            {
                double zDiff = maxZArea - maxZTerrain;
                area.range.Z -= zDiff;
                area.position.Z -= zDiff / 2;

            }
            // The area is trimmed from below in the same way. Example: position.Z -4 and range.Z 4
            // give a minimum of -6, so zDiff is -0.4, range becomes 3.6 and position becomes -3.8.
            // An area with position 0 and range 14 is cut on both sides and ends at range 11.2,
            // position 0.
            if(minZArea < -maxZTerrain)
            {
                double zDiff = minZArea + maxZTerrain;
                area.range.Z += zDiff;
                area.position.Z += Math.Abs(zDiff) / 2;
            }
            return area;
        }




        /// <summary>
        /// By default the command object is placed 2.5 above the owning team's vehicle. The id,
        /// player and target team are not used here, and derived classes can override the
        /// placement.
        /// </summary>
        protected virtual Vector3 CallbackSetCommandObjectPosition(CommandObjectID id, TeamCtrl team, Player player, TeamCtrl targetTeam)
        {
            // 座標を補正して返す
            Vector3 _pos = team.mVehicle.mPosition;
            _pos.Y += 2.5;
            return _pos;
        }

        // コマンド設置物情報を設定する
        protected bool SetCommandObject(object cmdObjSetData)
        {
            ReuseObject[] areaList = mCommandObjectArray;
            // A negative index means the fixed command-object pool had no free slot.
            int setAreaIndex = ReuseObject.SearchAndSet(areaList, cmdObjSetData);
            if (setAreaIndex >= 0)
            {
                // The array holds the storage and the list records which slots are live, so code
                // that walks mCommandObjectList sees only objects added here.
                mCommandObjectList.Add(mCommandObjectArray[setAreaIndex]);
                // 派生クラスの追加処理
                CallbackCreateCommandObject(mCommandObjectArray[setAreaIndex]);
                // A hit area is registered only when the object's master data has a hit-area type
                // other than NONE.
                if (ASBattleMasterData.MstCommandObjectData.Instance.GetData(mCommandObjectArray[setAreaIndex].mId).HitAreaType != HitAreaType.NONE)
                {

                    // A RECTANGLE collision maps to a RECTANGLE hit shape and a SPHERE maps to a
                    // CIRCLE. Any other collision type is passed on as NONE.
                    HitShape shape = HitShape.NONE;
                    if (mCommandObjectArray[setAreaIndex].mCollisionType == CollisionType.RECTANGLE)
                    {
                        shape = HitShape.RECTANGLE;
                    }
                    if (mCommandObjectArray[setAreaIndex].mCollisionType == CollisionType.SPHERE)
                    {
                        shape = HitShape.CIRCLE;
                    }
                    CallbackCreateCommandObjectHitArea(mCommandObjectArray[setAreaIndex].mIndex, shape , mCommandObjectArray[setAreaIndex].mSetTeamId, mCommandObjectArray[setAreaIndex].mSetUserId);
                }
                return true;
            }
            else
            {
                // When the pool is full nothing is added, no callbacks run, and the method returns
                // false.
                Log(LogLevel.ERROR, "CommandObjectReservation Array Capacity Over.");
            }
            return false;
        }

        // 派生クラスでオーバライドして機能を設定
        protected virtual void CallbackCreateCommandObject(CommandObject cmdObj)
        {
        }

        /// <summary>
        /// Stores a command-object result, then finds any live object reservation with the same
        /// CommandObjectReservationIndex and sets its countdown to zero so it fires on the next
        /// countdown pass.
        /// </summary>
        protected void SetCommandObjectResult(EventCommandObjectResult eventCmdObjResult)
        {
            
            ReuseObject[] areaList = mCommandObjectResultArray;
            int setAreaIndex = ReuseObject.SearchAndSet(areaList, eventCmdObjResult);
            if (setAreaIndex >= 0)
            {
                mCommandObjectResultList.Add(mCommandObjectResultArray[setAreaIndex]);
                // Only reservations already in mCommandObjectReservationList are matched here.
                foreach (var result in this.mCommandObjectReservationList)
                {
                    if (result.CommandObjectReservationIndex == mCommandObjectResultArray[setAreaIndex].CommandObjectReservationIndex)
                    {
                        result.mActivateCountdownMs = 0;//即時実行
                    }
                }
            }
            else
            {
                Log(LogLevel.ERROR, "CommandObjectResult Array capacity over.");
            }
        }

        // コマンドを発動する
        protected bool UseCommand(SendCommand commandData, UInt64 userId, UInt64 teamId)
        {
            // チームの取得
            TeamCtrl myTeam = GetTeam(teamId);
            // UseCommand checks the request, resolves a command id, chooses a target, gives the
            // request a new reservation index, and passes it to ActivateCommand. A missing team
            // stops it at once.
            if (myTeam == null)
            {
                return false;
            }

            // チームが戦闘中以外の場合は、発動しない
            if (myTeam.MyState != TeamState.PLAY_QUEST)
            {
                // The only state other than PLAY_QUEST that gets through is BATTLE_WIN with a
                // request that names its command id directly. Every other state is rejected.
                if (myTeam.MyState == TeamState.BATTLE_WIN && commandData.sendCommandIdFlg == true)
                {
                    // スーパーフィニッシュはバトル終了ステートでも実行する必要があるのでスルー
                }
                else
                {
                    return false;
                }
            }

            // 操作キャラの取得
            Player myPlayer = null;
            // コマンド状態の取得
            CommandState commandState = null;
            // Stays 0 until one of the branches below resolves it from the request or from a
            // command slot.
            CommandID commandId = 0;
            // ユーザIDの指定があるときはキャラコマンド
            if (userId != 0)
            {
                // The player is looked up by the id in the request, and the userId argument is
                // used only to check who sent it.
                myPlayer = myTeam.GetPlayer(commandData.userId);
                if (myPlayer == null)
                {
                    return false;
                }
                // For a MANUAL player the caller must be that player's UniqueUserId, and userId is
                // then replaced by the request's user id for the rest of the flow. For any other
                // play mode the argument must equal the request's user id exactly.
                if (myPlayer.Playmode == Playmode.MANUAL)
                {
                    // UserIDチェック
                    if (myPlayer.UniqueUserId != userId)
                    {
                        Log(LogLevel.ERROR, "[UseCommand]Invalid Operation. TeamId[{0}], UserId[{1}]", myTeam.TeamId, myPlayer.UniqueUserId);//不正な操作としてロギングする
                        return false;
                    }
                    userId = commandData.userId;
                }
                else
                {
                    if (userId != commandData.userId)
                    {
                        Log(LogLevel.ERROR, "[UseCommand]Invalid Operation Npc. TeamId[{0}], UserId[{1}]", myTeam.TeamId, userId);//不正な操作としてロギングする
                        return false;
                    }
                }
                // A request that names its command id skips the slot lookup and the readiness
                // check entirely.
                if (commandData.sendCommandIdFlg == true)
                {
                    commandId = commandData.commandId;
                }
                else
                {
                    // 指定したコマンド番号の情報をキャラから取得
                    commandState = myPlayer.GetCommandState(commandData.commandNumber);
                    if (commandState == null)
                    {
                        Log(LogLevel.ERROR, "[UseCommand]Not Found User Command. TeamId[{0}], UserId[{1}], cmdNum[{2}]", myTeam.TeamId, userId, commandData.commandNumber);
                        return false;
                    }
                    // 指定したコマンドが準備完了状態になっていない場合は処理しない
                    var isReadyComamndResult = IsReadyCommand(myTeam, myPlayer, commandState, true);
                    // IsReadyCommand returns 0 when the command can be used, and any other code is
                    // logged as the reason.
                    if (isReadyComamndResult != 0)
                    {
                        if (myPlayer.Playmode == Playmode.AUTO)
                        {
                            // This is the only rejection path that changes state, because it
                            // updates the AUTO player's command counter before returning false.
                            myTeam.SetNpcCommandTypeCounter(commandState.CommandId, true, -1);//カウンタを更新並べ替えを行わない
                        }
                        Log(LogLevel.WARN, "[UseCommand]Not use command. code[{0}], teamId[{1}], userId[{2}], cmdNum[{3}], cmdId[{4}]", isReadyComamndResult, myTeam.TeamId, myPlayer.UserId, commandData.commandNumber, commandState.CommandId);
                        return false;
                    }
                    commandId = commandState.CommandId;
                }
            }
            // チーム全体のコマンド
            else
            {
                // 指定したコマンド番号の情報をチームから取得
                if (commandData.sendCommandIdFlg == true)
                {
                    commandId = commandData.commandId;
                }
                else
                {
                    // Team commands are checked only through the state's IsReady flag, without
                    // IsReadyCommand.
                    commandState = myTeam.GetCommandState(commandData.commandNumber);
                    if (commandState == null)
                    {
                        Log(LogLevel.ERROR, "Not Found Team Command.[{0}]", commandData.commandNumber);
                        return false;
                    }
                    // 指定したコマンドが準備完了状態になっていない場合は処理しない
                    if (!commandState.IsReady)
                    {
                        Log(LogLevel.WARN, "[UseCommand]Not use team command. teamId[{0}], userId[{1}], cmdNum[{2}], cmdId[{3}]", myTeam.TeamId, userId, commandData.commandNumber, commandState.CommandId);
                        return false;
                    }
                    commandId = commandState.CommandId;
                }
            }
            // In the base class the tutorial check always allows the command.
            if (!CheckTutorialUseCommand(myTeam, myPlayer, commandId))
            {
                return false;
            }

            // ターゲットの取得
            UInt64 targetTeamId = 0;
            // Both parameters always leave here as zero. ActivateCommand may later overwrite
            // param1 with a facing direction on the server.
            float param1 = 0.0f;
            float param2 = 0.0f;

            // 操作メンバーが設定したコマンドを優先する
            if (commandData.targetTeamId != 0)
            {
                // A target set in the request is kept. Otherwise GetTargetForCreateAreaType
                // chooses one, which can be 0 for commands without a target area.
                targetTeamId = commandData.targetTeamId;

            }
            else
            {
                // ランダムでターゲット
                targetTeamId = GetTargetForCreateAreaType(commandId, myTeam, myPlayer);
            }
            // The request object is changed in place, and ActivateCommand reads these fields back
            // from it.
            commandData.commandId = commandId;
            commandData.targetTeamId = targetTeamId;
            commandData.param1 = param1;
            commandData.param2 = param2;
            EffectMixScale effectMixScale = GetEffectMixScale(myTeam,myPlayer,commandId);
            // Same net X scaling as in GetDispCreateCommandArea, so the reservation and the
            // display agree on width.
            commandData.addHitAreaX = effectMixScale.addHitScaleX - effectMixScale.subHitScaleX;
            if( IsEffect(myTeam,EffectID.COMMAND_HIDE_ERASE_SCREEN) )
            {
                commandData.dispFlg = false;
            }
            // The counter goes up before activation, so each call gets an index one greater than
            // the previous call, and that index is used up even if ActivateCommand fails.
            mCommandReservationCount++;
            commandData.commandReservationIndex = mCommandReservationCount;
            // コマンドを発動する
            if (!ActivateCommand(commandData, userId, teamId))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns 0 when the command has no target area, or when it is an area command whose hit
        /// type is CHARACTER_OTHER or CHARACTER_OTHER_WIDE. A single-target command uses the
        /// normal-attack target for the first created area, an OWNER_TREASURE command targets the
        /// treasure's owner team, and any other area command takes the nearest team in the first
        /// area.
        /// </summary>
        public UInt64 GetTargetForCreateAreaType(CommandID commandId, TeamCtrl myTeam, Player myPlayer)
        {
            MstCommandInfo mstCommandInfo = MstCommandData.Instance.GetData(commandId);
            CreateAreaType createAreaType = mstCommandInfo.CreateAreaType;
            HitAreaType hitAreaType = mstCommandInfo.HitAreaType;
            UInt64 targetTeamId = 0;

            // ターゲットエリアが無い場合は０を返す
            if( createAreaType == CreateAreaType.TARGET_NONE )
            {
                return 0;
            }
            Vector3[] hitAreaRange = GetHitAreaRange(hitAreaType);
            EffectMixScale effectMixScale = GetEffectMixScale(myTeam,myPlayer,commandId);

            float addHitScaleX = effectMixScale.addHitScaleX - effectMixScale.subHitScaleX;

            // Both trailing arguments are null here, unlike the display path, which passes its own
            // buffer.
            List<CreateHitArea> areaList = GetCreateHitArea(commandId,hitAreaRange,addHitScaleX, createAreaType, myTeam, myPlayer, null, null);
            if( createAreaType == CreateAreaType.TARGET_SOLE ) // 単体への攻撃
            {
                targetTeamId = GetNormalAttackTargetTeam(myTeam,areaList[0]);
            }
            else
            {
                if( hitAreaType == HitAreaType.OWNER_TREASURE ) // 宝箱の場合は「所持者」に攻撃
                {
                    targetTeamId = this.mTreasure.mOwnerTeamId;
                }
                else if (hitAreaType != HitAreaType.CHARACTER_OTHER && hitAreaType != HitAreaType.CHARACTER_OTHER_WIDE)
                {
                    targetTeamId = GetNearestAreaTargetTeam(myTeam, areaList[0], true);
                }
            }
            return targetTeamId;
        }

        // コマンド発動を予約する
        protected bool ActivateCommand(SendCommand commandData, UInt64 userId, UInt64 teamId)
        {
            // ActivateCommand sets the cooldown and uses up the command slot, sets the facing
            // direction on the server, clears natural effects, and then builds the reservation.
            // Slow play and the NPC counter change only when the reservation fits in the pool.
            TeamCtrl myTeam = GetTeam(teamId);
            if (myTeam == null)
            {
                return false;
            }

            CommandID commandId = 0;

            // 操作するキャラがいる場合
            CommandState commandState;
            // A nonzero userId selects the character path, and the cooldown goes on that player.
            if (userId != 0)
            {
                // 特定の操作メンバーで発動する
                Player myPlayer = myTeam.GetPlayer(userId);
                if (myPlayer == null)
                {
                    return false;
                }

                if (commandData.sendCommandIdFlg == true)
                {
                    commandId = commandData.commandId;
                    MstCommandInfo mstCommandInfo = MstCommandData.Instance.GetData(commandId);
                    // Example of the cooldown: ActivateWaitTimeMs 1000, repeatCount 2 and
                    // AllCoolTimeMs 2000 give 1000*2 + 2000 + 500*1 = 4500 ms. SUPER_FINISH_BLOW
                    // with repeatCount 2 uses 3000 ms per repeat instead, giving 6000 + 2000 =
                    // 8000 ms.
                    if (commandData.repeatCount > 0)
                    {
                        if (commandData.commandId == CommandID.SUPER_FINISH_BLOW)
                        {
                            myPlayer.mAllCommandReuseCounterMs = 3 * 1000 * commandData.repeatCount +
                                                                 mstCommandInfo.AllCoolTimeMs;// スーパーフィニッシュは硬直が長い
                        }
                        else
                        {
                            myPlayer.mAllCommandReuseCounterMs = mstCommandInfo.ActivateWaitTimeMs * commandData.repeatCount +
                                                                 mstCommandInfo.AllCoolTimeMs +
                                                                 500 * (commandData.repeatCount - 1);//通常コマンドは発動時間が２回だったら、○.○秒追加 


                        }
                        // invalidSlowMode is set only for repeated commands.
                        myPlayer.invalidSlowMode = true;

                    }
                    else
                    {
                        // Without repeats, the cooldown is the master data's all-command cool time
                        // alone.
                        myPlayer.mAllCommandReuseCounterMs = mstCommandInfo.AllCoolTimeMs;
                    }
                }
                else
                {
                    // 指定したコマンド番号の情報をキャラから取得
                    commandState = myPlayer.GetCommandState(commandData.commandNumber);
                    if (commandState == null)
                    {
                        return false;
                    }
                    myPlayer.mAllCommandReuseCounterMs = MstCommandData.Instance.GetData(commandState.CommandId).AllCoolTimeMs;
                    // On the slot path the maximum is stored next to the counter, so the full
                    // cooldown length is kept beside the value that counts down.
                    myPlayer.mMaxAllCommandReuseCounterMs = myPlayer.mAllCommandReuseCounterMs;
                    commandState.UseCommand(-1);
                    commandId = commandState.CommandId;
                }
            }
            // チームで操作する場合
            else
            {
                if (commandData.sendCommandIdFlg == true)
                {
                    commandId = commandData.commandId;
                }
                else
                {
                    // 指定したコマンド番号の情報をチームから取得
                    commandState = myTeam.GetCommandState(commandData.commandNumber);
                    // Reached through UseCommand, a null team state has already been rejected for
                    // this command number.
                    commandState.UseCommand(-1);
                    commandId = commandState.CommandId;
                }
            }

            // サーバーではターゲットへの向きを設定する
            if (GameParameters.Instance.IsServer)
            {
                // The direction compares the vehicles' X positions, with 1 when this team is left
                // of the target and -1 otherwise. It stays 1 when there is no target or the target
                // team cannot be found.
                if (commandData.commandId == CommandID.BLOW_AWAY || commandData.commandId == CommandID.SUPER_BLOW_AWAY)
                {
                    int direction = 1;
                    TeamCtrl ownTeam = GetTeam(teamId);
                    if (commandData.targetTeamId != 0)
                    {
                        TeamCtrl targetTeam = GetTeam(commandData.targetTeamId);
                        if (targetTeam != null)
                        {
                            direction = ownTeam.mVehicle.mPosition.X < targetTeam.mVehicle.mPosition.X ? 1 : -1;
                        }
                    }
                    // The direction is stored in param1 and copied into the reservation below, so
                    // clients receive it with the command.
                    commandData.param1 = direction;
                }
            }

            // パッシブ効果解除
            RemoveEffectType(myTeam, EffectType.NATURAL, userId, false, eRemoveType.NATURE);
            MstCommandInfo mstCommandInfo2 = MstCommandData.Instance.GetData(commandId);
            // The reservation counts down from the command's activation wait time in master data.
            int activateCountdownMs = mstCommandInfo2.ActivateWaitTimeMs;

            // スローモードに移行する
            CommandReservationSetData setData = new CommandReservationSetData
            {
                commandReservationIndex = commandData.commandReservationIndex,
                commandId = commandId,
                commandNumber = commandData.commandNumber,
                teamId = teamId,
                userId = userId,
                targetTeamId = commandData.targetTeamId,
                countTimeMs = activateCountdownMs,
                lookResultFlg =  MstCommandData.Instance.GetData(commandId).IsLookResultFlg,
                param1 = commandData.param1,
                param2 = commandData.param2,
                dispFlg = commandData.dispFlg,
                addHitAreaX = commandData.addHitAreaX,
                repeatCount = commandData.repeatCount,
            };
            // This is a normal activation, not a full sync, so the activation callback runs on
            // clients and the request's hit areas are used.
            bool ret = this.SetCommandActivate(setData, commandData.sendCommandIdFlg, false, commandData.hitAreaList);
            if(ret)
            {
                // Slow play starts only after the reservation has been stored.
                ChangeSlowPlay(commandId, commandData.slowEndRealCountTotal);
                
                myTeam.SetNpcCommandTypeCounter(commandId, false, -1);//コマンド発動をNPCへ反映
            }
            else
            {
                // The pool is full. The cooldown and slot use above have already been applied and
                // are not undone.
                Log(LogLevel.ERROR, "[ActivateCommand]Capacity Over. cmdResCnt[{0}]", mCommandReservationList.Count);
                return false;
            }
            Log(LogLevel.INFO, "[ActivateCommand]Success. cmdResIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}], target[{4}]", setData.commandReservationIndex, setData.commandId, setData.teamId, setData.userId, setData.targetTeamId);
            return true;
        }
        /// <summary>
        /// SetCommandActivate stores a reservation in the fixed pool. On a client it builds hit
        /// areas from the supplied data, updates them, registers each area by group number, and
        /// fires the activation callback unless a full sync is running. On the server the areas
        /// come from the command, team, user and target only, no per-area callbacks are made, and
        /// group numbers are decided by the client. In both cases an earlier result with the same
        /// index makes the reservation fire at once.
        /// </summary>
        private bool SetCommandActivate(object cmdResSetData, bool sendCmdIdFlg, bool syncAllFlg = false, List<EventHitArea> hitAreaData = null)
        {
            ReuseObject[] cmdResArray = mCommandReservationArray;
            int setIndex = ReuseObject.SearchAndSet(cmdResArray, cmdResSetData);
            if (setIndex >= 0)
            {
                mCommandReservationList.Add(mCommandReservationArray[setIndex]);
                if (GameParameters.Instance.IsServer == false) // サーバー以外
                {
                    if (syncAllFlg == false)
                    {
                        // SetHitArea must run before UpdateCommandHitArea, because the update
                        // reads mHitAreaList from the reservation.
                        mCommandReservationArray[setIndex].SetHitArea(GetCreateCommandHitAreaSetData(mCommandReservationArray[setIndex], hitAreaData));
                        UpdateCommandHitArea(
                            mCommandReservationArray[setIndex].CommandId
                            , MstCommandData.Instance.GetData(mCommandReservationArray[setIndex].CommandId).CreateAreaType
                            , MstCommandData.Instance.GetData(mCommandReservationArray[setIndex].CommandId).HitAreaType
                            , mCommandReservationArray[setIndex].mHitAreaList
                            , mCommandReservationArray[setIndex].TeamId
                            , mCommandReservationArray[setIndex].UserId
                            , mCommandReservationArray[setIndex].TargetTeamId
                            , mCommandReservationArray[setIndex].mAddHitAreaX
                            );
                        CallbackActivateCommand(mCommandReservationArray[setIndex], sendCmdIdFlg);
                    }
                    else // 全同期中は状態のみ変更
                    {
                        // A full sync rebuilds the areas the same way but skips
                        // CallbackActivateCommand, so activation side effects are not replayed.
                        mCommandReservationArray[setIndex].SetHitArea(GetCreateCommandHitAreaSetData(mCommandReservationArray[setIndex], hitAreaData));

                        UpdateCommandHitArea(
                            mCommandReservationArray[setIndex].CommandId
                            , MstCommandData.Instance.GetData(mCommandReservationArray[setIndex].CommandId).CreateAreaType
                            , MstCommandData.Instance.GetData(mCommandReservationArray[setIndex].CommandId).HitAreaType
                            , mCommandReservationArray[setIndex].mHitAreaList
                            , mCommandReservationArray[setIndex].TeamId
                            , mCommandReservationArray[setIndex].UserId
                            , mCommandReservationArray[setIndex].TargetTeamId
                            , mCommandReservationArray[setIndex].mAddHitAreaX
                            );
                                               
                    }
                    // コマンド攻撃エリアの登録
                    for (int i = 0; i < mCommandReservationArray[setIndex].mHitAreaList.Count; ++i)
                    {
                        // Each area is registered under the reservation index and its own group
                        // number, so several areas of one command can be told apart.
                        CallbackCreateCommandHitArea
                        (
                            mCommandReservationArray[setIndex].CommandReservationIndex
                            , mCommandReservationArray[setIndex].mHitAreaList[i].GroupNumber
                            , mCommandReservationArray[setIndex].mHitAreaList[i].HitShape
                            , mCommandReservationArray[setIndex].TeamId
                            , mCommandReservationArray[setIndex].UserId
                        );
                    }
                }
                else // サーバー * GroupNumber はクライアントで判断する
                {
                    // The server overload receives no client area data and builds the areas from
                    // the reservation's command, team, user and target.
                    mCommandReservationArray[setIndex].SetHitArea(GetCreateCommandHitAreaSetData(mCommandReservationArray[setIndex].CommandId, mCommandReservationArray[setIndex].TeamId, mCommandReservationArray[setIndex].UserId, mCommandReservationArray[setIndex].TargetTeamId));
                    UpdateCommandHitArea(
                        mCommandReservationArray[setIndex].CommandId
                        , MstCommandData.Instance.GetData(mCommandReservationArray[setIndex].CommandId).CreateAreaType
                        , MstCommandData.Instance.GetData(mCommandReservationArray[setIndex].CommandId).HitAreaType
                        , mCommandReservationArray[setIndex].mHitAreaList
                        , mCommandReservationArray[setIndex].TeamId
                        , mCommandReservationArray[setIndex].UserId
                        , mCommandReservationArray[setIndex].TargetTeamId
                        , mCommandReservationArray[setIndex].mAddHitAreaX
                        );
                    CallbackActivateCommand(mCommandReservationArray[setIndex], sendCmdIdFlg);
                }

                #region コマンドリザルトで予約をしていないか確認
                // A result can arrive before its reservation. A matching result already stored
                // sets the countdown to zero so the command fires immediately, just as
                // SetCommandResult does for reservations stored first.
                foreach (var result in mCommandResultList)
                {
                    if (result.CommandReservationIndex == mCommandReservationArray[setIndex].CommandReservationIndex)
                    {
                        mCommandReservationArray[setIndex].mActivateCountdownMs = 0;
                    }
                }
                #endregion

                return true;
            }
            else
            {
                // No slot was found, so the list and the callbacks are left untouched.
                Log(LogLevel.ERROR, "CommandReservation Array Capacity Over.");
                return false;
            }


        }

        /// <summary>
        /// This hook does nothing in the base class. useCommandId carries the request's
        /// sendCommandIdFlg.
        /// </summary>
        protected virtual void CallbackActivateCommand( CommandReservation cmdRes , bool useCommandId = false )
        {
        }
        protected virtual void CallbackMissingCommand(UInt64 teamId,UInt64 userId)
        {
        }

        /// <summary>
        /// The base class allows every command, and UseCommand rejects a command only when an
        /// override returns false.
        /// </summary>
        protected virtual  bool CheckTutorialUseCommand(TeamCtrl team, Player player, CommandID commandId)
        {
            return true;
        }


        /// <summary>
        /// The default attack direction is -1.0 unless a derived class overrides it.
        /// </summary>
        protected virtual float DefaultAttackDirection()
        {
            return -1.0f;
        }

        /// <summary>
        /// True for a slot in use whose command is anything other than NONE, DEATH_BOMB,
        /// WARP_TO_MEET or ENCOURAGE.
        /// </summary>
        private bool IsUniqueCommand(CommandState commandState)
        {
            if (commandState.IsUse && commandState.CommandId != CommandID.NONE &&
                commandState.CommandId != CommandID.DEATH_BOMB && commandState.CommandId != CommandID.WARP_TO_MEET && commandState.CommandId != CommandID.ENCOURAGE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same exclusion list as the CommandState overload, but without the IsUse check.
        /// </summary>
        private bool IsUniqueCommand(CommandID commandId)
        {
            if ( ( commandId != CommandID.NONE ) && ( commandId != CommandID.DEATH_BOMB ) && ( commandId != CommandID.WARP_TO_MEET ) && ( commandId != CommandID.ENCOURAGE ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This does nothing in the base class, so the reservation countdown happens only in a
        /// derived class.
        /// </summary>
        protected virtual void CommandReservationProcess(Int32 countMs)
        {
        }

        
        // コマンドの実行結果を設定する
        protected void SetCommandResult(EventCommandResult commandResultData)
        {
            // Stores a command result and sets the countdown to zero on any live reservation with
            // the same reservation index. When the result pool is full the result is dropped
            // without logging.
            ReuseObject[] cmdResultArray = mCommandResultArray;
            int setIndex = ReuseObject.SearchAndSet(cmdResultArray, commandResultData);
            if (setIndex >= 0)
            {
                mCommandResultList.Add(mCommandResultArray[setIndex]);
                #region コマンド予約を確認
                // Only reservations already in mCommandReservationList match here. Reservations
                // added later are matched by the check at the end of SetCommandActivate.
                foreach (var result in mCommandReservationList)
                {
                    if (result.CommandReservationIndex == mCommandResultArray[setIndex].CommandReservationIndex)
                    {
                        result.mActivateCountdownMs = 0;//即時実行
                    }
                }
                #endregion
            }
        }
    }
}
