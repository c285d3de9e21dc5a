/// <summary>
/// Canvas kinds stored in a byte, numbered BG 0 through Screen 4.
/// </summary>
public enum eCanvasType : byte
{
	BG,
	UI,
	Popup,
	System,
	Screen,	
}
