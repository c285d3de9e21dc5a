/*
 * Holds constants for the app's environments: a mode enum, screen and timing values,
 * per-environment base, inquiry and lobby endpoints, and fixed web pages. The only logic maps a
 * mode to a short suffix and formats it into a settings, user data or replay log file name, so
 * each environment keeps its own local files.
 */
using UnityEngine;


/*
//------------------------------------------------------
// Torokko configulation
// 接続先情報を集約
//------------------------------------------------------
*/

public class Configuration {

    /// <summary>
    /// 動作モード.
    /// </summary>
    public enum eSystemMode
    {
        Product     = 0,        //!< サーバー：商用環境,通信：本番
        Staging		= 1,		//!< サーバー：検証環境,通信：本番
        UnityDev	= 2,		//!< サーバー：封鎖環境,通信：本番（事実上ビルドアウト出来ない）
        PhotonDev	= 3,		//!< サーバー：開発環境,通信：本番（事実上ビルドアウト出来ない）
        WebDev		= 4,		//!< サーバー：開発環境,通信：封鎖（事実上ビルドアウト出来ない）
        CommandDev	= 5,		//!< コマンド鯖2ダミー鯖
        CommandDev2	= 6,		//!< コマンド鯖2
        /// <summary>
        /// Num follows CommandDev2 and so equals 7, the count of selectable modes that Max also
        /// names.
        /// </summary>
        Num         ,
        
        /// <summary>
        /// Produce follows Num and is 8, outside the 0 to Max - 1 range, so it is not among the
        /// modes counted for switching.
        /// </summary>
        Produce     ,           //!< サーバー：製品版
        Max = Num,              //!< 切り替えられるモードの数
        /// <summary>
        /// Dev has the same value as UnityDev, 2, so any switch treats the two as one case.
        /// </summary>
        Dev = UnityDev,         //!< 切り替えの最初の開発環境
    };


    // TOP 用
    public const int TARGET_FRAME_RATE = 30;

    public const float HEIGHT = 640.0f;                    //!< スクリーン幅(横)
    public const float WIDTH  = 960.0f;                    //!< スクリーン幅(縦)
    public const float SCENE_FADE_DURATION = 0.5f;         //!< シーン間のフェードの長さ

//------------------------------------------------------
// URL関連
//------------------------------------------------------

    // 開発環境
    public const string URL_BASE            = "https://app.example/torokko/";
	/// <summary>
	/// Each environment has its own base URL, named after the eSystemMode entries; nothing in this
	/// class selects one by mode.
	/// </summary>
	public const string URL_WEB_DEVELOP	    = "https://dev2.example/torokko_cl/";
	public const string URL_PHOTON_DEVELOP	= "https://dev2.example/torokko_as/";
	public const string URL_UNITY_DEVELOP	= "https://dev2.example/torokko/";
    public const string URL_STAGING         = "https://dev1.example/torokko/";
    public const string URL_PRODUCE         = "https://dev3.example/torokko/";
    public const string URL_LINE_DEVELOP    = "https://dev2.example/torokko_cl_line/";
	public const string URL_COMMAND_DEVELOP = "https://dev2.example/torokko_cmd/";
	public const string URL_COMMAND2_DEVELOP= "https://dev2.example/torokko_cmd2/";

    // Web問い合わせ窓口
    public const string WEB_URL_BASE = "https://app.example/torokko/";
	/// <summary>
	/// The inquiry endpoints hold the same values as the matching URL_ constants.
	/// </summary>
	public const string WEB_URL_WEB_DEVELOP = "https://dev2.example/torokko_cl/";
	public const string WEB_URL_PHOTON_DEVELOP = "https://dev2.example/torokko_as/";
	public const string WEB_URL_UNITY_DEVELOP = "https://dev2.example/torokko/";
	public const string WEB_URL_STAGING = "https://dev1.example/torokko/";
    public const string WEB_URL_PRODUCE = "https://dev3.example/torokko/";
    public const string WEB_URL_LINE_DEVELOP = "https://dev2.example/torokko_cl_line/";
    public const string WEB_URL_COMMAND_DEVELOP = "https://dev2.example/torokko_cmd/";
	public const string WEB_URL_COMMAND2_DEVELOP = "https://dev2.example/torokko_cmd2/";

    /// <summary>
    /// These pages are single fixed addresses shared by every environment.
    /// </summary>
    public const string WEB_URL_ACT_ON_SETTLEMENT               = "http://www.maker.example/social/shirodora/sp/settlement.html";
    public const string WEB_URL_ACT_ON_SPECIFIED_COMMERCIAL_TRANSACITONS    = "http://www.maker.example/social/shirodora/sp/law.html";
    public const string WEB_URL_TERMS_OF_SURVICE                = "http://www.maker.example/social/shirodora/sp/agreement.html";
    public const string WEB_URL_PRIVACY_POLICY                  = "http://www.maker.example/social/shirodora/sp/qanda.html";

    // ロビー鯖URL
    public const string LOBBY_URL_BASE = "203.0.113.25:4530";
    public const string LOBBY_URL_WEB_DEVELOP = "";
    /// <summary>
    /// Lobby endpoints are host and port pairs without a scheme, unlike the HTTP base URLs.
    /// </summary>
    public const string LOBBY_URL_PHOTON_DEVELOP = "203.0.113.20:4530";
    public const string LOBBY_URL_UNITY_DEVELOP = "203.0.113.25:4530";
    public const string LOBBY_URL_STAGING = "dev1-lobby.example:4530";
    public const string LOBBY_URL_PRODUCE = "203.0.113.48:4530";
    public const string LOBBY_URL_LINE_DEVELOP = "";
    public const string LOBBY_URL_UNITY_DEVELOP_COMMAND = "203.0.113.87:4530";
    public const string LOBBY_URL_UNITY_DEVELOP_COMMAND2= "203.0.113.44:4530";


//------------------------------------------------------
// ログ制御
//------------------------------------------------------
// ゲームクライアントのバージョン.
public const string APP_VERSION         = "1.5.0";

// Web問い合わせ用パスワード
public const string add_h               = "YOUR_INQUIRY_PASSWORD";

public const string MASTER_VERSION = "200";

// ビルド作成時間
public const string BUILD_TIME = "10/03/2018 19:56:21";

    /// <summary>
    /// 設定ファイル名を取得する
    /// </summary>
    public static string GetConfigFileName(eSystemMode mode) {
        // With Staging this gives torokko_settings_stg.dat.
        return GetConfigFileName("torokko_settings_{0}.dat", mode);
    }

    /// <summary>
    /// ユーザ情報保存ファイル名を取得する
    /// </summary>
    public static string GetUserDataFileName(eSystemMode mode) {
        // Uses the same suffix scheme, so UnityDev gives torokko_dev.dat.
        return GetConfigFileName( "torokko_{0}.dat", mode );
    }

    /// <summary>
    /// リプレイ用ログ用ファイル名を取得する
    /// </summary>
    public static string GetReplayLogFileName(eSystemMode mode) {
        // No extension is added, so CommandDev gives replay_log_cmddev.
        return GetConfigFileName("replay_log_{0}", mode);
    }

    /// <summary>
    /// ゲーム毎に変化するファイル名を取得する
    /// </summary>
    static private string GetConfigFileName( string fileNameFormat, eSystemMode mode ) {
        string suffix = string.Empty;

        // Dev shares UnityDev's value and so gets dev; Num, which Max equals, and any other value
        // fall to the default and reuse the staging suffix.
        switch (mode) {
         
            case eSystemMode.Product: suffix = "pro"; break;
            case eSystemMode.Staging: suffix = "stg"; break;
            case eSystemMode.Produce: suffix = "pdc"; break;
            case eSystemMode.WebDev: suffix = "cldev"; break;
            case eSystemMode.PhotonDev: suffix = "asdev"; break;
            case eSystemMode.UnityDev: suffix = "dev"; break;
			case eSystemMode.CommandDev: suffix = "cmddev"; break;
			case eSystemMode.CommandDev2: suffix = "cmddev2"; break;
            default: suffix = "stg"; break;
        }

        // The {0} in the format is replaced by the suffix; a format with no placeholder comes back
        // unchanged.
        return string.Format(fileNameFormat, suffix);
    }
}
