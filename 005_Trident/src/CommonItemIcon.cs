/*
 * Picks which icon object to show for an item id or a reward. Gold, the three souls, the battle
 * medal and the arena medal each have a dedicated image. Any other id falls back to a general
 * ItemIconComponent. Both Initialize overloads go through SetIconImage, which activates the
 * matching object and deactivates the rest. The color methods tint every assigned icon, visible or
 * not, so their result does not depend on which icon Initialize chose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;


public class CommonItemIcon : MonoBehaviour  {

	/// <summary>
	/// Sprites swapped into the single soul image according to the soul's element id.
	/// </summary>
	private const string GREEN_SOUL_ICON_NAME 	= "soulGreenIcon_color";
	private const string RED_SOUL_ICON_NAME 	= "soulRedIcon_color";
	private const string BLUE_SOUL_ICON_NAME 	= "soulBlueIcon_color";

	/// <summary>
	/// The gold, soul and medal images are used without null checks when an icon is chosen, so they
	/// must be assigned. The arena medal image and ItemIconComponent are optional.
	/// </summary>
	[SerializeField]
	private AlphaSplitImage m_GoldItemIcon;
	[SerializeField]
	private AlphaSplitImage m_SoulItemIcon;
	[SerializeField]
	private AlphaSplitImage m_MedalItemIcon;
	[SerializeField]
	private AlphaSplitImage m_ArenaMedalItemIcon;

	[SerializeField]
	private ItemIconComponent m_IconComponent;

	public void Initialize( int _itemId ) {
		// With no reward data, an id that has no dedicated image activates ItemIconComponent
		// without calling its Initialize. It then keeps whatever it displayed before.
		SetIconImage( _itemId, null );
	}

	public void Initialize( RewardData _rewardData ) {
		// The reward id is cast to int before being matched against the item ids.
		SetIconImage( (int)_rewardData.rewardId, _rewardData );
	}

	private void SetIconImage( int _itemId, RewardData _rewardData = null ) {

		// ゴールド
		if( _itemId == TorokkoConst.ITEM_FREE_GOLD_ID ) {
			if( m_IconComponent != null ) {
				m_IconComponent.gameObject.SetActive( false );
			}
			m_GoldItemIcon.gameObject.SetActive( true );
			m_SoulItemIcon.gameObject.SetActive( false );
			m_MedalItemIcon.gameObject.SetActive( false );
			SetActiveArenaMedalIcon( false );
		}
		// 魂
		else if( _itemId == TorokkoConst.ITEM_FIRE_SOUL_ID
					|| _itemId == TorokkoConst.ITEM_WATER_SOUL_ID
					|| _itemId == TorokkoConst.ITEM_WOOD_SOUL_ID ) {
			if( m_IconComponent != null ) {
				m_IconComponent.gameObject.SetActive( false );
			}
			m_GoldItemIcon.gameObject.SetActive( false );
			m_SoulItemIcon.gameObject.SetActive( true );
			m_MedalItemIcon.gameObject.SetActive( false );
			SetActiveArenaMedalIcon( false );

			// 炎
			if( _itemId == TorokkoConst.ITEM_FIRE_SOUL_ID ) {
				m_SoulItemIcon.SetSprite( RED_SOUL_ICON_NAME, false );
			}
			// 水
			else if( _itemId == TorokkoConst.ITEM_WATER_SOUL_ID ) {
				m_SoulItemIcon.SetSprite( BLUE_SOUL_ICON_NAME, false );
			}
			// 木
			else if( _itemId == TorokkoConst.ITEM_WOOD_SOUL_ID ) {
				m_SoulItemIcon.SetSprite( GREEN_SOUL_ICON_NAME, false );
			}
		}
		// バトルメダル
		else if( _itemId == TorokkoConst.ITEM_BATTLE_MEDAL_ID ) {
			if( m_IconComponent != null ) {
				m_IconComponent.gameObject.SetActive( false );
			}
			m_GoldItemIcon.gameObject.SetActive( false );
			m_SoulItemIcon.gameObject.SetActive( false );
			m_MedalItemIcon.gameObject.SetActive( true );
			SetActiveArenaMedalIcon( false );
		}
		// アリーナメダル
		else if( _itemId == TorokkoConst.ITEM_ARENA_MEDAL_ID ) {
			if( m_IconComponent != null ) {
				m_IconComponent.gameObject.SetActive( false );
			}
			m_GoldItemIcon.gameObject.SetActive( false );
			m_SoulItemIcon.gameObject.SetActive( false );
			m_MedalItemIcon.gameObject.SetActive( false );
			SetActiveArenaMedalIcon( true );
		}
		// 取得したアイテムの種類に関係なく、ItemIconComponentにて表示をセットする場合
		else {
			if( m_IconComponent != null ) {
				m_IconComponent.gameObject.SetActive( true );
			}
			m_GoldItemIcon.gameObject.SetActive( false );
			m_SoulItemIcon.gameObject.SetActive( false );
			m_MedalItemIcon.gameObject.SetActive( false );
			SetActiveArenaMedalIcon( false );

			// The general icon is initialized only when both the component and the reward data
			// exist.
			if( m_IconComponent != null && _rewardData != null ) {
				m_IconComponent.Initialize( _rewardData, null, false, null );
			}
		}
	}

	/// <summary>
	/// グレー.
	/// </summary>
	public void SetIconDisableColor( ) {
		// The disabled look here is a gray tint on every icon, with ItemIconComponent handling its
		// own colors.
		if( m_IconComponent != null ) {
			m_IconComponent.SetIconDisableColor();
		}
		if( m_GoldItemIcon != null ) {
			m_GoldItemIcon.ShowingImage.color = UtilColor.GrayAlpha255;
		}
		if( m_SoulItemIcon != null ) {
			m_SoulItemIcon.ShowingImage.color = UtilColor.GrayAlpha255;
		}
		if( m_MedalItemIcon != null ) {
			m_MedalItemIcon.ShowingImage.color = UtilColor.GrayAlpha255;
		}
		if( m_ArenaMedalItemIcon != null ) {
			m_ArenaMedalItemIcon.ShowingImage.color = UtilColor.GrayAlpha255;
		}
	}

	/// <summary>
	/// デフォルトカラー.
	/// </summary>
	public void SetIconDefaultColor( ) {
		if( m_IconComponent != null ) {
			m_IconComponent.SetIconDefaultColor();
		}
		if( m_GoldItemIcon != null ) {
			m_GoldItemIcon.ShowingImage.color = UtilColor.White;
		}
		if( m_SoulItemIcon != null ) {
			m_SoulItemIcon.ShowingImage.color = UtilColor.White;
		}
		if( m_MedalItemIcon != null ) {
			m_MedalItemIcon.ShowingImage.color = UtilColor.White;
		}
		if( m_ArenaMedalItemIcon != null ) {
			m_ArenaMedalItemIcon.ShowingImage.color = UtilColor.White;
		}
	}

	/// <summary>
	/// Wraps the null check because the arena medal image is optional.
	/// </summary>
	private void SetActiveArenaMedalIcon( bool _flag ) {
		if( m_ArenaMedalItemIcon != null ) {
			m_ArenaMedalItemIcon.gameObject.SetActive( _flag );
		}
	}
}
