/*
 * Shows one icon with an optional background, a placeholder indicator and unit type and element
 * badges, and turns pointer input into click and long-press callbacks. Every public Initialize or
 * Init overload passes its arguments to one of two private setups. One takes a ready sprite from a
 * lookup function. The other assigns an alpha-split atlas and sprite name, falling back to the
 * common atlas and a default sprite name when names are missing or the atlas lookup returns null.
 * Both setups store the callbacks, switch raycast and button state, and then choose the sprite.
 * Pointer down starts a one-second timer that Update checks; if the pointer is not released or
 * moved off before it ends, the press callback runs once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class IconComponent : MonoBehaviour
	, IPointerDownHandler
	, IPointerUpHandler
	, IPointerExitHandler
{
	/// <summary>
	/// Long-press threshold in seconds. It is compared with Time.realtimeSinceStartup, so
	/// Time.timeScale does not stretch it.
	/// </summary>
	private readonly float LONGPRESS_TIME = 1f;

	[SerializeField]
	protected UnityUI.AlphaSplitAtlas m_CommonAtlas = null;

	[SerializeField]
	protected UnityUI.AlphaSplitImage m_BgAlphaImage = null;

	[SerializeField]
	protected Image m_BgImage = null;

	[SerializeField]
	protected Image m_IconImage = null;

	[SerializeField]
	protected UnityUI.AlphaSplitImage m_AlphaSplitIcon = null;

	[SerializeField]
	protected Button m_IconButton = null;

	[SerializeField]
	protected TorokkoButton m_IconTorokkoButton = null;

	/// <summary>
	/// Made visible by Reset and hidden when a sprite is assigned. In the alpha-split path it stays
	/// visible while the plain icon image is fully transparent.
	/// </summary>
	[SerializeField]
	protected GameObject m_Indicator = null;

	[SerializeField] private GameObject m_UnitTypeRoot;
	[SerializeField] private GameObject m_ElementTypeRoot;
	[SerializeField]
	private Image m_UnitType = null;
	[SerializeField]
	private Image m_UnitTypeBg = null;

	[SerializeField] private Image m_Element = null;
	[SerializeField] private Image m_ElementBg = null;

	/// <summary>
	/// Each setup call overwrites these callbacks, so a later setup that passes null removes an
	/// earlier handler.
	/// </summary>
	Action m_ClickCallback = null;
	Action m_PressCallback = null;
	Action m_NoImageCallback = null;
	/// <summary>
	/// Real time at which a held press becomes a long press; read only while isPressed is true.
	/// </summary>
	private float endTime = 0f;

	public bool isPressed { get; private set; }
	/// <summary>
	/// Sprite name used in m_CommonAtlas when no names are given or the atlas lookup returns null
	/// without a no-image name.
	/// </summary>
	private string m_DefaultSpriteName = "no_character_icon";

	public UnityEngine.UI.Image Icon
	{
		get
		{
			return this.m_IconImage;
		}
	}

	/// <summary>
	/// For example, pointer down at 10.2 s sets endTime to 11.2 s. The first frame after that, with
	/// the pointer still held, runs PressEnd, which clears isPressed so the callback fires once per
	/// press.
	/// </summary>
	void Update()
	{
		if (isPressed == true && endTime < Time.realtimeSinceStartup)
		{
			this.PressEnd();
		}
	}

	void OnDestroy()
	{
		this.Reset();
	}

	/// <summary>
	/// 継承先でデフォルトのアトラスやスプライト名を差し込む
	/// </summary>
	/// <param name="newDefaultAtlas"></param>
	/// <param name="defaultSpriteName"></param>
	public void SetDefaultDisplay(UnityUI.AlphaSplitAtlas newDefaultAtlas, string defaultSpriteName = null)
	{
		// A null atlas or an empty name keeps the current value, so either default can be changed
		// alone. It must run before an alpha-split setup to affect that setup.
		if (newDefaultAtlas != null)
		{
			this.m_CommonAtlas = newDefaultAtlas;
		}
		if (!string.IsNullOrEmpty(defaultSpriteName))
		{
			this.m_DefaultSpriteName = defaultSpriteName;
		}
	}
	
	public void Initialize()
	{
		// With no names this shows the default sprite from the common atlas, with raycasts off and
		// no callbacks.
		this.InitializeBaseAlphaSplit(null, null, false, null, null, null, null, null);
	}

	public void Initialize( string _spriteName, string _atlasName, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, Action _onClick )
	{
		this.InitializeBaseAlphaSplit( _spriteName, _atlasName, true, _getAtlas, _onClick, null, null, null );
	}

	public void Initialize( string _spriteName, string _atlasName, Func<string, string, Sprite> _getSprite, Action _onClick, Action _onPress, Action _onNoImage )
	{
		this.InitializeBase(_spriteName, _atlasName, true, _getSprite, _onClick, _onPress, _onNoImage, null);
	}

	public void Initialize(string _spriteName, string _atlasName, bool _isBtnEnable, Func<string, string, Sprite> _getSprite, Action _onClick = null)
	{
		this.InitializeBase(_spriteName, _atlasName, _isBtnEnable, _getSprite, _onClick, null, null, null);
	}
	
	public void Initialize(string _spriteName, string _atlasName, bool _isBtnEnable, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, Action _onClick = null)
	{
		this.InitializeBaseAlphaSplit(_spriteName, _atlasName, _isBtnEnable, _getAtlas, _onClick, null, null, null);
	}
	
	public void InitUnitIcon_Type_None( string _spriteName, string _atlasName, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, string _noImage = null )
	{
		this.InitializeBaseAlphaSplit( _spriteName, _atlasName, false, _getAtlas, null, null, null, _noImage );
	}

	
	public void InitUnitIcon_Type_Click( string _spriteName, string _atlasName, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, Action _onClick, string _noImage = null )
	{
		this.InitializeBaseAlphaSplit( _spriteName, _atlasName, true, _getAtlas, _onClick, null, null, _noImage );
	}

	public void InitUnitIcon_Type_ClickAndPress( string _spriteName, string _atlasName, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, Action _onClick, Action _onPress, string _noImage = null )
	{
		this.InitializeBaseAlphaSplit( _spriteName, _atlasName, true, _getAtlas, _onClick, _onPress, null, _noImage );
	}

	public void InitUnitPictures( string _spriteName, string _atlasName, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, string _noImage )
	{
		this.InitializeBaseAlphaSplit( _spriteName, _atlasName, false, _getAtlas, null, null, null, _noImage );
	}

	public void InitRewardItem( Func<string, string, Sprite> _getSprite, Action _onNoImage )
	{
		this.InitializeBase( null, null, false, _getSprite, null, null, _onNoImage, null );
	}

	public void InitMapCell( Sprite _bgImage, Action _onClick, Action _onPress )
	{
		this.InitializeBase( null, null, true, null, _onClick, _onPress, null, _bgImage );
	}

	public void InitUserIcon_Type_None( string _spriteName, string _atlasName, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, string _noImage )
	{
		this.InitializeBaseAlphaSplit( _spriteName, _atlasName, false, _getAtlas, null, null, null, _noImage );
	}

	private void InitializeBase( string _spriteName, string _atlasName, bool _isBtnEnable, Func<string, string, Sprite> _getSprite, Action _onClick, Action _onPress, Action _onNoImage, Sprite _noImage )
	{
		//ClickしたときのCallback
		this.m_ClickCallback = _onClick;
		this.m_PressCallback = _onPress;
		//FindSpriteで使えなかったときのCallback
		this.m_NoImageCallback = ( _onNoImage == null ? () => { return; } : _onNoImage );

		// Reset hides the icon image, and SetIcon(Sprite) shows it again only for a non-null
		// sprite. A failed lookup therefore leaves the icon hidden and the indicator shown.
		this.Reset();
		this.SetIconActive( _isBtnEnable );

		if( !string.IsNullOrEmpty( _spriteName ) && !string.IsNullOrEmpty( _atlasName ) )
		{
			// The lookup may return null, as IconResource.GetSprite does while its atlas is still
			// loading. In that case the icon stays hidden.
			this.SetIcon( _getSprite( _spriteName, _atlasName ) );
		}
		else
		{
			// InitMapCell passes its background sprite here. Other callers get the shared no-image
			// sprite from Resources. The no-image callback runs in this branch.
			this.SetIcon( ( _noImage == null ? Resources.Load<Sprite>( "Common/NoneSprite/NoImage" ) : _noImage ) );
			this.m_NoImageCallback();
		}
	}

	/// <summary>
	/// AlphaSplitのSpriteを用いた初期化メソッド
	/// </summary>
	/// <param name="_spriteName"></param>
	/// <param name="_atlasName"></param>
	/// <param name="_isBtnEnable"></param>
	/// <param name="_getAtlas"></param>
	/// <param name="_onClick"></param>
	private void InitializeBaseAlphaSplit(
		string _spriteName, string _atlasName, bool _isBtnEnable,
		Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, Action _onClick, Action _onPress,
		Action _onNoImage, string _noImageName
	)
	{
		// AlphaSplitAtlasが設定されてなかったら、入れる
		if (this.m_CommonAtlas == null)
		{
			this.m_CommonAtlas = MenuManager.Instance.CommonAtlas;
		}
		//ClickしたときのCallback
		this.m_ClickCallback = _onClick;
		this.m_PressCallback = _onPress;
		//FindSpriteで使えなかったときのCallback
		this.m_NoImageCallback = (_onNoImage == null ? () => { return; } : _onNoImage);

		this.SetIconActive(_isBtnEnable);

		if( !string.IsNullOrEmpty( _spriteName ) && !string.IsNullOrEmpty( _atlasName ) )
		{
			// IconResource.LoadAtlas returns null for an atlas it is still loading, which sends
			// the first request to the fallback branch.
			var atlas = _getAtlas( _atlasName );
			if( atlas == null )
			{
				// With alpha 0, SetIcon leaves the indicator visible. The no-image callback is not
				// run in this branch.
				this.m_IconImage.SetAlpha( 0f );
				this.SetIcon(
					this.m_CommonAtlas,
					(string.IsNullOrEmpty( _noImageName ) ? this.m_DefaultSpriteName : _noImageName ) );
			}
			else {
				this.m_IconImage.SetAlpha( 1f );
				this.SetIcon( atlas, _spriteName );
			}
		}
		else
		{
			// No names were given: show the no-image name, or else the default name, fully opaque,
			// then run the no-image callback.
			this.m_IconImage.SetAlpha( 1f );
			if (!string.IsNullOrEmpty(_noImageName))
			{
				this.SetIcon(this.m_CommonAtlas, _noImageName);
			}
			else {
				this.SetIcon(this.m_CommonAtlas, this.m_DefaultSpriteName);
			}
			this.m_NoImageCallback();
		}

		// Each alpha-split setup hides the badges, so SetElementAndTypeIcon has to be called after
		// it.
		if( this.m_UnitTypeRoot != null )
		{
			this.m_UnitTypeRoot.gameObject.SetActive( false );
		}

		if( this.m_ElementTypeRoot != null )
		{
			this.m_ElementTypeRoot.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Returns without change when a checked badge object is missing. Sprite names use two-digit
	/// padding: attrKind 3 gives "icon_attribute_03" and paramType 12 gives "icon_type_12". Both
	/// are looked up in m_CommonAtlas, so that atlas must be set first.
	/// </summary>
	public void SetElementAndTypeIcon(MasterUnit.MasterUnitData _unitMaster)
	{
		Color tempColor = new Color32(255, 255, 255, 255);
		if (this.m_UnitTypeRoot == null)
		{
			return;
		}
		if( this.m_ElementTypeRoot == null )
		{
			return;
		}
		if (this.m_ElementTypeRoot == null)
		{
			return;
		}
		if (this.m_ElementBg == null)
		{
			return;
		}
		if (this.m_UnitType == null)
		{
			return;
		}
		if (this.m_UnitTypeBg == null)
		{
			return;
		}
		this.m_UnitTypeRoot.gameObject.SetActive(true);
		this.m_ElementTypeRoot.gameObject.SetActive(true);
		this.m_Element.sprite = this.m_CommonAtlas.GetSprite(string.Format("icon_attribute_{0}", _unitMaster.attrKind.ToString("00")));
		this.m_ElementBg.color = tempColor;
		this.m_UnitType.sprite = this.m_CommonAtlas.GetSprite(string.Format("icon_type_{0}", _unitMaster.paramType.ToString("00")));
		this.m_UnitTypeBg.color = tempColor;
	}

	/// <summary>
	/// A null sprite changes nothing, so InitializeBase calls Reset first to leave the icon hidden
	/// in that case.
	/// </summary>
	private void SetIcon( Sprite _sprite )
	{
		if( _sprite != null )
		{
			this.m_IconImage.gameObject.SetActive( true );
			this.m_IconImage.sprite = _sprite;
			if( this.m_Indicator != null )
			{
				this.m_Indicator.SetActive( false );
			}
		}
	}

	/// <summary>
	/// AlphaSplitが使われた場合のAlphaSplitAtlasがセットされた時用のメソッド
	/// </summary>
	/// <param name="_atlas"></param>
	/// <param name="_spriteName"></param>
	private void SetIcon( UnityUI.AlphaSplitAtlas _atlas, string _spriteName )
	{
		// An empty name falls back to Reset, which hides the plain icon image and shows the
		// indicator.
		if( string.IsNullOrEmpty( _spriteName ) )
		{
			this.Reset();
			return;
		}

		// The background turns transparent for the user-icon atlas. It stays that way until
		// SetEnableColor, SetIconDefaultColor or SetIconDisableColor writes a full-alpha color.
		if( this.m_BgImage != null && _atlas.name == MasterUserIcons.GetAtlasName() )
		{
			this.m_BgImage.SetAlpha( 0f );
		}

		if( this.m_AlphaSplitIcon != null )
		{
			this.m_AlphaSplitIcon.gameObject.SetActive( true );
			this.m_AlphaSplitIcon.Atlas = _atlas;
			this.m_AlphaSplitIcon.SetSprite( _spriteName );
		}
		if( this.m_Indicator != null )
		{
			// InitializeBaseAlphaSplit sets this alpha to 0 only when its atlas lookup returned
			// null.
			this.m_Indicator.SetActive( this.m_IconImage.color.a == 0f );
		}
	}

	/// <summary>
	/// Raycast targets decide whether pointer events reach the icon at all. The button's enabled
	/// flag also gates OnPointerDown, OnPointerUp and OnPointerExit, so false turns off long press
	/// too.
	/// </summary>
	public void SetIconActive( bool _isBtnEnable )
	{
		if( _isBtnEnable == true )
		{
			if( this.m_IconButton != null )
			{
				this.m_IconButton.enabled = true;
			}
			if( this.m_BgImage != null )
			{
				this.m_BgImage.raycastTarget = true;
			}
			this.m_IconImage.raycastTarget = true;
		}
		else
		{
			if( this.m_IconButton != null )
			{
				this.m_IconButton.enabled = false;
			}
			if( this.m_BgImage != null )
			{
				this.m_BgImage.raycastTarget = false;
			}
			this.m_IconImage.raycastTarget = false;
		}
	}

	/// <summary>
	/// アイコンのカラーを変更する
	/// </summary>
	/// <param name="_isEnable"></param>
	public void SetEnableColor(bool _isEnable)
	{
		if (this.m_BgImage != null)
		{
			// Both colors tint the background red; the disabled one is about half as bright. The
			// icon becomes white or mid grey.
			this.m_BgImage.color = (_isEnable == true ? new Color32(255, 200, 200, 255) : new Color32(128, 100, 100, 255));
		}
		this.m_IconImage.color = (_isEnable == true ? UtilColor.White : new Color32(128, 128, 128, 255));
	}


	/// <summary>
	/// アイコンのボタンとスプライトのカラー制御を変更する
	/// </summary>
	/// <param name="_isBtnEnable"></param>
	public void SetIconButton( bool _isBtnEnable )
	{
		// Changes only the TorokkoButton. m_IconButton, and with it the long-press handling, is
		// untouched.
		if( this.m_IconTorokkoButton != null )
		{
			this.m_IconTorokkoButton.interactable = _isBtnEnable;
		}
	}

	/// <summary>
	/// アイコンを指定したグレー色にする
	/// </summary>
	public void SetIconDisableColor()
	{
		if( this.m_BgImage != null )
		{
			this.m_BgImage.color = new Color32( 128, 128, 128, 255 );
		}
		if( this.m_IconImage != null )
		{
			this.m_IconImage.color = new Color32( 128, 128, 128, 255 );
		}
	}

	/// <summary>
	/// アイコンを使用可カラーに変更する
	/// </summary>
	public void SetIconDefaultColor()
	{
		if( this.m_BgImage != null )
		{
			this.m_BgImage.color = new Color32( 255, 255, 255, 255 );
		}
		if( this.m_IconImage != null )
		{
			this.m_IconImage.color = new Color32( 255, 255, 255, 255 );
		}
	}

	/// <summary>
	/// 背景Imageにレンタル用の背景をセットする
	/// </summary>
	/// <param name="_isRental"></param>
	public void SetRental( bool _isRental )
	{
		if( this.m_BgAlphaImage != null )
		{
			// Both names are looked up in whatever atlas the background image already uses.
			this.m_BgAlphaImage.SetSprite( (_isRental == true ? "rhombus_frame_rental" : "rhombus_frame" ) );
		}
	}

	/// <summary>
	/// IconComponentの不透明度の設定
	/// </summary>
	/// <param name="_alpha"></param>
	public void SetComponentAlpha( float _alpha )
	{
		// Only alpha changes, so any earlier tint is kept. Values follow Color's 0 to 1 range.
		if( this.m_BgAlphaImage != null )
		{
			Color tempColor = this.m_BgAlphaImage.ShowingImage.color;
			tempColor.a = _alpha;
			this.m_BgAlphaImage.ShowingImage.color = tempColor;
		}
		if( this.m_AlphaSplitIcon != null )
		{
			Color tempColor = this.m_AlphaSplitIcon.ShowingImage.color;
			tempColor.a = _alpha;
			this.m_AlphaSplitIcon.ShowingImage.color = tempColor;
		}
	}

	public void PlaySE(string se)
	{
		SoundManager.PlaySE(se, 1.0f);
	}

	/// <summary>
	/// Does nothing when the last setup supplied no click callback, for example
	/// InitUnitIcon_Type_None.
	/// </summary>
	public void OnClickIcon()
	{
		if( this.m_ClickCallback != null )
		{
			this.m_ClickCallback();
		}
	}

	/// <summary>
	/// Also called from OnDestroy. Unity calls a MonoBehaviour method named Reset in the editor
	/// when the component is added or reset.
	/// </summary>
	private void Reset()
	{
		if( this.m_IconImage != null )
		{
			this.m_IconImage.gameObject.SetActive( false );
			this.m_IconImage.sprite = null;
		}
		if( this.m_Indicator != null )
		{
			this.m_Indicator.SetActive( true );
		}
	}

	/// <summary>
	/// Alphaの方も入れるResetメソッド
	/// </summary>
	private void ResetAlphaSplit()
	{
		this.Reset();
		if( this.m_AlphaSplitIcon != null )
		{
			this.m_AlphaSplitIcon.Atlas = this.m_CommonAtlas;
		}
	}
	
	/// <summary>
	/// Ignored when the button is missing or disabled. Release or exit before endTime cancels the
	/// long press. Clicks never pass through here; they reach the callback only via OnClickIcon.
	/// </summary>
	public void OnPointerDown( PointerEventData eventData )
	{
		if (this.m_IconButton == null || this.m_IconButton.enabled == false)
		{
			return;
		}
		this.isPressed = true;
		endTime = Time.realtimeSinceStartup + LONGPRESS_TIME;
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		if (this.m_IconButton == null || this.m_IconButton.enabled == false)
		{
			return;
		}
		this.isPressed = false;
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		if (this.m_IconButton == null || this.m_IconButton.enabled == false)
		{
			return;
		}
		this.isPressed = false;
	}

	/// <summary>
	/// The callback runs before the flag is cleared, so it still sees isPressed as true.
	/// </summary>
	private void PressEnd()
	{
		if( this.m_PressCallback != null )
		{
			this.m_PressCallback();
		}
		this.isPressed = false;
	}
}
