/*
 * Shows one help entry: category name, subtitle, body text, an optional downloaded image and a
 * pair of icons chosen by the entry's title id. Init stores the navigation callback and the scroll
 * viewport height, then SetData fills the view. Left and right clicks pass -1 or +1 together with
 * SetData to the callback, so the caller picks the neighbouring entry and feeds it back. When a
 * sorting layer and order are given, the canvas is added at the next OnPreShow, and clearing the
 * setting there means it is applied once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;
using System;

public class HelpContentsView : BasePopupView {

	#region Outspector
	[SerializeField]
	private WebImage 						m_Image;
	[SerializeField]
	private Text 							m_CategoryName;
	[SerializeField]
	private Text 							m_Title;
	[SerializeField]
	private AlphaSplitImage 				m_LeftIcon;
	[SerializeField]
	private AlphaSplitImage 				m_RightIcon;
	[SerializeField]
	private Text 							m_HelpContentsText;
	[SerializeField]
	private ScrollRect						m_ScrollRect;
	[SerializeField]
	private RectTransform					m_ScrollContent;
	[SerializeField]
	private GameObject						m_ObjNextHelpButton;
	[SerializeField]
	private GameObject						m_ObjBackHelpButton;
	#endregion
	private const string					HELP_IMAGE_PATH = "img/help/";
	private const string 					CONST_QUESTION_ICON = "icon_QnA";
	private const string 					CONST_HOWTOPLAY_ICON = "icon_howTo";
	/// <summary>
	/// A title id of 21 selects the question icon; any other id uses the how-to icon.
	/// </summary>
	private const uint 						CONST_QUESTION_HELP_TITLE_ID = 21;
	private MasterHelpContents.MasterHelpContentsData m_HelpContentsData;
	private Action<int,Action<MasterHelpContents.MasterHelpContentsData>> m_HelpContentsButtonCallback;
	private float							m_ScrollRectHeight;

	/**
	 * @brief 表示する前の事前処理
	 */
    public override void OnPreShow() {
        if(m_CanvasSetting != null) {
            AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
            m_CanvasSetting = null;
        }
    }

	public  override void OnPostShow () {
		m_FooterAnimator.SetActive(true);
	}

	/**
	 * @brief 初期化
	 * @param ヘルプのカテゴリー名
	 * @param 表示するヘルプ詳細データ
	 * @param ヘルプ詳細で左右ボタンを押したときのコールバック
	 * @param キャンバスのソートレイヤー
	 * @param キャンバスのソート順
	 */
	public void Init(string _categoryName, MasterHelpContents.MasterHelpContentsData _data,Action<int,Action<MasterHelpContents.MasterHelpContentsData>> _callback , int sortingLayer, int sortingOrder){
        // Stores the sorting layer and order so OnPreShow can add the canvas when the popup shows.
        m_CanvasSetting = new BasePopupView.CanvasSetting(sortingLayer, sortingOrder);
        this.Init(_categoryName, _data, _callback);
    }
    
    public void Init(string _categoryName, MasterHelpContents.MasterHelpContentsData _data,Action<int,Action<MasterHelpContents.MasterHelpContentsData>> _callback = null){
		m_HelpContentsButtonCallback = _callback;
		m_CategoryName.text = _categoryName;
		// Stores the viewport height once; DecisionScroll compares the content height against it.
		m_ScrollRectHeight = m_ScrollRect.gameObject.GetRectTransform().rect.height;
		SetData(_data);
	}

	private void SetData(MasterHelpContents.MasterHelpContentsData _data){
		m_HelpContentsData = _data;
		if(_data.helpTitleid == CONST_QUESTION_HELP_TITLE_ID){
			// Sprites are replaced only when neither icon already shows the target sprite, so
			// paging between entries of the same kind skips reloading.
			if(m_LeftIcon.CurrentSprite.name != CONST_QUESTION_ICON && m_RightIcon.CurrentSprite.name != CONST_QUESTION_ICON ){
				m_LeftIcon.SetSprite(CONST_QUESTION_ICON, false);
				m_RightIcon.SetSprite(CONST_QUESTION_ICON, false);
			}
		}else if( m_LeftIcon.CurrentSprite.name != CONST_HOWTOPLAY_ICON && m_RightIcon.CurrentSprite.name != CONST_HOWTOPLAY_ICON ){
			m_LeftIcon.SetSprite(CONST_HOWTOPLAY_ICON, false);
			m_RightIcon.SetSprite(CONST_HOWTOPLAY_ICON, false);
		}
		// Destroys the previous texture so it is not shown while the next image loads.
		if(m_Image.m_DisplayImage.texture != null){
			m_Image.DestroyImage();
		}
		if(!String.IsNullOrEmpty(m_HelpContentsData.img)){
			string imgFilePath = Util.MakeDownloadDataPath( m_HelpContentsData.img, HELP_IMAGE_PATH );
			// The object is active for the load call and hidden right after it. The load callback
			// makes it visible only if a texture arrived, so a failed load leaves it hidden.
			m_Image.gameObject.SetActive(true);
			m_Image.LoadLocalImage(imgFilePath, 
				SingletonMonoBehaviour<ResourceManager>.Instance.GenerateWebUrlId(imgFilePath),
				() => {
					if(m_Image.m_DisplayImage.texture != null){
						m_Image.gameObject.SetActive(true);
					}
				});
			m_Image.gameObject.SetActive(false);
		}else{
			m_Image.gameObject.SetActive(false);
		}
		m_Title.text = m_HelpContentsData.subTitle;
		m_HelpContentsText.text = m_HelpContentsData.body;
		// Scroll setup runs one frame later, after layout has had a frame to size the content.
		StartCoroutine(DecisionScroll());
		// Without a callback the next and back buttons are hidden. Nothing in this class shows
		// them again.
		if(m_HelpContentsButtonCallback == null){
			m_ObjNextHelpButton.gameObject.SetActive(false);
			m_ObjBackHelpButton.gameObject.SetActive(false);
		}
	}

	private IEnumerator DecisionScroll(){
		yield return null;
		// Resets the view to the top (1), then allows vertical scrolling only when the content is
		// taller than the viewport.
		m_ScrollRect.verticalNormalizedPosition = 1;
		m_ScrollRect.vertical = m_ScrollContent.sizeDelta.y > m_ScrollRectHeight;
	}

	public void OnClickLeftButton(){
		m_HelpContentsButtonCallback(-1,SetData);
	}

	public void OnClickRightButton(){
		m_HelpContentsButtonCallback(1,SetData);
	}
}
