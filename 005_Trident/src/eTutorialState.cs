/*
 * Gives the account tutorial's progress stages fixed numbers and, in the same enum, names each
 * battle tutorial step by taking the integer of a member of the aliased TutorialBattle
 * eTutorialState. Battle members carry only Step's numbers, so renumbering Step renumbers them,
 * and casting a value between the two enums keeps the same step.
 */
using Step = ASClientOperations.Room.Game.TutorialBattle.eTutorialState;

/// <summary>
/// チュートリアル状態.
/// </summary>
public enum eTutorialState : int
{
    /// <summary>
    /// None is 0, the default for an unset field.
    /// </summary>
    None = 0,
    /// <summary>
    /// Progress values rise in the listed order from 10 to 100 but are not contiguous, so casting
    /// an unlisted int such as 50 yields an unnamed value, not an error.
    /// </summary>
    UserRegist = 10, // ユーザー登録
    DownloadEnd = 20, // ダウンロード完了
    /// <summary>
    /// 24 sits between DownloadEnd 20 and Tutorial5 70.
    /// </summary>
    Tutorial1TeamCreate = 24, // チーム作成
    Tutorial5 = 70, // チュートリアル5
    /// <summary>
    /// The four gacha stages are consecutive, so the nth gacha end is 79 plus n; the third, for
    /// example, is 82.
    /// </summary>
    Gacha1End = 80, //ガチャ1回目を引いた後
    Gacha2End = 81, //ガチャ2回目を引いた後
    Gacha3End = 82, //ガチャ3回目を引いた後
    Gacha4End = 83, //ガチャ4回目を引いた後
    /// <summary>
    /// 100 is the largest progress value.
    /// </summary>
    TutorialEnd = 100, //チュートリアル終了
    /// <summary>
    /// The battle tutorial's steps: BattleManager casts 002's tutorial state into this enum, so
    /// each takes the 002 state whose step BattleMenu.SetTutorialStepN handles (group N is 002's
    /// STEP_N_* and FREEPLAY_N_*, in the order of the handler's cases; the how-to popup, whose
    /// text is STEP_3_2_1's, opens at STEP_3_2_1).
    /// </summary>
    FREEPLAY_ATTACK_OpponentTeamAttack_PlayCommand1 = (int)Step.STEP_1_1_0, FREEPLAY_ATTACK_OpponentTeamAttack_HIT1 = (int)Step.STEP_1_1_1, FREEPLAY_ATTACK_OpponentTeamAttack_PlayCommand2 = (int)Step.STEP_1_1_2,
    /// <summary>
    /// Opponent-team steps take STEP_1_1_0 to STEP_1_1_3; my-team steps then take STEP_1_2_* and
    /// STEP_1_3_*.
    /// </summary>
    FREEPLAY_ATTACK_OpponentTeamAttack_HIT2 = (int)Step.STEP_1_1_3, FREEPLAY_ATTACK_MyTeamAttack_PlayCommand1 = (int)Step.STEP_1_2_0, FREEPLAY_ATTACK_MyTeamAttack_HIT1 = (int)Step.STEP_1_2_1,
    /// <summary>
    /// FREEPLAY_WAIT_AttackStep3 starts the run from FREEPLAY_1_1 to FREEPLAY_1_5, which ends with
    /// AttackStepSuccess.
    /// </summary>
    FREEPLAY_ATTACK_MyTeamAttack_PlayCommand2 = (int)Step.STEP_1_3_0, FREEPLAY_ATTACK_MyTeamAttack_HIT2 = (int)Step.STEP_1_3_1, FREEPLAY_WAIT_AttackStep3 = (int)Step.FREEPLAY_1_1,
    FREEPLAY_WAIT_AttackStep4 = (int)Step.FREEPLAY_1_2, FREEPLAY_WAIT_AttackOneMin = (int)Step.FREEPLAY_1_3, FREEPLAY_WAIT_AttackStepFinish = (int)Step.FREEPLAY_1_4,
    /// <summary>
    /// Group 2 starts here, with opponent sub-attack steps taking STEP_2_1_* through STEP_2_3_*.
    /// </summary>
    FREEPLAY_WAIT_AttackStepSuccess = (int)Step.FREEPLAY_1_5, FREEPLAY_ATTACK_OpponentSubAttack_OneThousandWait = (int)Step.STEP_2_1_0, FREEPLAY_ATTACK_OpponentSubAttack_AttackStart = (int)Step.STEP_2_1_1,
    FREEPLAY_ATTACK_OpponentSubAttack_HIT1 = (int)Step.STEP_2_1_2, FREEPLAY_ATTACK_OpponentSubAttack_HIT2 = (int)Step.STEP_2_1_3, FREEPLAY_ATTACK_OpponentSubAttack_NoReceiveWait = (int)Step.STEP_2_2_0,
    FREEPLAY_ATTACK_OpponentSubAttack_AfterFirstHit = (int)Step.STEP_2_3_0, FREEPLAY_ATTACK_OpponentSubAttack_AttackAfterFirstHit = (int)Step.STEP_2_3_1, FREEPLAY_ATTACK_MySubAttack_OneThousandWait = (int)Step.STEP_2_4_0,
    /// <summary>
    /// The my-side NoReceiveWait and HIT1 take FREEPLAY_2_1 and FREEPLAY_2_2, unlike the opponent's
    /// equivalents, which take STEP_2_* values.
    /// </summary>
    FREEPLAY_ATTACK_MySubAttack_AttackStart = (int)Step.STEP_2_4_1, FREEPLAY_ATTACK_MySubAttack_NoReceiveWait = (int)Step.FREEPLAY_2_1, FREEPLAY_ATTACK_MySubAttack_HIT1 = (int)Step.FREEPLAY_2_2,
    FREEPLAY_RECEIVE_Receive_PlayCommand1 = (int)Step.STEP_3_1_0, FREEPLAY_RECEIVE_Receive_AlternativeAttack = (int)Step.STEP_3_1_1, FREEPLAY_RECEIVE_Receive_AlternativeBurstDamage = (int)Step.STEP_3_1_2,
    FREEPLAY_RECEIVE_Wait = (int)Step.STEP_3_2_0, FREEPLAY_RECEIVE_NoReceiveTreasure = (int)Step.STEP_3_2_1, FREEPLAY_RECEIVE_FinishAfterTreasureReceive = (int)Step.FREEPLAY_3_1,
    /// <summary>
    /// SHIELD_UP here belongs to group 3 through FREEPLAY_3_3 despite its SKILL name;
    /// MANUAL_PlayCommand1 starts group 4 at STEP_4_1_0.
    /// </summary>
    FREEPLAY_RECEIVE_FinishOut = (int)Step.FREEPLAY_3_2, FREEPLAY_SKILL_STEP3_SHIELD_UP = (int)Step.FREEPLAY_3_3, FREEPLAY_MANUAL_PlayCommand1 = (int)Step.STEP_4_1_0,
    FREEPLAY_MANUAL_1 = (int)Step.STEP_4_1_1, FREEPLAY_MANUAL_2 = (int)Step.STEP_4_1_2, FREEPLAY_INFO_2 = (int)Step.STEP_4_1_3,
    FREEPLAY_SKILL_STEP3_DEBUFF = (int)Step.STEP_4_2_0, FREEPLAY_SKILL_STEP3_DEBUFF_2 = (int)Step.STEP_4_2_1, FREEPLAY_SKILL_STEP3_Buff = (int)Step.STEP_4_3_0,
    FREEPLAY_SKILL_STEP4_Buff = (int)Step.STEP_4_4_0, FREEPLAY_SKILL_STEP4_DEBUFF = (int)Step.STEP_4_5_0, FREEPLAY_SKILL_STEP4_DEBUFF_2 = (int)Step.STEP_4_5_1,
    /// <summary>
    /// FREEPLAY_SKILL_STEP3_CV takes FREEPLAY_4_1, so the STEP3 or STEP4 in a member name does not
    /// give its Step group; read the right-hand side instead.
    /// </summary>
    FREEPLAY_SKILL_STEP4_CV = (int)Step.STEP_4_6_0, FREEPLAY_SKILL_STEP4_CV_2 = (int)Step.STEP_4_6_1, FREEPLAY_SKILL_STEP3_CV = (int)Step.FREEPLAY_4_1,
    /// <summary>
    /// Group 5 starts with STEP2_INFO_RECEIVE at STEP_5_1_0.
    /// </summary>
    FREEPLAY_SKILL_STEP4_Buff_2 = (int)Step.FREEPLAY_4_2, FREEPLAY_SKILL_STEP4_SHIELD_UP = (int)Step.FREEPLAY_4_3, FREEPLAY_SKILL_STEP2_INFO_RECEIVE = (int)Step.STEP_5_1_0,
    FREEPLAY_SKILL_STEP2_INFO_RECEIVE_2 = (int)Step.STEP_5_1_1, FREEPLAY_SKILL_STEP2_INFO_RECEIVE_3 = (int)Step.STEP_5_1_2, FREEPLAY_SKILL_STEP2_INFO_RECEIVE_4 = (int)Step.STEP_5_1_3,
    FREEPLAY_SKILL_STEP2_INFO = (int)Step.STEP_5_2_0, FREEPLAY_SKILL_STEP2_INFO_2 = (int)Step.STEP_5_3_0, FREEPLAY_SKILL_STEP3_INFO = (int)Step.STEP_5_4_0,
    FREEPLAY_SKILL_STEP3_INFO_2 = (int)Step.STEP_5_4_1, FREEPLAY_SKILL_STEP4_INFO = (int)Step.FREEPLAY_5_1, FREEPLAY_SKILL_STEP4_INFO_2 = (int)Step.FREEPLAY_5_2,
    /// <summary>
    /// Group 5 ends at FREEPLAY_5_4; group 6 starts at STEP_6_1_0 and has no FREEPLAY_6_* members
    /// in this enum.
    /// </summary>
    FREEPLAY_SKILL_STEP4_RESULT = (int)Step.FREEPLAY_5_3, FREEPLAY_SKILL_STEP3_RESULT = (int)Step.FREEPLAY_5_4, FREEPLAY_SKILL_STEP4_RECEIVE_PlayCommand1 = (int)Step.STEP_6_1_0,
    FREEPLAY_SKILL_STEP4_RECEIVE_HP = (int)Step.STEP_6_1_1, FREEPLAY_SKILL_STEP4_RECEIVE_MonsterHit = (int)Step.STEP_6_1_2, FREEPLAY_SKILL_STEP4_RECEIVE_MonsterHit_2 = (int)Step.STEP_6_1_3,
    /// <summary>
    /// Each RECEIVE_WAIT_n takes a lone _0 step, such as STEP_6_3_0, between the multi-part receive
    /// steps.
    /// </summary>
    FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE = (int)Step.STEP_6_2_0, FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE_2 = (int)Step.STEP_6_2_1, FREEPLAY_SKILL_RECEIVE_WAIT_1 = (int)Step.STEP_6_3_0,
    FREEPLAY_SKILL_RECEIVE_WAIT_2 = (int)Step.STEP_6_4_0, FREEPLAY_SKILL_RECEIVE_WAIT_3 = (int)Step.STEP_6_5_0, FREEPLAY_SKILL_STEP4_DEBUFF_RECEIVE = (int)Step.STEP_6_6_0,
    FREEPLAY_SKILL_STEP4_DEBUFF_RECEIVE_2 = (int)Step.STEP_6_6_1, FREEPLAY_SKILL_RECEIVE_WAIT_4 = (int)Step.STEP_6_7_0, FREEPLAY_SKILL_STEP3_CV_RECEIVE = (int)Step.STEP_6_8_0,
    FREEPLAY_SKILL_STEP3_CV_RECEIVE_2 = (int)Step.STEP_6_8_1, FREEPLAY_SKILL_RECEIVE_WAIT_5 = (int)Step.STEP_6_9_0, FREEPLAY_SKILL_RECEIVE_WAIT_6 = (int)Step.STEP_6_10_0,
    FREEPLAY_SKILL_STEP3_DEBUFF_RECEIVE = (int)Step.STEP_6_11_0, FREEPLAY_SKILL_STEP3_DEBUFF_RECEIVE_2 = (int)Step.STEP_6_11_1, FREEPLAY_SKILL_STEP4_CV_RECEIVE = (int)Step.STEP_6_12_0,
    FREEPLAY_SKILL_STEP4_CV_RECEIVE_2 = (int)Step.STEP_6_12_1, FREEPLAY_SKILL_RECEIVE_WAIT_7 = (int)Step.STEP_6_13_0, FREEPLAY_SKILL_RECEIVE_WAIT_8 = (int)Step.STEP_6_14_0,
    /// <summary>
    /// BUFF_RECEIVE spans three steps, STEP_6_15_0 to STEP_6_15_2.
    /// </summary>
    FREEPLAY_SKILL_STEP4_BUFF_RECEIVE = (int)Step.STEP_6_15_0, FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_2 = (int)Step.STEP_6_15_1, FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_3 = (int)Step.STEP_6_15_2,
    FREEPLAY_SKILL_RECEIVE_WAIT_9 = (int)Step.STEP_6_16_0, FREEPLAY_SKILL_STEP3_BUFF_RECEIVE = (int)Step.STEP_6_17_0, FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_2 = (int)Step.STEP_6_17_1,
    FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_3 = (int)Step.STEP_6_17_2, FREEPLAY_SKILL_RECEIVE_WAIT_10 = (int)Step.STEP_6_18_0, FREEPLAY_SKILL_STEP3_DELETE_RECEIVE = (int)Step.STEP_6_19_0,
    /// <summary>
    /// This is the final battle member, at STEP_6_19_1; a new step goes after it with its own Step
    /// cast.
    /// </summary>
    FREEPLAY_SKILL_STEP3_DELETE_RECEIVE_2 = (int)Step.STEP_6_19_1
}
