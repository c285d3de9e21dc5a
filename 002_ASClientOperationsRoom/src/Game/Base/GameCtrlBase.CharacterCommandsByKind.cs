/*
 * Runs the character-specific special commands for the game controller: each handler takes a
 * command reservation, the acting team and player, and an optional target team, then applies the
 * command's outcome. Handlers that produce a result clear a shared result buffer and fill it with
 * per-team entries. The attack handlers clear the shared mCmdExeHitTeamList, fill it from a
 * short-range collision box, layer effect-mix modifiers for each hit team and pass them to
 * DamageCalculation. Throw and summon handlers register a command object that moves over time
 * instead of dealing damage here. Nearly every handler ends with a Reflect call that pushes the
 * outcome to the player and target, and several handlers only forward to a shared execution
 * routine.
 */
namespace ASClientOperations.Room.Game.Base
{
    using ASBattleMasterData;
    using System.Collections.Generic;
    using System.Linq;

    public partial class GameCtrlBase : ReuseObject
    {
        #region 関数
        #region 攻撃関連

        /*******************************************************
         *              キャラSコマンド関連                     *
         ******************************************************/
        #region キャラ別Sコマンド

            #region 物投げ系
                #region
		        
                /**
                 *  @brief 物投げ系共通処理
                 *  
                 *  @param cmdRes 使用コマンド
                 *  @param myTeam 自チーム情報
                 *  @param targetTeam ターゲットチーム情報
                 *  @param myPlayer 自プレイヤー情報
                 *  @param cmdResult コマンド結果
                 */
                virtual protected CommandResultBaseData ThrowObjectExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
                {
                    // The result object is the shared mCommandResData field, not a new instance,
                    // so it is cleared first; every handler in this file that uses it clears and
                    // refills the same object, so a caller has to read the returned data before
                    // the next handler runs.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    // The object kind starts at 0 and is set only for the five listed command IDs;
                    // any other command logs a warning and carries on with objetId still 0, and
                    // that value then goes into both the spawn-position callback and the object
                    // data below.
                    CommandObjectID objetId = 0;
                    switch (cmdRes.CommandId)
                    {
                        case CommandID.COMMAND_ID_FOURTNIGHT_BOMB:
                            objetId = CommandObjectID.FOURTNIGHT_BOMB;
                            break;
                        case CommandID.COMMAND_ID_COLUMBUS_EGG:
                            objetId = CommandObjectID.COLUMBUS_EGG;
                            break;
                        case CommandID.COMMAND_ID_ASSASSINATION_KNIFE:
                            objetId = CommandObjectID.ASSASSINATION_KNIFE;
                            break;
                        case CommandID.COMMAND_ID_DUMMY_BOMB:
                            objetId = CommandObjectID.DUMMY_BOMB;
                            break;
                        case CommandID.COMMAND_ID_FUSUIN_HIKOU:
                            objetId = CommandObjectID.FUSUIN_HIKOU;
                            break;
                        default:
                            this.Log(LogLevel.WARN, "[ThrowObjectExecution]Not ExisistCommandId.{0}", cmdRes.CommandId);
                            break;
                    }

                    // The hit-area type comes from the command master data, and GetHitAreaRange
                    // turns it into sizes; only size[0] is read later, where its X value is used
                    // as a margin inset from both edges of the landing zone.
                    var crHitArea = MstCommandData.Instance.GetData(cmdRes.CommandId).HitAreaType;
                    var size = GetHitAreaRange(crHitArea);

                    // Only hitarea[0] is read below: it drives the nearest-target search and the
                    // left and right landing bounds. The target argument is null because the
                    // target is only chosen after the area exists.
                    var hitarea = GetCreateHitArea(
                        cmdRes.CommandId,                                                   // @param コマンドID
                        size,                                                               // @param 当たり判定位置・範囲情報
                        cmdRes.mAddHitAreaX,                                                // @param X座標加算値
                        MstCommandData.Instance.GetData(cmdRes.CommandId).CreateAreaType,   // @param エリア作成方法
                        myTeam,                                                             // @param 自分
                        myPlayer,                                                           // @oaran 自分
                        null                                                                // @param 対象
                    );

                    // 最短距離のターゲットを取得
                    var targetTeamId = GetNearestAreaTargetTeam(myTeam, hitarea[0], true);
                    // GetTeam can give back null for the chosen id, and the branch below treats
                    // that case as having no target and throws into the thrower's own front edge
                    // instead.
                    var resultTeam = GetTeam(targetTeamId);
                    // The chosen team id is written into the AreaMaker slot and that slot is added
                    // to the receive list; this is the only entry the returned result gets, since
                    // no damage is calculated here and the thrown object deals its effect later
                    // through periodic processing.
                    result.receiveTeamInfoInstanceArray[(int)ReceiveTeamInfo.AreaMaker].teamId = targetTeamId;
                    result.receiveTeamInfoList.Add(result.receiveTeamInfoInstanceArray[(int)ReceiveTeamInfo.AreaMaker]);

                    // 生成位置
                    Vector3 createPosition = CallbackSetCommandObjectPosition(objetId, myTeam, myPlayer, null);

                    // 着弾位置
                    Vector3 arrivalPos = Vector3.ZERO;
                    // inertia and diffZ stay at 0 unless a branch sets them, so when there is no
                    // target the object has no sideways Z drift. moveTime (70) is the flight time
                    // and also the divisor that spreads each offset evenly over the flight.
                    double inertia = 0;
                    double diffZ = 0;
                    int moveTime = 70;

                    // The landing zone is centred on the hit area's X position. For example,
                    // position.X 20 and range.X 10 give leftX 15 and rightX 25; with size[0].X of
                    // 2 the usable landing band becomes 17 to 23.
                    var leftX = hitarea[0].position.X - (hitarea[0].range.X / 2);
                    var rightX = hitarea[0].position.X + (hitarea[0].range.X / 2);

                    // With no target, the landing point is the inner left edge of the band (leftX
                    // + size[0].X). Y and Z are taken from the thrower's own vehicle, so the
                    // object still lands somewhere and does not fail.
                    if (resultTeam == null)
                    {
                        // 対象がいない場合は自チームの最前列へ捨て身
                        arrivalPos.X = leftX + size[0].X;
                        // Using the thrower's own Y and Z keeps the later diffZ at 0 and makes
                        // ydiff reduce to the fixed upward lift, so the throw travels only along
                        // X.
                        arrivalPos.Y = myTeam.mVehicle.mPosition.Y;
                        arrivalPos.Z = myTeam.mVehicle.mPosition.Z;

                        // The X distance to cover is the landing X plus a fixed 0.5 minus the
                        // spawn X. For example, landing at 17 from a spawn at 10 gives an inertia
                        // of 7.5, spread as about 0.107 per step over the 70-step flight.
                        inertia = (arrivalPos.X + 0.50) - createPosition.X;
                    }
                    else
                    {
                        // 着弾位置が着弾判定エリア内にいるかどうかの判定
                        if (leftX + size[0].X <= resultTeam.mVehicle.mPosition.X && resultTeam.mVehicle.mPosition.X <= rightX - size[0].X)
                        {
                            // 着弾判定エリア内(自サーバ思考)
                            // 思考サーバの着弾点に秒位置同期(途中で曲がったりはしない)
                            arrivalPos = resultTeam.mVehicle.mPosition;
                        }
                        else
                        {
                            // If the target's X lies outside the inset band, the landing X is
                            // clamped to the nearer band edge. With the 17 to 23 band, a target at
                            // 12 lands at 17 and a target at 30 lands at 23, while a target at 19
                            // takes the earlier branch and uses its exact position.
                            if (leftX + size[0].X > resultTeam.mVehicle.mPosition.X)
                            {
                                arrivalPos.X = leftX + size[0].X;
                            }
                            else
                            {
                                arrivalPos.X = rightX - size[0].X;
                            }

                            // Only X is clamped. Y and Z always follow the target vehicle, so the
                            // object still lines up with the target's lane even when it lands
                            // short of or past the target.
                            arrivalPos.Y = resultTeam.mVehicle.mPosition.Y;
                            arrivalPos.Z = resultTeam.mVehicle.mPosition.Z;
                        }

                        // ターゲットとか発生場所とかの位置とかからずれを計算する。  ターゲット位置+0.5 - 発生位置
                        inertia = (arrivalPos.X + 0.50) - createPosition.X;

                        // The Z gap is split into equal per-step parts over the flight. For
                        // example, landing Z 3.5 from spawn Z 0 gives 0.05 per step. This is
                        // computed only when a target exists.
                        diffZ = (arrivalPos.Z - createPosition.Z) / moveTime;
                    }

                    // コマンドオブジェクトセットデータ
                    CommandObjectSetData objData = new CommandObjectSetData();
                    // commandObjectIndex copies the reservation index, which ties the spawned
                    // object back to the command reservation that created it.
                    objData.commandObjectId = objetId;                  // コマンドオブジェクト種別
                    objData.commandObjectIndex = cmdRes.CommandReservationIndex; // コマンドオブジェクト処理指定ID
                    objData.teamId = myTeam.TeamId;                     // チームID
                    objData.userId = myPlayer.UserId;                   // ユーザーID
                    // targetTeamId is whatever the nearest-area search returned, even when GetTeam
                    // found no team for it and the throw fell back to the self-front landing
                    // point.
                    objData.targetTeamId = targetTeamId;                // 追尾対象IDを取得
                    objData.massRate = 1.8f;                            // マス目内に効果が出始めるタイミングの割合(端数切捨)
                    objData.position = createPosition;                  // 生成位置

                    // The object's X speed is the thrower vehicle's current X speed plus the
                    // per-step share of inertia, so a moving thrower's momentum carries into the
                    // projectile. The cap below can replace this value.
                    double moveVec = myTeam.mVehicle.mMoveVector.X + (inertia / moveTime);
                    // The vertical component is the per-step height difference plus a fixed 0.20
                    // upward lift, which gives the arc its rise. For example, at equal heights
                    // ydiff is exactly 0.20.
                    double ydiff = (arrivalPos.Y - myTeam.mVehicle.mPosition.Y) / moveTime + 0.20;   // 放物線

                    // maxAccel converts the configured vehicle max acceleration into a per-step
                    // limit. For example, VehicleMaxAccel 36 with MoveVehicleSecounds 1 gives
                    // 36*1000/3600 = 10, and an attenuation rate of 0.5 brings that to 5.
                    double maxAccel = ((GameParameters.Instance.VehicleMaxAccel * 1000) / (3600 * GameParameters.Instance.MoveVehicleSecounds)) * GameParameters.Instance.MoveVehicleAttenuationRate;
                    // When the thrower is faster than maxAccel, only a damped share of the excess
                    // is kept. With maxAccel 5 and speed 7, sa is 2 and dampRatio is 5/(5+20) =
                    // 0.2, so add is 0.4 and moveVec becomes 5.4 plus inertia/70 instead of 7 plus
                    // inertia/70.
                    if (myTeam.mVehicle.mMoveVector.X > maxAccel)
                    {
                        double sa = myTeam.mVehicle.mMoveVector.X - maxAccel;

                        // 現在加算値の逆数
                        double dampRatio = maxAccel / (maxAccel + (sa * 10));
                        double add = sa * dampRatio;
                        moveVec = maxAccel + add + (inertia / moveTime);
                    }

                    // 放物線
                    objData.moveData = new MoveTargetParabola
                    {
                        mArrvalTime = moveTime,
                        mInertia    = inertia,
                        mMoveVector = new Vector3( moveVec, ydiff, diffZ )
                    };
                    // The explosion payload sets self damage and damage vector to zero, uses an
                    // explosion range of 1.4, and takes the library default for move-vector
                    // attenuation.
                    objData.commandObjData = new ExplosionData()
                    {
                        mDamage = 0, // 自ダメージ 未使用だからゼロ
                        mDamageVector = Vector3.ZERO, // 未使用だからゼロ
                        mExplosionRange = 1.4f, //  爆発範囲
                        mMoveVectorAttenuationRate = ExplosionData.DEFAULT_MOVEVECTOR_ATTENUATION_RATE // 移動ベクトル減衰率等
                    };

                    // This registers the finished object so it can move and explode on later
                    // updates. After that, the create-object reflect runs with a null result and a
                    // null target, so it gets no per-team data from this call.
                    SetCommandObject(objData);

                    CommonCreateObjectExecutionReflect(cmdRes, null, myTeam, myPlayer, null);

                    //周期処理で引っ張る
                    return result;
                }
                #endregion
            #endregion


            #region 攻撃系
                #region
		        /**
                 *  @brief 攻撃(自チーム停止型)科共通処理
                 *  
                 *  @param cmdRes 使用コマンド
                 *  @param myTeam 自チーム情報
                 *  @param targetTeam ターゲットチーム情報
                 *  @param myPlayer 自プレイヤー情報
                 *  @param cmdResult コマンド結果
                 *  @note  
                 *  
                 ************************************
                 * @! 自チームステータス変更あり(自チーム停止型)
                 ************************************
                 *  
                 *  注)処理順序が重要です
                 *  1. ダメージ計算
                 *  2. 固有効果付与
                 *  3. エフェクト計算
                 *  
                 */
                virtual protected CommandResultBaseData CleaveExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
                {
                    // Like the other hit-based handlers, this clears both the shared result and
                    // the shared hit list, so entries left over from a previous command cannot
                    // leak into this one.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    // mCmdExeHitTeamList is a field shared by every hit-based handler, which means
                    // these handlers must not run nested or interleaved.
                    mCmdExeHitTeamList.Clear();

                    // commandObjectIdは使用していないのでゼロを指定
                    EffectMixGive effectMix = GetEffectMixGive( myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE );

                    // Only the first reserved hit area is tested, offset by the reservation's
                    // extra X. The final argument is false here, while
                    // ExorcistCommandCancellerExecution passes true.
                    TeamCtrl[] hitTeams = CollisionBoxShortRange( myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false );
                    if ( hitTeams != null )
                    {
                        mCmdExeHitTeamList.AddRange( hitTeams );
                    }

                    // When nothing is hit, damage and status handling are skipped, but
                    // CommonExecutionReflect still runs below, so using the command is still
                    // reflected to the player.
                    if ( mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0 )
                    {
                        // ダメージパラメータ
                        // @note  CommandID、CommandObjectIdでの条件分岐は最低限に
                        DamageParameters damageParam = new DamageParameters();

                        // One DamageParameters instance is shared by every hit team, tuned only
                        // for the listed commands. Any other command, including the two status
                        // commands handled further down, uses the default-constructed parameters.
                        switch ( cmdRes.CommandId )
                        {
                            case CommandID.COMMAND_ID_FUSINO_SHOKU: // ブリュンヒルデ
                                damageParam.damageBrake = 0.9f;
                                break;

                            case CommandID.COMMAND_ID_KAIYO_HOMARE: // ゴードン
                                damageParam.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                                break;

                            case CommandID.COMMAND_ID_HOLY_BLADE_CRAVE:
                                damageParam.damageType      = DamageType.DIRECT;
                                // Holy Blade switches to direct damage with a base value computed
                                // from the attacker's team, a factor of 1.0, and a penetration of
                                // 30f/100 = 0.3 (floating-point division because of the f suffix),
                                // plus large knockback and a large stop count.
                                damageParam.baseDamage      = GeneralHolyBladeDamageCalc( myTeam );
                                damageParam.damageFactor    = 1.0f;
                                damageParam.penetration     = 30f / 100;
                                damageParam.damageVector    = CommonMethods.DAMAGE_VECTOR_LARGE;
                                damageParam.damageStopCount = CommonMethods.DAMAGE_STOP_LARGE;
                                break;

                            case CommandID.COMMAND_ID_DEVIL_BUSTER: // デンガルテン
                                damageParam.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                                break;
                        }

                        // Each hit team gets its own result entry and its own effect-mix
                        // calculation. The notes inside the loop give the required order: damage
                        // first, then the command-specific effects.
                        foreach ( TeamCtrl attackTargetTeam in mCmdExeHitTeamList )
                        {
                            // GetAndSetTeamInfo returns the result entry for this team id. The
                            // entry is then replaced by whatever DamageCalculation returns, and
                            // the status code below writes into that returned entry.
                            ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, attackTargetTeam.TeamId );

                            // @note  effectMixを格納する場所を1つにしてるので、
                            //        個別にエフェクトmixを追加する展開
                            // @note  この実装ではcommandObjectIdは必要ないらしいのでゼロ
                            EffectMixGive effectMixGive = GetEffectMixGive( effectMix, myTeam, myPlayer, attackTargetTeam, cmdRes.CommandId, CommandObjectID.NONE );
                            // The receive mix is built from the target's point of view and passes
                            // the real command ID, unlike the random-shooting and canceller
                            // handlers, which pass CommandID.NONE.
                            EffectMixReceive effectMixRec = GetEffectMixReceive( attackTargetTeam, myTeam, cmdRes.CommandId );

                            // This third layer runs the give mix through the overload that takes
                            // only the attacker's team and player. RemoteAreaAttackExecution skips
                            // this step.
                            effectMixGive = GetEffectMixGive( effectMixGive, myTeam, myPlayer );

                            // ダメージ計算
                            // @note  固有ダメージ処理等は、このタイミングで演算を追加してください
                            resultTeam = DamageCalculation( myTeam, myPlayer, attackTargetTeam, damageParam, effectMixGive, effectMixRec, resultTeam, result );

                            // The status effects are blocked only when the target has both
                            // conditions: an EFFECT_ID_TEAM_RECOVER_STOP_INVALID_FOR_ATTACK effect
                            // and any effect of type REVERSE_ATTACK_INVALID. The test below
                            // reduces to "not the first or not the second".
                            bool isRecoverStopInvalidForAttack =
                                attackTargetTeam.mCommonEffectList.Exists( a => ( a.mEffectId == EffectID.EFFECT_ID_TEAM_RECOVER_STOP_INVALID_FOR_ATTACK ) );
                            bool isReverseAttacklInvalid =
                                attackTargetTeam.mCommonEffectList.Any( a => ( a.mEffectType == EffectType.REVERSE_ATTACK_INVALID ) );

                            switch ( cmdRes.CommandId )
                            {
                                // スパーク
                                case CommandID.COMMAND_ID_LIGHTNINGSTRIKE:
                                    // Truth table: without the first flag, paralysis always
                                    // applies; with the first flag but not the second, it applies;
                                    // with both, it is skipped. The effect bit is then ORed into
                                    // the damage info for the attacker's team, even if the
                                    // paralysis builder returned effectId 0 and no effect was
                                    // added.
                                    if ( false == isRecoverStopInvalidForAttack ||
                                        ( true == isRecoverStopInvalidForAttack && false == isReverseAttacklInvalid ) )
                                    {
                                        // パラライズエフェクト付与
                                        EffectSetData msg = CreateParalysisEffectData( attackTargetTeam );
                                        // An effectId of 0 from the builder means there is no
                                        // effect to add, so SetAddEffectData is called only for a
                                        // real effect.
                                        if ( msg.effectId != 0 )
                                        {
                                            SetAddEffectData( msg, resultTeam );
                                        }

                                        // 獲得情報にエフェクトビットを追加
                                        resultTeam.GetDamageInfo( myTeam.TeamId, false ).effectBitArray |= 0x0000000000000004;
                                    }
                                    break;

                                // ダストラー
                                case CommandID.COMMAND_ID_POISONOUS_ARROW:
                                    // The same gate as the paralysis case decides whether poison
                                    // applies. The poison builder also takes the attacker's team
                                    // and player, and this case ORs in a different effect bit into
                                    // the attacker's damage info.
                                    if ( false == isRecoverStopInvalidForAttack ||
                                        ( true == isRecoverStopInvalidForAttack && false == isReverseAttacklInvalid ) )
                                    {
                                        // ポイズンエフェクト付与
                                        EffectSetData msg = CreatePoisonEffectData( attackTargetTeam, myTeam, myPlayer );
                                        if ( msg.effectId != 0 )
                                        {
                                            SetAddEffectData( msg, resultTeam );
                                        }

                                        // 獲得情報にエフェクトビットを追加
                                        resultTeam.GetDamageInfo( myTeam.TeamId, false ).effectBitArray |= 0x0000000000000008;
                                    }
                                    break;
                            }
                        }
                    }

                    // 自プレイヤー & targetに、一部の演算結果を反映させる。
                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            #endregion


            #region 射程範囲へ攻撃系
                #region
            /*
            *  @brief 射程範囲へ攻撃系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            *  @note  
            *  
            *  注)処理順序が重要です
            *  1. ダメージ計算
            *  2. 固有効果付与
            *  3. エフェクト計算
            */
                virtual protected CommandResultBaseData RemoteAreaAttackExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This follows the same clear, collide and loop flow as CleaveExecution, but
                    // has no command-specific status effects and no third effect-mix layer.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    mCmdExeHitTeamList.Clear();

                    // commandObjectIdは使用していないのでゼロを指定
                    EffectMixGive effectMix = GetEffectMixGive( myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE );

                    // The collision test uses the first reserved hit area plus the extra X offset,
                    // with the last argument false, the same as the melee handler.
                    TeamCtrl[] hitTeams = CollisionBoxShortRange( myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false );
                    if ( hitTeams != null )
                    {
                        mCmdExeHitTeamList.AddRange( hitTeams );
                    }

                    if ( mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0 )
                    {
                        // ダメージパラメータ
                        DamageParameters damageParam = new DamageParameters();

                        // Only ENGINE_BLADE overrides the shared parameters, switching to medium
                        // damage factor, knockback and stop count. Every other command routed here
                        // uses the defaults.
                        switch ( cmdRes.CommandId )
                        {
                            case CommandID.COMMAND_ID_ENGINE_BLADE: // ミヤモト
                                damageParam.damageFactor    = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                                damageParam.damageVector    = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                                damageParam.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                                break;
                        }

                        foreach ( TeamCtrl attackTargetTeam in mCmdExeHitTeamList )
                        {
                            ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, attackTargetTeam.TeamId );

                            // @note  effectMixを格納する場所を1つにしてるので、
                            //        個別にエフェクトmixを追加する展開
                            // @note  この実装ではcommandObjectIdは必要ないらしいのでゼロ
                            EffectMixGive effectMixGive = GetEffectMixGive( effectMix, myTeam, myPlayer, attackTargetTeam, cmdRes.CommandId, CommandObjectID.NONE );
                            // The receive mix uses the real command ID. The give mix ends after
                            // the per-target layer, without the extra attacker-only pass that
                            // CleaveExecution applies.
                            EffectMixReceive effectMixRec = GetEffectMixReceive( attackTargetTeam, myTeam, cmdRes.CommandId );

                            // ダメージ計算
                            // @note  固有ダメージ処理等は、このタイミングで演算を追加してください
                            resultTeam = DamageCalculation( myTeam, myPlayer, attackTargetTeam, damageParam, effectMixGive, effectMixRec, resultTeam, result );
                        }

                    }

                    // 自プレイヤー & targetに、一部の演算結果を反映させる。
                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
                #endregion

            #region 射程範囲へ追加ダメージ攻撃系
                #region
            /*
            *  @brief 射程範囲へ追加ダメージ攻撃系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            *  @note  
            *  
            *  注)処理順序が重要です
            *  1. ダメージ計算
            *  2. 固有効果付与
            *  3. エフェクト計算
            */
                virtual protected CommandResultBaseData PiratesRandomShootingExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This uses the shared result and hit list like the other attack handlers, but
                    // builds fresh damage parameters for each target from a random hit count.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    mCmdExeHitTeamList.Clear();

                    // commandObjectIdは使用していないのでゼロを指定
                    EffectMixGive effectMix = GetEffectMixGive( myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE );

                    TeamCtrl[] hitTeams = CollisionBoxShortRange( myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false );
                    if ( hitTeams != null )
                    {
                        mCmdExeHitTeamList.AddRange( hitTeams );
                    }

                    if ( mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0 )
                    {
                        foreach ( TeamCtrl attackTargetTeam in mCmdExeHitTeamList )
                        {
                            int cnt = 0;

                            // Each hit team gets its own draw from GetRand(), so two teams hit by
                            // the same command can take different numbers of hits.
                            cnt = GetRand().Next( 1, 11 );
                                

                            // Targets whose draw is not positive are skipped entirely and get no
                            // result entry. With the arguments passed here, the draw is meant to
                            // start at 1.
                            if ( cnt > 0 )
                            {
                                // Everything scales linearly with cnt. For example, cnt 4 gives a
                                // damage factor of 0.4, a knockback X of 0.026, a stop count of
                                // 264 and a hitCount of 4. The stop count and hit count are
                                // narrowed to ushort and byte.
                                ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, attackTargetTeam.TeamId );

                                // ダメージパラメータ
                                DamageParameters damageParam = new DamageParameters
                                {
                                    damageFactor    = 0.1f * cnt,
                                    damageVector    = new Vector3( 0.0065f * cnt, 0, 0 ),
                                    damageStopCount = (ushort)(66 * cnt),
                                    hitCount        = (byte)cnt
                                };


                                // @note  effectMixを格納する場所を1つにしてるので、
                                //        個別にエフェクトmixを追加する展開
                                // @note  この実装ではcommandObjectIdは必要ないらしいのでゼロ
                                EffectMixGive effectMixGive = GetEffectMixGive( effectMix, myTeam, myPlayer, attackTargetTeam, cmdRes.CommandId, CommandObjectID.NONE );
                                // No command-specific receive data is requested here; only the
                                // give mix carries the command ID.
                                EffectMixReceive effectMixRec = GetEffectMixReceive( attackTargetTeam, myTeam, CommandID.NONE ); //@note 0番は無視

                                // This applies the same attacker-only give layer as
                                // CleaveExecution, after the per-target layer.
                                effectMixGive = GetEffectMixGive( effectMixGive, myTeam, myPlayer );

                                // ダメージ計算
                                // @note  固有ダメージ処理等は、このタイミングで演算を追加してください
                                resultTeam = DamageCalculation( myTeam, myPlayer, attackTargetTeam, damageParam, effectMixGive, effectMixRec, resultTeam, result );
                                // The hit count is written into param1 of the entry that
                                // DamageCalculation returned, so the number of hits can be read
                                // from the result afterwards.
                                resultTeam.param1 = cnt;
                            }
                        }

                    }

                    // 自プレイヤー & targetに、一部の演算結果を反映させる。
                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    // The hit teams and their hit counts stay in the shared buffer until the next
                    // handler clears it.
                    return result;
                }
                #endregion
            #endregion

            #region 減速範囲へ攻撃系
                #region
            /*
            *  @brief 減速範囲へ攻撃系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                protected CommandResultBaseData PiratesBrakeExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This handler adds no logic of its own. The pirate brake command is handled
                    // entirely by the shared brake execution, which returns its own result.
                    return BrakeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion

            #region 回避固定攻撃系
                #region
            /*
            *  @brief 回避固定攻撃系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                protected CommandResultBaseData KnightChargeExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The knight charge is handled entirely by the shared dash execution, with all
                    // arguments forwarded unchanged.
                    return DashExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion

            #region 貫通攻撃系
                #region
            /*
            *  @brief 貫通攻撃系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                protected CommandResultBaseData KnightCleaveExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The knight cleave reuses CleaveExecution. It gets the parameter tweaks and
                    // status effects only if its command ID matches one of the cases handled
                    // there; otherwise it uses the defaults.
                    return CleaveExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion
                

            #region 対象取れる物投げ
                #region
            /*
            *  @brief 対象取れる物投げ系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                protected CommandResultBaseData AquaWitchIceBallExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The ice ball is handled by the shared target-allow execution, the same
                    // routine used by the elf snipe, shikigami and weakpoint shot commands.
                    return TargetAllowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion

            #region 回復系
                #region
            /*
            *  @brief 回復系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                protected CommandResultBaseData AquaWitchHealExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The heal is handled entirely by the shared HealExecution, with all arguments
                    // passed through.
                    return HealExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion

            #region 対象取るけど撃たない
                #region
            /*
            *  @brief 対象取るけど撃たないスナイプ系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                protected CommandResultBaseData ElfSnipeAllowExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The elf snipe reuses the shared target-allow execution with no changes.
                    return TargetAllowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion

            #region 対象単体解除
                #region
            /*
            *  @brief 対象単体解除共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                virtual protected CommandResultBaseData ElfAilmentCureExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // 自分orターゲットに、演算結果を反映させる。
                    ElfAilmentCureExecutionReflect( cmdRes, null, myTeam, myPlayer, targetTeam );

                    // Unlike the buffer-based handlers, nothing is written into mCommandResData
                    // here.
                    return null;
                }
                #endregion
            #endregion

            #region 効果付与系
                #region
            /*
             *  @brief 効果付与系
             *             
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
           */
                virtual protected CommandResultBaseData ChameleonInvisibleExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This only buffs the user's own team: its result entry is the only one
                    // created, and the invisible effect's duration comes from the effect master
                    // data for this group and ID.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, myTeam.TeamId );
                    EffectSetData msg = new EffectSetData
                    {
                        effectGroupId   = EffectGroupID.COMMAND_INVISIBLE,
                        effectId        = EffectID.EFFECT_ID_INVISIBLE,
                        userId          = myPlayer.UserId,                              // 付与者へは恐らく不要
                        setTeamId       = myTeam.TeamId,
                        setUserId       = myPlayer.UserId,
                        countdownMs     = MstEffectData.Instance.GetData( EffectGroupID.COMMAND_INVISIBLE, EffectID.EFFECT_ID_INVISIBLE ).EffectTime,
                        passiveFlg      = false,
                    };

                    // The effect is added to the team's result entry before reflection, so
                    // CommonExecutionReflect can see it in the result.
                    SetAddEffectData( msg, resultTeam );

                    // 自プレイヤー & targetに、一部の演算結果を反映させる。
                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            #endregion

            #region 物投げ系
                #region
            /*
             *  @brief ポイズンブレス
             *  
             *  @param cmdRes使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
           */
                protected CommandResultBaseData ChameleonPoisonBreathExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // Poison breath is handled by the shared energy-bomb routine rather than by
                    // ThrowObjectExecution.
                    return EnergyBombFExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion

            #region コマンド使用不可系
                #region
            /*
            *  @brief コマンド使用不可系共通処理
            *  
            *  @param cmdRes               使用コマンド
            *  @param myTeam               自チーム情報
            *  @param targetTeam           ターゲットチーム情報
            *  @param myPlayer             自プレイヤー情報
            *  @param cmdResult            コマンド結果
            */
                virtual protected CommandResultBaseData ExorcistCommandCancellerExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This handler uses a different shared buffer, mCommandResCmdIdsData, which
                    // can also carry a list of reservation indices. The list of indices to cancel
                    // is built fresh on every call.
                    CommandResultCommandIds result = mCommandResCmdIdsData;
                    List<uint> useCmdIndex = new List<uint>();
                    result.Clear();

                    mCmdExeHitTeamList.Clear();

                    // commandObjectIdは使用していないのでゼロを指定
                    EffectMixGive effectMix = GetEffectMixGive( myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE );

                    // The last collision argument is true here, unlike in the damage handlers, so
                    // the set of teams this collision reports can differ from theirs.
                    TeamCtrl[] hitTeams = CollisionBoxShortRange( myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, true );
                    if ( hitTeams != null )
                    {
                        mCmdExeHitTeamList.AddRange( hitTeams );
                    }

                    if ( mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0 )
                    {
                        // ダメージパラメータ
                        // @note  CommandID、CommandObjectIdでの条件分岐は最低限に
                        DamageParameters damageParam = new DamageParameters();

                        foreach ( TeamCtrl attackTargetTeam in mCmdExeHitTeamList )
                        {
                            ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, attackTargetTeam.TeamId );

                            // @note  effectMixを格納する場所を1つにしてるので、
                            //        個別にエフェクトmixを追加する展開
                            // @note  この実装ではcommandObjectIdは必要ないらしいのでゼロ
                            EffectMixGive effectMixGive = GetEffectMixGive( effectMix, myTeam, myPlayer, attackTargetTeam, cmdRes.CommandId, CommandObjectID.NONE );
                            // As in the random-shooting handler, no command-specific receive data
                            // is requested.
                            EffectMixReceive effectMixRec = GetEffectMixReceive( attackTargetTeam, myTeam, CommandID.NONE ); //@note 0番は無視

                            effectMixGive = GetEffectMixGive( effectMixGive, myTeam, myPlayer );

                            // ダメージ計算
                            // @note  固有ダメージ処理等は、このタイミングで演算を追加してください
                            resultTeam = DamageCalculation( myTeam, myPlayer, attackTargetTeam, damageParam, effectMixGive, effectMixRec, resultTeam, result );

                            // キャンセル対象次コマン登録を探し、スキップ対象にする
                            for ( int i = 0; i < mCommandReservationList.Count; ++i )
                            {
                                if ( RemoveCondition.NONE == mCommandReservationList[i].RemoveCon )
                                {
                                    if ( mCommandReservationList[i].TeamId == attackTargetTeam.TeamId )
                                    {
                                        if ( CommandID.COMMAND_ID_HAYABUSA == mCommandReservationList[i].CommandId ||
                                            CommandID.COMMAND_ID_GEKKO_KYOMON == mCommandReservationList[i].CommandId ||
                                            CommandID.COMMAND_ID_GEKKO_KYOMON_F == mCommandReservationList[i].CommandId )
                                        {
                                            // Only the reservation index is recorded here. This
                                            // method does not modify the reservation list itself;
                                            // the collected indices are passed on through the
                                            // result.
                                            useCmdIndex.Add( mCommandReservationList[i].CommandReservationIndex );
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // commandResIndexArray is assigned only when at least one reservation matched.
                    // Otherwise it keeps whatever value result.Clear() left in it.
                    if ( useCmdIndex.Count > 0 )
                    {
                        result.commandResIndexArray = useCmdIndex.ToArray();
                    }

                    // The canceller uses its own reflect method instead of CommonExecutionReflect,
                    // and passes it the result together with the collected indices.
                    ExorcistCommandCancellerExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            #endregion

            #region ビーストティマー系
                #region
            /**
             *  @brief 準備基礎 Sコマンド
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             */
                virtual protected CommandResultBaseData BeasttimerDashExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This buffs only the user's own team. Unlike most effects in this file, the
                    // duration (3000 ms) and strength (param1 0.0125) are fixed in code instead of
                    // read from the effect master data.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, myTeam.TeamId );
                    EffectSetData msg = new EffectSetData
                    {
                        effectGroupId = EffectGroupID.BEASTTIMER_DASH,
                        effectId = EffectID.NODEATH_F_POINT_UP,
                        countdownMs = 3000,
                        passiveFlg = false,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                        param1 = 0.0125f,
                    };

                    // The effect goes into the user's own team entry, and the reflect then runs
                    // with the original targetTeam argument.
                    SetAddEffectData( msg, resultTeam );

                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }

            /**
             *  @brief 狂化 Sコマンド
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             *  @note  
             *  用途:自チームへ3種の効果を同時に付与
             */
                virtual protected CommandResultBaseData BeasttimerBerserkExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This adds three effects from the same group to the user's own team. Each
                    // effect reads its own duration from the master data, so the three can expire
                    // at different times.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, myTeam.TeamId );
                    EffectSetData berserkMsg = new EffectSetData
                    {
                        effectGroupId = EffectGroupID.BEASTTIMER_BERSERK,
                        effectId = EffectID.BERSERK,
                        countdownMs = MstEffectData.Instance.GetData( EffectGroupID.BEASTTIMER_BERSERK, EffectID.BERSERK ).EffectTime,
                        passiveFlg = false,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                    };

                    SetAddEffectData( berserkMsg, resultTeam );

                    // The attack-up effect's strength is 0.5 in param1. The group is the same as
                    // the berserk effect, and only the effect ID differs.
                    EffectSetData attackUpMsg = new EffectSetData
                    {
                        effectGroupId = EffectGroupID.BEASTTIMER_BERSERK,
                        effectId = EffectID.ATTACK_POWER_UP,
                        countdownMs = MstEffectData.Instance.GetData( EffectGroupID.BEASTTIMER_BERSERK, EffectID.ATTACK_POWER_UP ).EffectTime,
                        passiveFlg = false,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                        param1 = 0.5f,
                    };

                    SetAddEffectData( attackUpMsg, resultTeam );

                    // A received-damage-up of 0.3 in param1 is added alongside the attack boost.
                    // All three effects go into the same result entry before the single reflect
                    // call.
                    EffectSetData damageUpMsg = new EffectSetData
                    {
                        effectGroupId = EffectGroupID.BEASTTIMER_BERSERK,
                        effectId = EffectID.RECEIVE_DAMAGE_UP,
                        countdownMs = MstEffectData.Instance.GetData( EffectGroupID.BEASTTIMER_BERSERK, EffectID.RECEIVE_DAMAGE_UP ).EffectTime,
                        passiveFlg = false,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                        param1 = 0.3f,
                    };

                    SetAddEffectData( damageUpMsg, resultTeam );

                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            #endregion

            #region ヴァイキング系
                #region
            /**
             *  @brief 優秀な矢盾構え Sコマンド
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             */
                virtual protected CommandResultBaseData VikingIronWallExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This sets a damage-limit effect on the user's own team, with its duration
                    // taken from the master data. It is the only effect in this file created with
                    // passiveFlg set to true.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, myTeam.TeamId );
                    EffectSetData msg = new EffectSetData
                    {
                        effectGroupId = EffectGroupID.VIKING_IRON_WALL,
                        effectId = EffectID.DAMAGE_LIMIT,            // 被ダメージ制限
                        countdownMs = MstEffectData.Instance.GetData( EffectGroupID.VIKING_IRON_WALL, EffectID.DAMAGE_LIMIT ).EffectTime,
                        passiveFlg = true,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                    };

                    SetAddEffectData( msg, resultTeam );

                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            #endregion

            #region ヴァイキング系
                #region
            /**
             *  @brief うおー! Sコマンド
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             */
                virtual protected CommandResultBaseData VikingIronBodyExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This sets a debuff-resistance effect on the user's own team, with its
                    // duration taken from the master data and no param1 value.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();

                    ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, myTeam.TeamId );
                    EffectSetData msg = new EffectSetData
                    {
                        effectGroupId = EffectGroupID.VIKING_IRON_BODY,
                        effectId = EffectID.VIKING_DEBUFF_RES,            // 被デバフ抵抗
                        countdownMs = MstEffectData.Instance.GetData( EffectGroupID.VIKING_IRON_BODY, EffectID.VIKING_DEBUFF_RES ).EffectTime,
                        passiveFlg = false,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                    };

                    SetAddEffectData( msg, resultTeam );

                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            #endregion

            #region 陰陽師系
                #region
            /**
             *  @brief 呪殺命令 Sコマンド
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             *  @note  
             *  用途:お宝所持チームに対して使用可能な効果付与
             */
                virtual protected CommandResultBaseData OnmyojiRestraintExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // This ignores the targetTeam argument for choosing who is affected; the
                    // affected team is the one that currently owns the treasure.
                    CommandResultBaseData result = mCommandResData;
                    result.Clear();


                    // The effect is added only if a treasure owner exists, is not the user's own
                    // team, and is in the PLAY_QUEST state. Otherwise the result stays empty, but
                    // CommonExecutionReflect still runs.
                    TeamCtrl resultTeam = GetTeam( Treasure.OwnerTeamId );
                    if( resultTeam != null && 
                        resultTeam.TeamId != myTeam.TeamId &&
                        resultTeam.MyState == TeamState.PLAY_QUEST )
                    {
                        ResultTeamInfo resInfoTeam = GetAndSetTeamInfo( result, resultTeam.TeamId );
                        // The effect is placed on the treasure owner's entry, while setTeamId and
                        // setUserId record the caster. Its strength is 5 in param1, and its
                        // duration comes from the master data.
                        EffectSetData msg = new EffectSetData
                        {
                            effectGroupId = EffectGroupID.ONMYOJI_RESTRAINT,
                            effectId = EffectID.ONMYOJI_TREASURE_RECOVERY,
                            setTeamId = myTeam.TeamId,
                            setUserId = myPlayer.UserId,
                            countdownMs = MstEffectData.Instance.GetData( EffectGroupID.ONMYOJI_RESTRAINT, EffectID.ONMYOJI_TREASURE_RECOVERY ).EffectTime,
                            param1 = 5f,
                        };

                        SetAddEffectData( msg, resInfoTeam );
                    }

                    CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                    return result;
                }
                #endregion
            
                #region 召喚 Sコマンド

                    #region
                    /*
                     *  @brief 召喚系S共通
                     *  
                     *  @param cmdRes               使用コマンド
                     *  @param myTeam               自チーム情報
                     *  @param targetTeam           ターゲットチーム情報
                     *  @param myPlayer             自プレイヤー情報
                     *  @param cmdResult            コマンド結果
                    */
                    protected CommandResultBaseData OnmyojiShikigamiExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                    {
                        // The shikigami summon is handled by the shared target-allow execution,
                        // with no changes.
                        return TargetAllowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                    }
                    #endregion
                #endregion
            #endregion

            #region コマイヌ系
                #region ル-ジュ系
                    #region
                    /**
                     *  @brief 突進型ルージュ系共通
                     *  
                     *  @param cmdRes               使用コマンド
                     *  @param myTeam               自チーム情報
                     *  @param targetTeam           ターゲットチーム情報
                     *  @param myPlayer             自プレイヤー情報
                     *  @param cmdResult            コマンド結果
                     */
                    virtual protected CommandResultBaseData KomainuImpactExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                    {
                        // This uses the same clear, collide and layered effect-mix flow as
                        // CleaveExecution, except that the knockback direction is chosen
                        // separately for each target.
                        CommandResultBaseData result = mCommandResData;
                        result.Clear();

                        mCmdExeHitTeamList.Clear();

                        // commandObjectIdは使用していないのでゼロを指定
                        EffectMixGive effectMix = GetEffectMixGive( myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE );
                            TeamCtrl[] hitTeams = CollisionBoxShortRange( myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false );
                        if ( hitTeams != null )
                        {
                            mCmdExeHitTeamList.AddRange( hitTeams );
                        }

                        if ( mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0 )
                        {
                            // ダメージパラメータ
                            // @note  CommandID、CommandObjectIdでの条件分岐は最低限に
                            DamageParameters damageParam = new DamageParameters();

                            //　速度差でノックバック方向が左右されるのでそれを設定する
                            foreach ( TeamCtrl attackTargetTeam in mCmdExeHitTeamList )
                            {

                                // The single damageParam instance is overwritten on every pass
                                // before DamageCalculation, so each target gets the direction that
                                // matches its own position and no earlier value carries over.
                                ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, attackTargetTeam.TeamId );

                                // A target strictly ahead in X is knocked forward, while a target
                                // level with or behind the attacker is knocked back. For example,
                                // a target at 50 against an attacker at 48 goes forward, and a
                                // target at 48 goes back.
                                if( attackTargetTeam.mVehicle.mPosition.X - myTeam.mVehicle.mPosition.X > 0 )
                                {
                                    damageParam.damageVector = CommonMethods.DAMAGE_VECTOR_IMPACT_FRONT;    //　前に吹き飛ぶぜ
                                }
                                else
                                {
                                    damageParam.damageVector = CommonMethods.DAMAGE_VECTOR_IMPACT_BACK;     //　後ろに吹き飛ぶぜ
                                }

                                // @note  effectMixを格納する場所を1つにしてるので、
                                //        個別にエフェクトmixを追加する展開
                                // @note  この実装ではcommandObjectIdは必要ないらしいのでゼロ
                                EffectMixGive effectMixGive = GetEffectMixGive( effectMix, myTeam, myPlayer, attackTargetTeam, cmdRes.CommandId, CommandObjectID.NONE );
                                // The receive mix uses the real command ID, and the attacker-only
                                // give layer follows, the same as in the melee handler.
                                EffectMixReceive effectMixRec = GetEffectMixReceive( attackTargetTeam, myTeam, cmdRes.CommandId );

                                effectMixGive = GetEffectMixGive( effectMixGive, myTeam, myPlayer );

                                // ダメージ計算
                                // @note  固有ダメージ処理等は、このタイミングで演算を追加してください
                                resultTeam = DamageCalculation( myTeam, myPlayer, attackTargetTeam, damageParam, effectMixGive, effectMixRec, resultTeam, result );
                            }
                        }

                        // 自プレイヤー & targetに、一部の演算結果を反映させる。
                        CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                        return result;
                    }
                    #endregion
                #endregion

                #region プロテクション系
                    #region
                    /**
                     *  @brief 被ダメージ軽減系共通
                     *  
                     *  @param cmdRes               使用コマンド
                     *  @param myTeam               自チーム情報
                     *  @param targetTeam           ターゲットチーム情報
                     *  @param myPlayer             自プレイヤー情報
                     *  @param cmdResult            コマンド結果
                     */
                    virtual protected CommandResultBaseData KomainuDamageCutExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                    {
                        // This adds a PROTECTION effect to the user's own team, with its duration
                        // taken from the master data and a strength of 0.3 in param1.
                        CommandResultBaseData result = mCommandResData;
                        result.Clear();
                        
                        ResultTeamInfo resultTeam = GetAndSetTeamInfo( result, myTeam.TeamId );
                        EffectSetData msg = new EffectSetData
                        {
                            effectGroupId   = EffectGroupID.PROTECTION,
                            effectId        = EffectID.PROTECTION,
                            countdownMs     = MstEffectData.Instance.GetData( EffectGroupID.PROTECTION, EffectID.PROTECTION ).EffectTime,
                            passiveFlg      = false,
                            setTeamId       = myTeam.TeamId,
                            setUserId       = myPlayer.UserId,
                            param1          = 0.3f,
                        };

                        // The effect goes into the user's own team entry before
                        // CommonExecutionReflect runs, in the same order as the other buff
                        // handlers.
                        SetAddEffectData( msg, resultTeam );

                        CommonExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                        return result;
                    }
                #endregion
            #endregion
            #endregion

            #region ガンマン系
                #region
            /**
             *  @brief 対象取るけど撃たない
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             *  @note  
             *  用途:自走ターゲットロックオンドローンみたいな
             */
                protected CommandResultBaseData GunmanWeakpointShotExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The weakpoint shot is handled by the shared target-allow execution, the same
                    // routine used by the snipe and ice ball commands.
                    return TargetAllowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                
                #region リロード Sコマンド
                    /**
                     *  @brief リロード Sコマンド
                     *  
                     *  @param cmdRes               使用コマンド
                     *  @param myTeam               自チーム情報
                     *  @param targetTeam           ターゲットチーム情報
                     *  @param myPlayer             自プレイヤー情報
                     *  @param cmdResult            コマンド結果
                     *  @note  
                     *  用途:全コマンドリセットやWスロット開放とか
                     */
                    virtual protected CommandResultBaseData GunmanReloadExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                    {
                        // The shared result is cleared, but nothing is written into it here;
                        // everything the reload does happens inside GunmanReloadExecutionReflect,
                        // which is given that cleared result.
                        CommandResultBaseData result = mCommandResData;
                        result.Clear();

                        GunmanReloadExecutionReflect( cmdRes, result, myTeam, myPlayer, targetTeam );

                        // The returned object is the shared buffer, in whatever state the reload
                        // reflect left it.
                        return result;
                    }
                #endregion
            #endregion
            #endregion

            #region シャーマン系
                #region
            /**
             *  @brief 攻撃系物投げ
             *  
             *  @param cmdRes               使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
             *  @note  
             *  用途:挙動は物投げと同じ
             */
                protected CommandResultBaseData ShamanBombExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The shaman bomb reuses ThrowObjectExecution, so its object kind comes from
                    // that method's switch, and an unlisted command ID there logs a warning and
                    // falls back to 0.
                    return ThrowObjectExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }

                #region 召喚誘導系
                    /*
                    *  @brief 召喚系共通
                    *  
                    *  @param cmdRes               使用コマンド
                    *  @param myTeam               自チーム情報
                    *  @param targetTeam           ターゲットチーム情報
                    *  @param myPlayer             自プレイヤー情報
                    *  @param cmdResult            コマンド結果
                    */
                    virtual protected CommandResultBaseData ShamanSongExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
                    {
                        // コマンドオブジェクトセットデータ
                        CommandObjectSetData objData = new CommandObjectSetData();
                        // The navigator object is spawned at the user's own vehicle position and
                        // follows the user's own team, so the team id and the target team id are
                        // the same.
                        objData.commandObjectId     = CommandObjectID.NAVIGATOR;        // コマンドオブジェクト種別
                        objData.commandObjectIndex  = cmdRes.CommandReservationIndex;   // コマンドオブジェクト処理指定ID
                        objData.teamId              = myTeam.TeamId;                    // チームID
                        objData.userId              = myPlayer.UserId;                  // ユーザーID
                        objData.targetTeamId        = myTeam.TeamId;                    // 追尾対象ID
                        objData.massRate            = 1.8f;                             // マス目内に効果が出始めるタイミングの割合(端数切捨)
                        objData.position            = myTeam.mVehicle.mPosition;        // 生成位置

                                                                                        // 移動方法
                        MoveBaseData moveData = new MoveFocus
                        {
                            mOffset = Vector3.ZERO,     // 焦点の位置ｵﾌｾｯﾄ

                            mTeamId = myTeam.TeamId,
                        };

                        objData.moveData = moveData;


                        // This uses SetCommandObjectForExucution rather than the SetCommandObject
                        // call used by the throw handler.
                        SetCommandObjectForExucution( objData );

                        // The reflect gets a null result and a null target, and the handler
                        // returns null, so callers must accept a null result from this command.
                        CommonExecutionReflect( cmdRes, null, myTeam, myPlayer, null );

                        return null;
                    }
                #endregion
                #endregion
            #endregion

            #region フジン系
                #region
            /**
             *  @brief 物投げ系共通処理
             *  
             *  @param cmdRes使用コマンド
             *  @param myTeam               自チーム情報
             *  @param targetTeam           ターゲットチーム情報
             *  @param myPlayer             自プレイヤー情報
             *  @param cmdResult            コマンド結果
           */
                protected CommandResultBaseData FuzinWhirlwindExecution( CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam )
                {
                    // The whirlwind reuses the shared energy-bomb routine, the same one used by
                    // the chameleon poison breath.
                    return EnergyBombFExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
                }
                #endregion
            #endregion
        #endregion // キャラ別Sコマンド
        #endregion // 攻撃関連

        #endregion // 関数
    }
}
