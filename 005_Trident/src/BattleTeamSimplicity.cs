/*
 * One team panel in the battle simulator list. Initialize stores the team id. For a player team it
 * fills each player's name slot, places one player at the centre or two players at plus and minus
 * m_2PlayerPosition, and starts icon loading. For any other team it shows the single enemy slot
 * with a localized name. Player slots beyond the team size are hidden. The list treats a non-zero
 * TeamId as an occupied panel, and Clear sets the id back to 0. The MDT and LST badges are
 * switched from outside.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 戦闘シミュレータ用チーム情報簡易表示.
/// </summary>
public class BattleTeamSimplicity : MonoBehaviour {

    public struct InitData {

        public ulong m_TeamId;
        public List<PlayerInitData> m_PlayerDataList;
        public bool m_IsPlayer;

        public struct PlayerInitData {
            public string m_Name;
            public uint m_IconId;
        }
    }

    // プレイヤー情報表示オブジェクトリスト.
    [SerializeField] List<GameObject> m_PlayerObjectList;
    // ボス情報表示表示オブジェクト.
    [SerializeField] GameObject m_EnemyObject;
    // プレイヤー名テキストリスト.
    [SerializeField] List<Text> m_PlayerNameTextList;
    // 敵名テキスト.
    [SerializeField] Text m_EnemyNameText;

    // プレイヤーアイコンリスト.
    [SerializeField] List<IconComponent> m_PlayerIconList;
    private IconResource mIconRes;
    private List<InitData.PlayerInitData> m_PlayerInitData;

	// チームID
	public ulong TeamId { get; private set; }

    //　プレイヤーフラグ.
    public bool IsPlayer { get; private set; }

    // ダメMVP.
    [SerializeField] GameObject m_MDTObject;
    // シールドMVP.
    [SerializeField] GameObject m_LSTObject;
    // VS.
    [SerializeField] GameObject m_VsObject;

    // 2人プレイヤー時のポジション.
    [SerializeField] float m_2PlayerPosition;

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="_initData"></param>
    public void Initialize( InitData _initData ) {

		// The owning list checks this id, so a team id of 0 makes the panel look free.
		TeamId = _initData.m_TeamId;
        IsPlayer = _initData.m_IsPlayer;

        // プレイヤー数.
        int playerNum = 0;

        // プレイヤーの場合.
        if ( _initData.m_IsPlayer ) {
            // プレイヤー数取得.
            playerNum = _initData.m_PlayerDataList.Count;

            // プレイヤー人数分処理.
            for ( int i = 0; i < playerNum; i++) {
                // The object and name-text lists must have at least as many entries as there are
                // players; otherwise indexing throws.
                InitPlayerData( m_PlayerObjectList[ i ], m_PlayerNameTextList[ i ], _initData.m_PlayerDataList[ i ] );
            }

            // 1人の場合.
            if ( playerNum < 2 ) {
                // 真ん中に.
                m_PlayerObjectList[ 0 ].transform.localPosition = new Vector3( m_PlayerObjectList[ 0 ].transform.localPosition.x, 0, m_PlayerObjectList[ 0 ].transform.localPosition.z );
            }
            // 2人以上の場合.
            else {
                // 2player位置に.
                m_PlayerObjectList[ 0 ].transform.localPosition = new Vector3( m_PlayerObjectList[ 0 ].transform.localPosition.x, m_2PlayerPosition, m_PlayerObjectList[ 0 ].transform.localPosition.z );
                m_PlayerObjectList[ 1 ].transform.localPosition = new Vector3( m_PlayerObjectList[ 1 ].transform.localPosition.x, -m_2PlayerPosition, m_PlayerObjectList[ 1 ].transform.localPosition.z );
            }

            //アイコンセット（エリア攻略は別処理）.
            if( mIconRes == null ) {
                m_PlayerInitData = _initData.m_PlayerDataList;
                // SetUserIcon is passed as the IconResource callback and is also called right
                // away, so icons get applied immediately as well as when the callback fires.
                mIconRes = new IconResource( 14, this, SetUserIcon, gameObject );
                SetUserIcon();
            }
        } else　{
            // プレイヤーでは無い場合. 敵を初期化.
            InitPlayerData( m_EnemyObject, m_EnemyNameText, new InitData.PlayerInitData {
                m_IconId = 0,
                m_Name = TextGetter.Get( "Battle_Enemy_Name" ),
            }
            );
        }

        // プレイヤー人数分表示をオフに.
        for ( int i = 0; i < m_PlayerObjectList.Count; i++ ) {
            // i > playerNum - 1 means i >= playerNum. For example, 2 players with 4 slots hides
            // slots 2 and 3, and an enemy team, where playerNum is 0, hides them all.
            if ( i > playerNum - 1 ) {
                m_PlayerObjectList[ i ].SetActive( false );
            }
        }

        // 敵表示切り替え.
        m_EnemyObject.SetActive( !_initData.m_IsPlayer );
    }

    /// <summary>
    /// Releasing here frees the icon atlas; after this, GetAtlas returns null.
    /// </summary>
    private void OnDestroy() {
        if( mIconRes != null ) {
            mIconRes.Release();
            mIconRes = null;
        }
    }

    /// <summary>
    /// 表示オブジェクトの初期化.
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_nameText"></param>
    /// <param name="_initData"></param>
    private void InitPlayerData( GameObject _obj, Text _nameText, InitData.PlayerInitData _initData ) {
        // 表示テキストセット
        _nameText.text = _initData.m_Name;

        // 表示設定
        _obj.SetActive( true );
    }

    //ユーザーアイコンをセット
    private void SetUserIcon() {
        // m_PlayerIconList must be at least as long as the stored player data.
        for( int i = 0; i < m_PlayerInitData.Count; ++i ) {
            //人数分作る.
            m_PlayerIconList[i].InitUserIcon_Type_None( MasterUserIcons.GetIconName( m_PlayerInitData[i].m_IconId ), MasterUserIcons.GetAtlasName(), GetAtlas, null );
        }
    }

    private UnityUI.AlphaSplitAtlas GetAtlas( string atlasName ) {
        if( mIconRes == null ) {
            return null;
        }
        return mIconRes.LoadAtlas( atlasName, eAssetType.UserIcon );
    }

    // 位置をセットする.
    public void SetPosition( float x, bool IsDispVs ) {
		this.transform.SetPosX( x );
        m_VsObject.SetActive( IsDispVs );
    }

    /// <summary>
    /// クリア.
    /// </summary>
    public void Clear() {
		// Clear resets the id and badges but does not hide the player or enemy objects, and it
		// does not reset IsPlayer.
		TeamId = 0;
        m_VsObject.SetActive( false );
        m_MDTObject.SetActive( false );
        m_LSTObject.SetActive( false );
    }

    /// <summary>
    /// MDT勲章切り替え.
    /// </summary>
    /// <param name="flg"></param>
    public void SwitchMDT( bool flg = true ) {
        m_MDTObject.SetActive( flg );
    }

    /// <summary>
    /// LST勲章切り替え.
    /// </summary>
    /// <param name="flg"></param>
    public void SwitchLST( bool flg = true ) {
        m_LSTObject.SetActive( flg );
    }
}
