/*
 * Base for content views hosted inside a Popup. The view forwards its animation timings, dismissal
 * and cancel flag to the parent Popup, so SetParent must be called before any of those members are
 * used. Subclasses hook into the show and close lifecycle through the empty virtual methods. They
 * can also give the parent its own sorting canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BasePopupView : MonoBehaviour
{
	public class CanvasSetting
	{
		public int SortingLayer { get; private set; }
		public int SortingOrder { get; private set; }

		public CanvasSetting(int sortingLayer, int sortingOrder)
		{
			this.SortingLayer = sortingLayer;
			this.SortingOrder = sortingOrder;
		}
	}

	[SerializeField]
	protected GameObject m_HeaderAnimator;

	[SerializeField]
	protected GameObject m_FooterAnimator;

	private Popup mParent;

	protected BasePopupView.CanvasSetting m_CanvasSetting;

	private GraphicRaycaster m_ParentGraphicRaycaster;

	private Canvas m_ParentCanvas;

	protected Popup Parent
	{
		get
		{
			return this.mParent;
		}
	}

	public float OpeningDuration
	{
		get
		{
			return this.Parent.OpeningDuration;
		}
	}

	public float ClosingDuration
	{
		get
		{
			return this.Parent.ClosingDuration;
		}
	}

	public iTween.EaseType OpeningEaseType
	{
		get
		{
			return this.Parent.OpeningEaseType;
		}
	}

	public iTween.EaseType CloseEaseType
	{
		get
		{
			return this.Parent.CloseEaseType;
		}
	}

	/// <summary>
	/// Mirrors the flag last passed to SetCancelable; setting it directly does not reach the
	/// parent.
	/// </summary>
	public bool Cancelable { get; set; }

	private void Awake()
	{
	}

	public void SetParent(Popup parent)
	{
		this.mParent = parent;
	}

	public virtual void OnPreShow()
	{
	}

	public virtual void OnPostShow()
	{
	}

	public virtual void OnPreClose()
	{
	}

	public virtual void OnPostClose()
	{
	}

	public virtual void OnDismissingAnimation(float value)
	{
	}

	public void Dismiss()
	{
		this.mParent.Dismiss();
	}

	public virtual void OnClickClose()
	{
		// Marks both this view and its parent cancelable before dismissing.
		this.SetCancelable(true);
		TorokkoSound.PlayCancelSe();
		this.Dismiss();
	}

	public virtual int HelpId
	{
		get
		{
			return -1;
		}
	}

	public virtual void OnClickHelp()
	{
		// -1 is the default HelpId and means the view has no help page.
		if (this.HelpId == -1)
		{
			return;
		}
		TorokkoSound.PlaySubmitSe();
		// The help content is found by HelpId, and its title through the content's helpTitleid.
		// Line breaks are stripped from the title before it is shown.
		MasterHelpContents.MasterHelpContentsData helpContent = MasterBase<MasterHelpContents, MasterHelpContents.MasterHelpContentsData>.Get(HelpId.ToString());
		MasterHelpTitle.MasterHelpTitleData helpTitle = MasterBase<MasterHelpTitle, MasterHelpTitle.MasterHelpTitleData>.Get(helpContent.helpTitleid.ToString());
		MenuManager.OpenPopup<HelpContentsView>(delegate(HelpContentsView v)
		{
			v.Init(helpTitle.title.Replace("\n", string.Empty), helpContent, null);
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null);
	}

	/// <summary>
	/// Adds a sorting-override Canvas to the parent only once; later calls keep the first layer and
	/// order. The GraphicRaycaster lets UI under that nested canvas still receive clicks.
	/// </summary>
	protected void AddCanvas(int sortingLayer, int sortingOrder)
	{
		if (this.m_ParentCanvas != null)
		{
			return;
		}
		this.m_ParentCanvas = this.Parent.gameObject.AddComponent<Canvas>();
		this.m_ParentCanvas.overrideSorting = true;
		this.m_ParentCanvas.sortingLayerID = sortingLayer;
		this.m_ParentCanvas.sortingOrder = sortingOrder;
		if (this.m_ParentGraphicRaycaster == null)
		{
			this.m_ParentGraphicRaycaster = this.Parent.gameObject.AddComponent<GraphicRaycaster>();
		}
	}

	public void SetCancelable(bool _cancelable)
	{
		this.Cancelable = _cancelable;
		this.mParent.SetCancelable(_cancelable);
	}
}
