/*
//ログ出力のHTMLカラーの定数
*/

public class ColorConst
{
    /// <summary>
    /// HTML colour codes in #RRGGBB form, one per log source, used to tint log output by category.
    /// </summary>
    public static readonly string LOG_POPUP = "#1987e5";
	public static readonly string LOG_API = "#FFF10F";
    public static readonly string LOG_PLAYER = "#47EA7E";
    public static readonly string LOG_MENU = "#EB7413";
    public static readonly string LOG_BATTLE = "#FFFFFF";
    public static readonly string LOG_TOROKKO_PHOTON_PEER = "#FF5E19";
    public static readonly string LOG_BATTLE_MANAGER = "#FFFF00";
}
