/*
 * Manages a fixed pool of team panels; m_BattleTeamSimplicityObjectList and
 * m_BattleTeamSimplicityList are paired by index. SetTeamData fills the first panel whose TeamId
 * is 0 and adds it to the active list. RemoveTeamData clears and hides a team's panel. After
 * either change, the active panels are sorted by team id and laid out 220 units apart, with a VS
 * mark on every panel but the first. UpdateData moves the damage and shield MVP badges to the
 * current MVP teams, except in tournament battles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 戦闘シミュレータ用チーム情報簡易表示リスト.
/// </summary>
public class BattleTeamSimplicityList : MonoBehaviour {

    /// <summary>
    /// Ties a panel's root object to its component so both can be hidden or cleared together.
    /// </summary>
    public class TeamSimplicity {
        public GameObject m_Object;
        public BattleTeamSimplicity m_Data;
    }

    //オブジェクトリスト.
    [SerializeField] List<GameObject> m_BattleTeamSimplicityObjectList;
    //チーム簡易バトルデータリスト.
    [SerializeField] List<BattleTeamSimplicity> m_BattleTeamSimplicityList;

    // 現在表示中の簡易表示リスト.
    private List<TeamSimplicity> m_ActiveTeamSimplicity = new List<TeamSimplicity>();

	/// <summary>
	/// Negative, so each later panel in sorted order sits further toward negative x.
	/// </summary>
	private readonly float TamSimplicityPosSpace = -220;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize() {
        // The loop indexes both lists with the same i, so they must be the same length.
        m_ActiveTeamSimplicity.Clear();
        for ( int i = 0; i < m_BattleTeamSimplicityObjectList.Count; i++ ) {
            // オブジェクトリストを閉じて.
            m_BattleTeamSimplicityObjectList[ i ].SetActive( false );
            // 表示卸して.
            m_BattleTeamSimplicityList[ i ].Clear();
        }
    }

    /// <summary>
    /// チームデータ設定.
    /// </summary>
    /// <param name="initData"></param>
    public void SetTeamData( BattleTeamSimplicity.InitData initData ) {
        for ( int i = 0; i < m_BattleTeamSimplicityList.Count; i++ ) {
            // 入る隙間を見つけたら.
            if ( m_BattleTeamSimplicityList[ i ].TeamId == 0 ) {
                // 表示させて.
                m_BattleTeamSimplicityObjectList[ i ].SetActive( true );
                // 初期化して.
                m_BattleTeamSimplicityList[ i ].Initialize( initData );
                // 表示中リストに加え.
                m_ActiveTeamSimplicity.Add( new TeamSimplicity {
                                                                   m_Data = m_BattleTeamSimplicityList[ i ],
                                                                   m_Object = m_BattleTeamSimplicityObjectList[ i ],
                                                               } );
                break;
            }
        }
        SortTeamSimplicity();
    }

    /// <summary>
    /// チーム簡易を消す.
    /// </summary>
    /// <param name="teamId"></param>
    public void RemoveTeamData( ulong teamId ) {
        // 消すデータがあるチームの簡易バトルデータを探し.
        var index = m_ActiveTeamSimplicity.Find( ( e ) => { return e.m_Data.TeamId == teamId; } );
        // 見つかったら.
        if ( index != null ) {
            // 表示を消して.
            index.m_Data.Clear();
            // オブジェクトを閉じて.
            index.m_Object.SetActive( false );
            // リストから除外.
            m_ActiveTeamSimplicity.Remove( index );
        }
        SortTeamSimplicity();
    }

    /// <summary>
    /// MDT勲章を切り替え.
    /// </summary>
    /// <param name="teamId"></param>
    private void SetMDT( ulong teamId ) {
        //大賞はチーム単位ではないのでここで切り替える.
        if ( SingletonMonoBehaviour<BattleManager>.Instance.battleKind == eBattleKind.TournamentBattle ) {
            return;
        }
        // Every active panel with a matching id gets the badge, and all others lose it; an id that
        // matches no panel turns every badge off.
        foreach ( var e in m_ActiveTeamSimplicity ) {
            if ( e.m_Data.TeamId == teamId ) {
                e.m_Data.SwitchMDT();
            }
            else {
                e.m_Data.SwitchMDT( false );
            }
        }
    }

    /// <summary>
    /// LST勲章を切り替える.
    /// </summary>
    /// <param name="teamId"></param>
    private void SetLST( ulong teamId ) {
        //大賞はチーム単位ではないのでここで切り替える.
        if ( SingletonMonoBehaviour<BattleManager>.Instance.battleKind == eBattleKind.TournamentBattle ) {
            return;
        }
        foreach ( var e in m_ActiveTeamSimplicity ) {
            if ( e.m_Data.TeamId == teamId ) {
                e.m_Data.SwitchLST();
            }
            else {
                e.m_Data.SwitchLST( false );
            }
        }
    }

    /// <summary>
    /// ソート.
    /// </summary>
    private void SortTeamSimplicity() {
        // Builds a new list sorted by ascending team id; equal ids keep their insertion order.
        m_ActiveTeamSimplicity = m_ActiveTeamSimplicity.OrderBy( e => e.m_Data.TeamId ).ToList();

        int count = 0;
        bool isDispVs = false;
        foreach ( var e in m_ActiveTeamSimplicity ) {
            // For example, active ids 5, 2 and 9 are sorted to 2, 5, 9 and placed at x 0, -220 and
            // -440; VS shows on 5 and 9.
            e.m_Data.SetPosition( count * TamSimplicityPosSpace, isDispVs );
            count++;
            isDispVs = true;
        }
    }

    // 更新.
    public void UpdateData() {
        SetMDT( SingletonMonoBehaviour<BattleManager>.Instance.battleDamageMvpTeamId );
        SetLST( SingletonMonoBehaviour<BattleManager>.Instance.battleShieldMvpTeamId );
    }
}
