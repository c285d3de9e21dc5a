/// <summary>
/// Unity layer indices paired with their bit masks, each mask being 1 shifted left by its index:
/// Water 4 gives 0x0010, BaseUI 8 gives 0x0100 and Popup 12 gives 0x1000, so masks can be combined
/// with | into one layer mask.
/// </summary>
public static class LayerName{
	#region CONSTANT
	public const int Default = 0;
	public const int TransparentFX = 1;
	public const int IgnoreRaycast = 2;
	public const int Water = 4;
	public const int UI = 5;
	public const int BaseUI = 8;
	public const int Header = 9;
	public const int Footer = 10;
	public const int BackGround = 11;
	public const int Popup = 12;

	public const int DefaultMask = 0x0001;
	public const int TransparentFXMask = 0x0002;
	public const int IgnoreRaycastMask = 0x0004;
	public const int WaterMask = 0x0010;
	public const int UIMask = 0x0020;
	public const int BaseUIMask = 0x0100;
	public const int HeaderMask = 0x0200;
	public const int FooterMask = 0x0400;
	public const int BackGroundMask = 0x0800;
	public const int PopupMask = 0x1000;
	#endregion
}
