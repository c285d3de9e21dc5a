/*
 * Extends the unit list cell for the exchange screen. After base setup, it stores a click
 * callback, using an empty one when none is given, and asks the active-check callback whether the
 * unit is active. It then shows either the sold-out state for max-level units or the normal icon.
 * A click reports the unit's unitId.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System;

/// <summary>
/// モンスターのアイテム 1個分（アイコン＋周りのUI）.
/// </summary>
public class ItemExchangeUnitListItem : UnitMenuUnitListItem
{
	/// <summary>売り切れ情報.</summary>
	[SerializeField]
	private GameObject m_SoldOut;

	/// <summary>
	/// This delegate is never null, so CallbackClickIcon invokes it without a check.
	/// </summary>
	private Action<ulong> m_OnClick = delegate { };

    /// <summary>
    /// 初期化を実行する.
    /// </summary>
	public override void Initialize(int _index, UserUnitData _data, Func<string, AlphaSplitAtlas> _getAtlas, Action<ulong> _onClick, Func<ulong, bool> _activeCheck) {
		// 基底クラスの処理実行.
		base.Initialize(_index, _data, _getAtlas);

		if (_onClick != null) {
			m_OnClick = _onClick;
		} else {
			m_OnClick = delegate { };
		}

		// 有効・無効設定.
		m_IsActive = _activeCheck(m_UserUnitData.unitId);

		// ボタン画像を表示切り替え.
		SetCursor(m_IsActive);

		// レベルがマックスだったら売り切れ表示.
		if (_data.isLevelMax) {
			// 売り切れを表示.
			m_SoldOut.SetActive(true);

			// アイコンを非表示にして半透明に.
			m_UnitIcon.SetIconActive(false);
			// Max-level units are dimmed and their icon hidden regardless of the active check.
			SetIconDisableColor();
		} else {
			// 売り切れを非表示.
			m_SoldOut.SetActive(false);

			// アイコンの表示を切り替えて通常色に.
			m_UnitIcon.SetIconActive(!m_IsActive);
			SetIconDefaultColor();
		}
	}

	/// <summary>
	/// アイコンをクリック時の処理を行う.
	/// </summary>
	public override void CallbackClickIcon() {
		// Only the unitId is reported, not the cell or the full unit data.
		m_OnClick(m_UserUnitData.unitId);
	}
}
