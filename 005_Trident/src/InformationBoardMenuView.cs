/*
 * Popup that pages through notices. Init gives the list a callback that stores the page count,
 * along with the badge setter, and loads page 0. The arrow handlers then step the page with
 * wraparound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 運営ボード(お知らせ一覧)のポップアップ. ページ単位で読み込み, 開いたらお知らせのバッジを消す
/// </summary>
public class InformationBoardMenuView : BasePopupView
{
	[SerializeField]
	private InformationListComponent m_InfoList;

	// 0始まりの表示中ページと全ページ数
	private int m_OpenPage;
	private int m_MaxPage;

	/// <summary>
	/// _isBadge: バッジが出ているか. _setBadge: バッジの表示を変える. _onImageCached: ミニボード用の画像をキャッシュし終えた時(このポップアップのお知らせは画像を持たないので呼ばれない)
	/// </summary>
	public void Init(bool _isBadge, Action<bool> _setBadge, Action<List<string>> _onImageCached)
	{
		m_InfoList.Initialize((maxPage) => { m_MaxPage = maxPage; }, _setBadge);
		m_OpenPage = 0;
		m_InfoList.UpdateInfoList(m_OpenPage);
	}

	/// <summary>
	/// 前のページ(先頭からは最後へ)
	/// </summary>
	public void OnClickLeft()
	{
		// With zero or one page, or before the count callback has set m_MaxPage, the arrows do
		// nothing; this also avoids a modulo by zero.
		if (m_MaxPage <= 1)
		{
			return;
		}
		// Adding m_MaxPage keeps the value non-negative: with 3 pages, page 0 goes to (0+2)%3 = 2.
		m_OpenPage = (m_OpenPage + m_MaxPage - 1) % m_MaxPage;
		m_InfoList.UpdateInfoList(m_OpenPage);
	}

	/// <summary>
	/// 次のページ(最後からは先頭へ)
	/// </summary>
	public void OnClickRight()
	{
		if (m_MaxPage <= 1)
		{
			return;
		}
		m_OpenPage = (m_OpenPage + 1) % m_MaxPage;
		m_InfoList.UpdateInfoList(m_OpenPage);
	}
}
