using UnityEngine;
using UnityUI;

/// <summary>
/// ユーザーアイコンをセットするコンポーネント
/// </summary>
public class UserIconComponent : MonoBehaviour
{
	/// <summary>
	/// ユーザーアイコン
	/// </summary>
	[SerializeField]
	IconComponent m_UserIcon = null;

	/// <summary>
	/// ユーザーアイコンのリソースマネージャ
	/// </summary>
	IconResource m_UserIconResource = null;

	/// <summary>
	/// アイコンのID
	/// </summary>
	uint m_IconId = 0;

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy()
	{
		// The resource is only created in Initialize, so it is null if Initialize never ran.
		if( m_UserIconResource != null )
		{
			m_UserIconResource.Release();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( uint iconId)
	{
		m_IconId = iconId;

		// Created once and reused on later calls. Only the icon id changes.
		if( m_UserIconResource == null )
		{
			m_UserIconResource = new IconResource( eAssetType.UserIcon, this, SetUserIcon, null, this.gameObject );
		}

		// Sets the icon right away. The same method is also handed to IconResource as a callback.
		SetUserIcon();
	}

	/// <summary>
	/// ユーザーアイコンをセットする処理
	/// </summary>
	void SetUserIcon()
	{
		// プレイヤーアイコン
		m_UserIcon.Initialize( 
			MasterUserIcons.GetIconName( m_IconId ), 
			MasterUserIcons.GetAtlasName(),
			false,
			m_UserIconResource.LoadAtlas,
			null
		);
	}
}
