/*
 * Abstract base for list screens: it maps a serialized atlas kind to an asset type, owns an icon
 * loader, and drives a ListView from counts that subclasses supply. Subclasses call Initialize
 * before use. It creates the IconResource, whose load callback refreshes the list, and GetAtlas
 * then loads through it. The list view is given the item count divided by cells per row, rounded
 * up, so 10 items with 3 cells gives 4 rows. DispSwitch toggles between the list and the empty
 * message, and the icon loader is released on destroy.
 */
using System;using UnityEngine;using UnityEngine.UI;public abstract class BaseListComponent : MonoBehaviour{public enum eAtlasKind{UnitIcon = 0,UserIcon = 1,EnemyIcon = 2,ChatStamp = 3,DungeonAtlas = 4,GuildIcon = 5,}public const int CONST_LIST_NONE_TEXT_SIZE = 18;[Header("----- BaseListComponent -----------------")][SerializeField] private eAtlasKind m_AtlasKind;[SerializeField] private GameObject m_ListObject;[SerializeField] protected ListView m_ListView;[SerializeField] protected RectTransform m_ScrollRect;[SerializeField] private GameObject m_NoneObject;[SerializeField] private Text m_ListNoneText;[SerializeField] protected Text m_CountText;private IconResource m_IconRes;private eAssetType m_AssetType;protected float m_ScrollWitdh;private bool m_IsInisialized;private bool m_IsChanged;protected BaseListComponent(){
}protected virtual void OnDestroy(){if(this.m_IconRes != null){
// Skipped when Initialize never ran, because no loader was created.
this.m_IconRes.Release();}}protected void Initialize(){if(this.m_ListNoneText != null){
// Applied on every Initialize call, replacing whatever size the prefab set.
this.m_ListNoneText.fontSize = BaseListComponent.CONST_LIST_NONE_TEXT_SIZE;}this.InitAssetType();if(this.m_IconRes == null){
// On first use, create a loader for the subclass's resource group; OnIconLoaded refreshes the list
// once icons arrive.
this.m_IconRes = new IconResource(this.GetResSubGroupId(),this,new Action(this.OnIconLoaded),this.gameObject);}else if(this.m_IconRes.ResSubGroupId != this.GetResSubGroupId()){
// When Initialize runs again with a different group id, the old loader is released before it is
// replaced. A matching id keeps the existing loader.
this.m_IconRes.Release();this.m_IconRes = new IconResource(this.GetResSubGroupId(),this,new Action(this.OnIconLoaded),this.gameObject);}this.m_IsInisialized = true;}public virtual void ListViewRefresh(){this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()),false);}private void InitAssetType(){switch(this.m_AtlasKind){
// Each atlas kind maps to exactly one asset type. An unknown kind only logs an error and keeps the
// previous asset type.
case eAtlasKind.UnitIcon:
this.m_AssetType = eAssetType.CharaIcon;break;case eAtlasKind.UserIcon:
this.m_AssetType = eAssetType.UserIcon;break;case eAtlasKind.EnemyIcon:
this.m_AssetType = eAssetType.EnemyIcon;break;case eAtlasKind.ChatStamp:
this.m_AssetType = eAssetType.ChatStamp;break;case eAtlasKind.DungeonAtlas:
this.m_AssetType = eAssetType.DungeonAtlas;break;case eAtlasKind.GuildIcon:
this.m_AssetType = eAssetType.GuildIcon;break;default:
Debug.LogError(this.m_AtlasKind + " is not expected kind.");;break;}}protected void DispSwitch(bool _isListItemFind,string _noneMessage = ""){this.m_ListObject.SetActive(_isListItemFind);this.m_NoneObject.SetActive(!_isListItemFind);this.m_ListNoneText.text = _noneMessage;}protected abstract int ListItemCount();protected abstract int ListItemMaxCount();protected abstract int ListItemCellCount();public virtual void UpdateDispCount(int now,int max){string text = string.Format(TextGetter.Get("Common_Count_Format"),now,max);if(this.m_CountText != null){
// The count text is optional, and the string is still formatted when it is absent.
this.m_CountText.text = text;}}public void ListRectChanged(){if(this.m_IsInisialized && !this.m_IsChanged){
// The flag is never reset, so the hook runs at most once per component. Calls made before
// Initialize are dropped, not deferred.
this.ListRectChangedAction();this.m_IsChanged = true;}}protected virtual void ListRectChangedAction(){
}protected abstract uint GetResSubGroupId();protected virtual void OnIconLoaded(){this.ListViewRefresh();}protected UnityUI.AlphaSplitAtlas GetAtlas(string _atlasName){return this.m_IconRes.LoadAtlas(_atlasName,this.m_AssetType);}
}
