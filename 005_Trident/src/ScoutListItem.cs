/*
 * Scout-screen unit entry that adds a buy button, a sold-out or level-max banner and a lock
 * overlay to the base unit item. Initialize stores the click and active-check callbacks. It marks
 * the entry sold out when the buy count reaches MAX_SCOUT or the unit count reaches the last
 * UNIT_LEVEL threshold, then sets the visuals. Clicks pass the unit id to the callback, and
 * UpdateDisplay re-runs Initialize with the stored arguments.
 */
using UnityEngine;using UnityEngine.UI;using System;public class ScoutListItem : UnitListItem{[Header("----- ScoutListItem -----------------")][SerializeField] private Image m_BuyBtn;[SerializeField] private Animator m_BuyBtnAnim;[SerializeField] private GameObject m_SoldOutRoot;[SerializeField] private Text m_SoldOutText;[SerializeField] private GameObject m_UnitLockRoot;private int m_ClickCount;private bool m_IsLock;private bool m_IsSoldout;private Action<ulong> m_OnClick = ( a ) => { };private Func<ulong,bool> m_ActiveCheck;public virtual void Initialize(int _index, UserUnitData _data, bool _isLock, Func<string,UnityUI.AlphaSplitAtlas> _getAtlas, Action<ulong> _onClick, Func<ulong,bool> _activeCheck){base.Initialize(_index,_data,_getAtlas);this.m_ClickCount = 0;this.m_OnClick = _onClick;this.m_ActiveCheck = _activeCheck;this.m_IsActive = _activeCheck(this.m_UserUnitData.unitId);if(this.m_IsActive){
// An entry that is already active starts with one counted click, so the next click counts as a
// repeat.
this.m_ClickCount++;}this.m_IsLock = _isLock;this.m_IsSoldout = this.m_UserUnitData.buyCount >= TorokkoConst.MAX_SCOUT || !(this.m_UserUnitData.count < TorokkoConst.UNIT_LEVEL[TorokkoConst.UNIT_LEVEL.Length - 1]);this.SetCursor(this.m_IsActive);this.SetIconDefaultColor();this.m_UnitLockRoot.SetActive(_isLock);if(this.m_IsSoldout){
this.m_SoldOutRoot.SetActive(true);this.m_SoldOutText.text = this.m_UserUnitData.buyCount >= TorokkoConst.MAX_SCOUT ? TextGetter.Get("ItemList_SoldOut") : TextGetter.Get("ItemList_LvMax");this.SetIconDisableColor();this.m_UnitIcon.SetIconActive(true);}else{
this.m_SoldOutRoot.SetActive(false);this.SetIconDefaultColor();this.m_UnitIcon.SetIconActive(true);}}public override void CallbackClickIcon(){bool _active = this.m_IsActive;if(this.m_OnClick != null){
// From the second counted click on, locked or sold-out entries stop notifying the callback.
if(!(this.m_ClickCount >= 1 && (this.m_UnitLockRoot.activeSelf || this.m_SoldOutRoot.activeSelf))){
this.m_OnClick(this.m_UserUnitData.unitId);}}
// Uses the active state read before this click, so the pop animation plays only on an unlocked
// entry that was not yet selected.
if(!_active && !this.m_IsLock){
this.m_BuyBtnAnim.SetTrigger("ScaleUpAnimStart");}this.m_ClickCount++;}protected override void SetCursor(bool _isEnable){base.SetCursor(_isEnable);this.m_BuyBtn.gameObject.SetActive(_isEnable && !this.m_IsLock && !this.m_IsSoldout);}public void UpdateDisplay(){if(this.m_UserUnitData == null || (object)this.m_ActiveCheck == null){
// Nothing can be redrawn until Initialize has stored the data and the check callback.
return;}this.Initialize(this.m_Index,this.m_UserUnitData,this.m_IsLock,this.m_GetAtlas,this.m_OnClick,this.m_ActiveCheck);}
}
