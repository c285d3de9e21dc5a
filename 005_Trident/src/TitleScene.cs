using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タイトルシーンのメインクラス
/// </summary>
public class TitleScene : BaseScene
{
	// 遷移先スクリーンプレハブリスト
	public List<BaseMenu> m_ScreenTitlePrefabList = new List<BaseMenu>();

	#region BaseSceneオーバーライド

	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	protected override void OnStart ()
	{
	}

	/// <summary>
	/// シーン毎更新
	/// </summary>
	protected override void OnUpdate ()
	{
	}

	/// <summary>
	/// シーン破棄時に行う処理
	/// </summary>
	protected override void OnCustomDestroy ()
	{
	}

	/// <summary>
	/// 指定したスクリーンIDを最上部に表示する
	/// </summary>
	/// <param name="screenNo">表示したいスクリーンのID</param>
	public override void SetTopScreen(int screenNo)
	{
		// 0 means no screen chosen and falls back to the title menu.
		if (screenNo == 0)
		{
			// 念のため初期化しておく
			screenNo = (int)eScreenId.TitleMenu;
		}

		m_CurrentMenu = SetScreen(screenNo);
		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();

		// 画面遷移後にChatウィンドウを常時表示チェックしているオブジェクトを破棄する
		MenuManager.Instance.DestroyChatMenu();
	}

	/// <summary>
	/// 指定したスクリーンIDのスクリーンを作成する
	/// </summary>
	/// <param name="screenNo">作成したいスクリーンのID</param>
	/// <returns>作成したスクリーンクラスへの参照</returns>
	protected override BaseMenu SetScreen(int screenNo)
	{
		// 作成したいスクリーンNOの方を取り出して-分類NOでやりくりする
		int placeNo = (screenNo % 1000);
		int typeNo = (placeNo % 100);
		BaseMenu screen = CreateScreen(m_ScreenTitlePrefabList[typeNo]);

		m_LoadedMenuDict.Add(screenNo, screen);

		return screen;
	}
	#endregion
}
