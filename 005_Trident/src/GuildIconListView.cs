/*
 * Shows the guild icons as a selectable list in a popup and forwards each tapped ID to the
 * caller's callback without storing a selection. Initialize parses icon IDs from the master keys,
 * then starts CreateList on the TorokkoManager singleton. CreateList waits until this object is
 * active, fills the list with icon 1 preselected, and keeps vertical scrolling off until
 * OnPostShow sets m_isShowPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public class GuildIconListView : BasePopupView
{
  [SerializeField]
  private UnityEngine.UI.ScrollRect m_ScrollRect;
  [SerializeField]
  private GuildIconListComponent m_ListParts;
  private Action<uint> m_ItemTapCallback;
  /// <summary>
  /// Set by OnPostShow; CreateList polls it once per frame to re-enable scrolling.
  /// </summary>
  private bool m_isShowPopup = false;
  private List<uint> m_GuildIconIdList = new List<uint>();

  /// <summary>
  /// ポップアップの初期化
  /// </summary>
  /// <param name="_itemTapCallback">アイテム選択時コールバック</param>
  public void Initialize(Action<uint> _itemTapCallback)
  {
    this.m_ItemTapCallback = _itemTapCallback;

    this.m_GuildIconIdList.Clear();
    string[] iconIdSets = MasterGuildIcons.ToArrayKey();
    if (iconIdSets != null)
    {
      for (int count = 0; count < iconIdSets.Length; count++)
      {
        string[] iconIdTemp = iconIdSets[count].Split('_');
        // The ID is the part after the first '_' in the key, for example 12 from "a_12". A key
        // without '_' throws IndexOutOfRangeException.
        uint iconIdNumber = System.UInt32.Parse(iconIdTemp[1]);
        this.m_GuildIconIdList.Add(iconIdNumber);
      }
    }
    // The coroutine runs on the singleton rather than this object, because Unity cannot start a
    // coroutine on an inactive GameObject.
    SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(this.CreateList());
  }

  /// <summary>
  /// リストを生成する
  /// </summary>
  private IEnumerator CreateList()
  {
    // 表示開始まで待つ
    while (!this.gameObject.activeInHierarchy)
    {
      yield return null;
    }

    // Icon 1 is preselected.
    this.m_ListParts.Initialize(1, m_GuildIconIdList, this.OnTapListItem);
    // OnPreShow has already locked scrolling; it is locked again after the list fills and stays
    // locked until the popup reports it is shown.
    this.m_ScrollRect.vertical = false;
    while (!this.m_isShowPopup)
    {
      yield return null;
    }
    this.m_ScrollRect.vertical = true;

  }

  public override void OnClickClose()
  {
    base.OnClickClose();
  }

  /// <summary>
  /// アイテムタップ時処理
  /// </summary>
  /// <param name="_id">ギルドアイコンID</param>
  private void OnTapListItem(uint _id)
  {
    if (this.m_ItemTapCallback != null)
    {
      // Without a callback, taps are ignored.
      this.m_ItemTapCallback(_id);
    }
  }

  #region MonoBehaviour

  /// <summary>
  /// ポップアップ表示直前の処理
  /// </summary>
  public override void OnPreShow()
  {
    // ポップアップ項目のスクロールをロックする
    this.m_ScrollRect.vertical = false;
  }

  /// <summary>
  /// ポップアップ表示直後の処理
  /// </summary>
  public override void OnPostShow()
  {
    this.m_isShowPopup = true;
  }

  /// <summary>
  /// ポップアップ非表示直前の処理
  /// </summary>
  public override void OnPreClose()
  {
  }

  /// <summary>
  /// ポップアップ非表示直後の処理
  /// </summary>
  public override void OnPostClose()
  {
  }

  #endregion
}
