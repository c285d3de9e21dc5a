/*
 * Base for scroll list items. Start and Update forward to the subclass's OnStart and OnUpdate. A
 * culling change records IsCulling before it calls the overridable OnCullingChangeState.
 */
using UnityEngine;
using UnityEngine.UI;
// Scroll Rect アイテムに設定する
public abstract class BaseListItem : MonoBehaviour {
	#region Attribute

	[SerializeField]
	private MaskableGraphic m_RectImage;
	[SerializeField]
	private GameObject	m_RootObject;

	#endregion
	#region Field

	#endregion
 	#region Public

	protected GameObject RootObject 
	{
		get{ return m_RootObject;}
	}
	protected MaskableGraphic RectImage 
	{
		get{ return m_RectImage;}
	}
	protected bool IsCulling { private set; get; }
	#endregion
	#region System
	protected abstract void OnStart();
	protected abstract void OnUpdate();

	// Use this for initialization
	void Awake () {
	
	}
	void Start () {
		OnStart();
	}
	
	// Update is called once per frame
	void Update () {
		OnUpdate();
	}

	public virtual void OnClickItem( ) 
	{
	}
	#endregion

	#region Private-Method
	private void OnCullingChangeStateInternal( bool isCulling )
	{
		this.IsCulling = isCulling;
		OnCullingChangeState(isCulling);
	}

	/// <summary>
	/// By default this hides the root object while the item is culled and shows it again otherwise.
	/// With no root assigned, nothing changes.
	/// </summary>
	protected virtual void OnCullingChangeState( bool isCulling )
	{
		if (this.m_RootObject == null) 
		{
			return;
		}
		m_RootObject.SetActive( !isCulling );

	}
	#endregion
}
