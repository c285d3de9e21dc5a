/*
 * Slides a root object one page width left or right over m_ChangeTime when a button is clicked,
 * then snaps it back and shifts a wrapping center index so a subclass can rebuild its items in
 * ListUpdate. The button handlers only set the state and reset the timer, and Update does the
 * motion frame by frame. Two counters wrap independently: m_CenterIndex over
 * m_ScrollItemList.Count and m_OpenPage over m_Pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class BasePagingComponent : MonoBehaviour
{
	//! 現状を知るための enum 型
	public enum ePagingState
	{
		None,
		MoveWait,
		LeftMove,
		RightMove,
	};
	
	//! ルートに設定されたオブジェクト
	[SerializeField]
	protected GameObject m_Root;
	
	//! ルートのRectTransform
	[SerializeField]
	protected RectTransform m_Rect;
	
	//! ページング対象になっているオブジェクト
	[SerializeField]
	protected List<GameObject>	m_ScrollItemList;
	
	//! 1ページ移動するまでの時間
	[SerializeField]
	protected float m_ChangeTime;
	
	//! 1ページの横サイズ
	[SerializeField]
	protected float m_ItemSize;
	
	//! 左ボタン
	[SerializeField]
	protected GameObject m_LeftButton;
	
	//! 右ボタン
	[SerializeField]
	protected GameObject m_RightButton;
	
	//! 表示する項目数
	[SerializeField]
	protected int m_DisPlayItemCount;
	
	//! 現在の処理状況
	protected ePagingState			m_State = ePagingState.None;
	
	//! 移動開始してからの時間
	protected float					m_RootMoveTime = 0.0f;
	
	//! 真ん中に表示されている配列の添え字
	protected int                   m_CenterIndex = 0;
	
	//! 解放ページの数
	protected int                   m_OpenPage;
	
	//! 表示ページ数
	protected int                   m_Pages;
	
	//===== パブリック関数 =====

	void Update()
	{
		// None and MoveWait fall through with no motion, so the root stays where the last move
		// left it.
		switch( m_State )
		{
			//左にずらす
			case ePagingState.LeftMove:
				//時間進行
				if( ( m_RootMoveTime += Time.deltaTime ) > m_ChangeTime )
				{
					// When the time runs out, x goes back to 0 and the one-page shift is handed to
					// the center index instead; with 5 items, center 0 becomes 4.
					m_State = ePagingState.MoveWait;
					Vector3 pos = m_Root.transform.localPosition;
					pos.x = 0.0f;
					m_Root.transform.localPosition = pos;
					
					//中心を-1
					m_CenterIndex = (m_CenterIndex - 1) < 0 ? m_ScrollItemList.Count - 1 : m_CenterIndex - 1;
					ListUpdate();
				}
				else
				{
					//ちょっとずつ移動
					float endpos = ( m_ItemSize * ( m_RootMoveTime / m_ChangeTime ) ) * 1.0f;

					// x grows from 0 toward +m_ItemSize; with a size of 300 and a time of 0.5, x
					// is 150 at 0.25 s.
					Vector3 pos = m_Root.transform.localPosition;
					pos.x = endpos;
					m_Root.transform.localPosition = pos;
				}
				break;

				//右にずらす
				case ePagingState.RightMove:
				//時間進行
				if( ( m_RootMoveTime += Time.deltaTime ) > m_ChangeTime )
				{
					// Mirror of the left case: the center moves up by one and wraps from Count - 1
					// to 0.
					m_State = ePagingState.MoveWait;
					Vector3 pos = m_Root.transform.localPosition;
					pos.x = 0.0f;
					m_Root.transform.localPosition = pos;
					
					//中心を+1
					m_CenterIndex = (m_CenterIndex + 1) >= m_ScrollItemList.Count ? 0 : m_CenterIndex + 1;
					ListUpdate();
				}
				else
				{
					//ちょっとずつ移動(Dirがマイナスなので計算を逆にする) 
					float endpos = ( m_ItemSize * ( m_RootMoveTime / m_ChangeTime ) ) * -1.0f;
					
					// Same progress as the left case, toward -m_ItemSize.
					Vector3 pos = m_Root.transform.localPosition;
					pos.x = endpos;
					m_Root.transform.localPosition = pos;
				}
				break;
		}
	}

	/// <summary>
	/// Called once after each finished move, after the center index has changed and the root is
	/// back at x = 0; empty here.
	/// </summary>
	public virtual void ListUpdate()
	{
	}

	
	//! 左ボタンを押された時に呼ばれる
	public void OnClickLeftButton()
	{
		// A click during a move is dropped, so one slide never changes the indexes twice; both
		// None and MoveWait accept a click.
		if( m_State == ePagingState.LeftMove || m_State == ePagingState.RightMove ){ return; }
		
		TorokkoSound.PlaySwipeSe();
		// Wraps below zero to the last page: with m_Pages at 3, page 0 becomes 2.
		if(m_OpenPage -1<0){
			m_OpenPage = m_Pages- 1;
		}else{
			m_OpenPage--;
		}
		m_State = ePagingState.LeftMove;
		
		m_RootMoveTime = 0.0f;
	}

	//! 右ボタンを押された時に呼ばれる
	public void OnClickRightButton()
	{		
		if( m_State == ePagingState.LeftMove || m_State == ePagingState.RightMove ){ return; }

		TorokkoSound.PlaySwipeSe();
		// Wraps past the last page back to 0.
		if(m_OpenPage+1>=m_Pages){
			m_OpenPage= 0;			
		}else{
			m_OpenPage++;
		}
		m_State = ePagingState.RightMove;
		
		m_RootMoveTime = 0.0f;
	}
}
