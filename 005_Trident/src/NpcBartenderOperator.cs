/*
 * Supplies the bartender's sprite names to the shared NPC operator: a resting pose, a talking
 * pose, and lists of eye and mouth frames. Update and initialization are left entirely to the base
 * class.
 */
using System;
using System.Collections.Generic;

public class NpcBartenderOperator : NpcOperator
{
	private static readonly string BARTENDER_BODY_IMAGE = "bar_body";
	private static readonly string BARTENDER_ARM_IMAGE_01 = "bar_hand01_normal";
	private static readonly string BARTENDER_ARM_IMAGE_02 = "bar_hand02_think";
	private static readonly string BARTENDER_EYES_IMAGE_01 = "bar_eye01_normal";
	private static readonly string BARTENDER_EYES_IMAGE_02 = "bar_eye02_mid";
	private static readonly string BARTENDER_EYES_IMAGE_03 = "bar_eye03_close";
	private static readonly string BARTENDER_MOUTH_IMAGE_01 = "bar_mouth01_normal";
	private static readonly string BARTENDER_MOUTH_IMAGE_02 = "bar_mouth02_think";
	private static readonly string BARTENDER_MOUTH_IMAGE_03 = "bar_mouth03_close";
	private static readonly string BARTENDER_MOUTH_IMAGE_04 = "bar_mouth04_mid";
	private static readonly string BARTENDER_MOUTH_IMAGE_05 = "bar_mouth05_open";

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(Func<bool> _fastCheck)
	{
		base.Initialize(_fastCheck);
	}

	protected override void SetCommentsList()
	{
		// Created empty, so the bartender has no comment lines to show.
		m_CommentsList = new List<string>();
	}

	protected override void SetDefaultPose()
	{
		m_BodyImage.SetSprite(BARTENDER_BODY_IMAGE);
		m_ArmImage.SetSprite(BARTENDER_ARM_IMAGE_01);
		// The resting pose uses the normal mouth. The talking pose below differs only in using the
		// closed mouth.
		m_MouthImage.SetSprite(BARTENDER_MOUTH_IMAGE_01);
	}

	protected override void SetTalkPose()
	{
		m_BodyImage.SetSprite(BARTENDER_BODY_IMAGE);
		m_ArmImage.SetSprite(BARTENDER_ARM_IMAGE_01);
		m_MouthImage.SetSprite(BARTENDER_MOUTH_IMAGE_03);
	}

	protected override void SetEyesAnimList()
	{
		// Frames run normal, mid, closed, mid, so one pass goes from open to shut and back through
		// the mid frame.
		m_EyesAnimList = new List<string>();
		m_EyesAnimList.Add(BARTENDER_EYES_IMAGE_01);
		m_EyesAnimList.Add(BARTENDER_EYES_IMAGE_02);
		m_EyesAnimList.Add(BARTENDER_EYES_IMAGE_03);
		m_EyesAnimList.Add(BARTENDER_EYES_IMAGE_02);
	}

	protected override void SetMouthAnimList()
	{
		// Frames run closed, mid, open, mid, so one pass opens the mouth fully and eases back
		// through the mid frame.
		m_MouthAnimList = new List<string>();
		m_MouthAnimList.Add(BARTENDER_MOUTH_IMAGE_03);
		m_MouthAnimList.Add(BARTENDER_MOUTH_IMAGE_04);
		m_MouthAnimList.Add(BARTENDER_MOUTH_IMAGE_05);
		m_MouthAnimList.Add(BARTENDER_MOUTH_IMAGE_04);
	}
}
