/*
 * Tracks menu tutorial progress as a single eTutorialMenuStep and owns the overlays shown for it:
 * one full-screen tap mask, arrows and balloons kept per step, and one reused guide character. The
 * step is set from the server state by InitializeStatus, then moves forward by StepNext or jumps
 * by StepTo. Changing the step removes no overlays, so screens must call HideMask, DestroyArrow,
 * CloseBalloon or ClearAllShowingObject themselves. Showing an arrow or balloon for a step first
 * removes the previous one for that step, so each dictionary holds at most one object per step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューのチュートリアル進行. 現在のステップと, 表示中のマスク・矢印・吹き出し・案内役を持つ
/// </summary>
public class TutorialController : SingletonMonoBehaviour<TutorialController>
{
	/// <summary>
	/// 区切りのステップ
	/// </summary>
	public static class Step
	{
		public const eTutorialMenuStep GachaText = eTutorialMenuStep.Gacha_1_1;
	}

	private const string TEXT_KEY_FORMAT = "Tutorial_Menu_{0}";

	/// <summary>
	/// マスクの色(alphaは呼び出し側が指定)
	/// </summary>
	private static readonly Color MASK_COLOR = Color.black;

	/// <summary>
	/// 案内役のプレハブ(Resources)
	/// </summary>
	private const string OPERATOR_PREFAB_PATH = "Tutorial/TutorialOperator";

	/// <summary>
	/// IsTutorial, StepNext and StepTo compare steps with &lt; and &gt;, so the enum must be
	/// declared in play order with Finished after every active step.
	/// </summary>
	private eTutorialMenuStep m_CurrentStep = eTutorialMenuStep.None;

	private GameObject m_Mask;
	private Action m_OnTapMask;
	/// <summary>
	/// Kept so that MaskButtonInteractable can be called again to raise the same targets after
	/// sibling order changes.
	/// </summary>
	private Transform[] m_MaskTargets;
	private TutorialOperator m_Operator;

	private Dictionary<eTutorialMenuStep, TutorialArrow> m_ArrowDict = new Dictionary<eTutorialMenuStep, TutorialArrow>();
	private Dictionary<eTutorialMenuStep, TutorialBalloonBase> m_BalloonDict = new Dictionary<eTutorialMenuStep, TutorialBalloonBase>();

	/// <summary>
	/// チュートリアル中か(Finishedより前で, プレイヤーがまだ終えていない. FinishTutorialの後は終了扱い)
	/// </summary>
	public bool IsTutorial
	{
		// Both checks must pass: the local step is before Finished, and player data does not
		// report TutorialEnd or later. If PlayerManager or myData is missing, only the local step
		// decides.
		get { return m_CurrentStep < eTutorialMenuStep.Finished && !(PlayerManager.isInstance && PlayerManager.Instance.myData != null && PlayerManager.Instance.myData.tutorialState >= eTutorialState.TutorialEnd); }
	}

	/// <summary>
	/// 自由に遊ぶバトルのステップか
	/// </summary>
	public bool IsTutorialFreePlay
	{
		get { return m_CurrentStep == eTutorialMenuStep.FreePlay_1_5 || m_CurrentStep == eTutorialMenuStep.FreePlay_2; }
	}

	/// <summary>
	/// マスク表示中は戻るキーを受け付けない
	/// </summary>
	public bool IsEnabledBackKey
	{
		// The back key is blocked from ShowMask until HideMask clears m_Mask.
		get { return m_Mask == null; }
	}

	public RectTransform GetMouth
	{
		get { return m_Operator == null ? null : m_Operator.GetMouth; }
	}

	/// <summary>
	/// サーバーのチュートリアル状態から再開するステップを決める
	/// </summary>
	public void InitializeStatus(eTutorialState state)
	{
		// Checks run from the latest state down, so the first match wins. For example, a state
		// between Gacha2End and Gacha3End resumes at Gacha_3_1, the first step of the next
		// section.
		if (state >= eTutorialState.TutorialEnd)
		{
			m_CurrentStep = eTutorialMenuStep.Finished;
		}
		else if (state >= eTutorialState.Gacha4End)
		{
			m_CurrentStep = eTutorialMenuStep.Gacha_End_1;
		}
		else if (state >= eTutorialState.Gacha3End)
		{
			m_CurrentStep = eTutorialMenuStep.Gacha_4_1;
		}
		else if (state >= eTutorialState.Gacha2End)
		{
			m_CurrentStep = eTutorialMenuStep.Gacha_3_1;
		}
		else if (state >= eTutorialState.Gacha1End)
		{
			m_CurrentStep = eTutorialMenuStep.Gacha_2_1;
		}
		else if (state >= eTutorialState.Tutorial5)
		{
			m_CurrentStep = eTutorialMenuStep.Town_6_1;
		}
		else if (state >= eTutorialState.Tutorial1TeamCreate)
		{
			m_CurrentStep = eTutorialMenuStep.FreePlay_1_5;
		}
		else if (state >= eTutorialState.DownloadEnd)
		{
			m_CurrentStep = eTutorialMenuStep.Town_1_1;
		}
		else if (state >= eTutorialState.UserRegist)
		{
			m_CurrentStep = eTutorialMenuStep.Download;
		}
		else
		{
			m_CurrentStep = eTutorialMenuStep.First;
		}
	}

	public eTutorialMenuStep GetCurrentStep()
	{
		return m_CurrentStep;
	}

	/// <summary>
	/// 次のステップへ. 表示中のものは呼び出し側が片付ける
	/// </summary>
	public void StepNext(bool push = true)
	{
		// Moves to the next enum value. At Finished or beyond it does nothing, so repeated calls
		// never run past the end.
		if (m_CurrentStep < eTutorialMenuStep.Finished)
		{
			m_CurrentStep++;
		}
	}

	/// <summary>
	/// delay秒後に次のステップへ
	/// </summary>
	public void StepNext(float delay)
	{
		// The coroutine runs on this component, so the step does not advance if the object is
		// disabled or destroyed before the delay ends.
		StartCoroutine(StepNextDelay(delay));
	}

	private IEnumerator StepNextDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		StepNext();
	}

	public void StepTo(eTutorialMenuStep step)
	{
		m_CurrentStep = step;
	}

	/// <summary>
	/// この画面が扱うステップに合わせる. 現在が含まれていなければ, それより後の最初のステップへ
	/// </summary>
	public void StepTo(eTutorialMenuStep[] steps)
	{
		// If the current step is in the list, nothing changes. Otherwise the list is scanned in
		// array order and the first step greater than the current one is taken, so the array
		// should be ascending. With current 3 and steps {2, 5, 7} the step becomes 5; if none is
		// greater, it stays.
		if (Array.IndexOf(steps, m_CurrentStep) >= 0)
		{
			return;
		}
		foreach (eTutorialMenuStep step in steps)
		{
			if (step > m_CurrentStep)
			{
				m_CurrentStep = step;
				return;
			}
		}
	}

	// マスク ////////////////////////////////////////

	/// <summary>
	/// 画面全体を覆うマスク. targetsは前面に出して押せるようにする
	/// </summary>
	public void ShowMask(Transform root, float alpha = 0f, Action onTap = null, params Transform[] targets)
	{
		// An earlier mask is removed first, so only one mask exists and its tap callback and
		// targets are replaced.
		HideMask();
		m_Mask = new GameObject("TutorialMask", typeof(RectTransform));
		RectTransform rectTransform = m_Mask.GetRectTransform();
		rectTransform.SetParent(root, false);
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		// Anchors stretched from 0 to 1 with a zero sizeDelta make the mask fill root exactly.
		rectTransform.sizeDelta = Vector2.zero;
		Image image = m_Mask.AddComponent<Image>();
		Color color = MASK_COLOR;
		color.a = alpha;
		image.color = color;
		// The Image catches raycasts and the Button takes the click, so taps that miss the raised
		// targets are swallowed and sent to onTap.
		Button button = m_Mask.AddComponent<Button>();
		button.onClick.AddListener(OnTapMask);
		m_OnTapMask = onTap;

		// The new mask was added as the last child of root. SetAsLastSibling only reorders a
		// target among its own siblings, so a target can rise above the mask only if it is also a
		// direct child of root.
		m_MaskTargets = targets;
		MaskButtonInteractable();
	}

	private void OnTapMask()
	{
		if (m_OnTapMask != null)
		{
			m_OnTapMask();
		}
	}

	public void HideMask()
	{
		if (m_Mask != null)
		{
			Destroy(m_Mask);
			m_Mask = null;
		}
		m_OnTapMask = null;
		m_MaskTargets = null;
	}

	/// <summary>
	/// マスクの対象をマスクより前面にして押せるようにする
	/// </summary>
	public void MaskButtonInteractable()
	{
		if (m_MaskTargets == null)
		{
			return;
		}
		foreach (Transform target in m_MaskTargets)
		{
			if (target != null)
			{
				target.SetAsLastSibling();
			}
		}
	}

	// 矢印 ////////////////////////////////////////

	/// <summary>
	/// targetに矢印を付ける. worldPositionならpositionはtargetからのワールド座標のずれ. isRollArrowなら矢印をZ軸で半回転させる
	/// </summary>
	public TutorialArrow ShowArrow(eTutorialMenuStep step, Transform target, Vector3 position, bool worldPosition = false, Vector3 rotation = default(Vector3), bool isRollArrow = false)
	{
		DestroyArrow(step);
		// For world placement the arrow is created at zero offset and then moved to
		// target.position + position in world space. Otherwise position goes to Create unchanged.
		TutorialArrow arrow = TutorialArrow.Create(target, worldPosition ? Vector3.zero : position);
		if (worldPosition)
		{
			arrow.CachedTransform.position = target.position + position;
		}
		// Rotation is set before the roll, so the 180 degree Z turn is added on top of it.
		arrow.CachedTransform.localEulerAngles = rotation;
		if (isRollArrow)
		{
			arrow.CachedTransform.Rotate(0f, 0f, 180f);
		}
		// Replaces the entry that DestroyArrow removed above.
		m_ArrowDict[step] = arrow;
		return arrow;
	}

	public void DestroyArrow(eTutorialMenuStep step)
	{
		TutorialArrow arrow;
		if (m_ArrowDict.TryGetValue(step, out arrow))
		{
			m_ArrowDict.Remove(step);
			if (arrow != null)
			{
				arrow.Destroy();
			}
		}
	}

	// 吹き出し ////////////////////////////////////////

	public MenuTutorialBalloon ShowBalloon(eTutorialMenuStep step, eTutorialBalloonPosition balloonPosition, float pivot, RectTransform parent, Vector3 position, float delay = 0f)
	{
		CloseBalloon(step);
		MenuTutorialBalloon balloon = MenuTutorialBalloon.Create(GetText(step), balloonPosition, pivot, parent, position, delay);
		m_BalloonDict[step] = balloon;
		return balloon;
	}

	/// <summary>
	/// 案内役の口から出る吹き出し
	/// </summary>
	public TutorialBalloonBase ShowNpcBalloon(eTutorialMenuStep step, RectTransform mouth, Vector3 position, Vector3 rotation)
	{
		MenuTutorialBalloon balloon = ShowBalloon(step, eTutorialBalloonPosition.Left, 0.5f, mouth, position);
		balloon.CachedTransform.localEulerAngles = rotation;
		return balloon;
	}

	public void CloseBalloon(eTutorialMenuStep step, Action<TutorialBalloonBase> onClosed = null)
	{
		TutorialBalloonBase balloon;
		// A balloon closed this way is removed from the dictionary before Close runs.
		if (m_BalloonDict.TryGetValue(step, out balloon) && balloon != null)
		{
			m_BalloonDict.Remove(step);
			balloon.Close(onClosed);
			return;
		}
		// A missing or destroyed entry is still removed, and onClosed runs at once with null, so
		// callers get a callback even when there was nothing to close.
		m_BalloonDict.Remove(step);
		if (onClosed != null)
		{
			onClosed(null);
		}
	}

	private static string GetText(eTutorialMenuStep step)
	{
		// The key comes from the enum member name, so Gacha_1_1 gives "Tutorial_Menu_Gacha_1_1".
		return TextGetter.Get(string.Format(TEXT_KEY_FORMAT, step));
	}

	// 案内役 ////////////////////////////////////////

	public void ShowOperator(TutorialOperator.eTutorialOperatorAnchor anchor, Vector2 position, Vector3 rotation)
	{
		if (m_Operator == null)
		{
			// Loaded and instantiated once, then reused. HideOperator only deactivates it, and
			// only Clear destroys it.
			m_Operator = Instantiate(Resources.Load<TutorialOperator>(OPERATOR_PREFAB_PATH));
		}
		m_Operator.Show(MenuManager.RootUI, anchor, position, rotation);
	}

	public void HideOperator()
	{
		if (m_Operator != null)
		{
			m_Operator.Hide();
		}
	}

	// 片付け ////////////////////////////////////////

	/// <summary>
	/// 表示中のマスク・矢印・吹き出し・案内役を全て消す
	/// </summary>
	public void ClearAllShowingObject()
	{
		HideMask();
		// Arrows and balloons are destroyed at once here. Balloons skip Close, so no close
		// callbacks run.
		foreach (TutorialArrow arrow in m_ArrowDict.Values)
		{
			if (arrow != null)
			{
				arrow.Destroy();
			}
		}
		m_ArrowDict.Clear();
		foreach (TutorialBalloonBase balloon in m_BalloonDict.Values)
		{
			if (balloon != null)
			{
				Destroy(balloon.gameObject);
			}
		}
		m_BalloonDict.Clear();
		HideOperator();
	}

	/// <summary>
	/// 表示を片付けて案内役も破棄する
	/// </summary>
	public void Clear()
	{
		ClearAllShowingObject();
		if (m_Operator != null)
		{
			Destroy(m_Operator.gameObject);
			m_Operator = null;
		}
	}
}
