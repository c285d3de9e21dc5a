/*
 * One selectable user icon cell. Initialize draws the icon by its id and asks the owner's two
 * check callbacks whether the icon is selected and whether it is equipped. From those answers it
 * sets the select cursor, the equip cursor and the equip label. A click toggles the local flag and
 * cursor and reports the icon id, or 0 when deselected, to the owner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
//****************************************************************
/* < 制作内容 >
 *  ユーザーアイコン用　アイコンの制作
*/
//****************************************************************
public class UserIconChangeListItem : MonoBehaviour
{
    // アイコンのステータス
    public enum eIconStatus
    {
        None = 0,       // なし
        Selected,       // 選択済み
        Equip,          // 装備中
    }
    [SerializeField] private IconComponent m_Icon;
    [SerializeField] private GameObject m_SelectCursor;
    [SerializeField] private GameObject m_EquipCusor;
    [SerializeField] private GameObject m_EquipText;

    /// <summary>
    /// The icon id this cell shows, which is also what a click reports.
    /// </summary>
    private uint setUserIconData;
    private bool m_IsActive;

    private System.Action<uint> m_CallbackSelect;


    /// <summary>
    /// アイコンのセットアップ
    /// </summary>
    public void Initialize(int _index, uint _data, System.Action<uint> _select, System.Func<uint, int> _selectcheck, System.Func<uint, int> _equipcheck, System.Func<string, AlphaSplitAtlas> _getAtlas)
    {
        setUserIconData = _data;
        m_CallbackSelect = _select;

        // ユーザーアイコン名
        m_Icon.SetDefaultDisplay(SingletonMonoBehaviour<MenuManager>.Instance.CommonAtlas);
        m_Icon.Initialize(MasterUserIcons.GetIconName(setUserIconData), MasterUserIcons.GetAtlasName(), true, _getAtlas, CallbackClickIcon);

        // アイコンの選択状態
        int _selectstatus = _selectcheck(setUserIconData);
        int _equipstatus = _equipcheck(setUserIconData);

        // Only a Selected result from the select check counts as active. The equip state comes
        // from a separate callback compared against Equip.
        m_IsActive = _selectstatus == (int)eIconStatus.Selected ? true : false;

        m_SelectCursor.SetActive(m_IsActive); //アイテム選択中の表示
        
        bool _equip = _equipstatus == (int)eIconStatus.Equip ? true : false;
        
        if (_equip)
        {
            // 装備している表示の切り替え

            m_EquipText.SetActive(true);

            // 選択中なら表示しない
            if (m_IsActive) 
            { 
                // An equipped icon that is also selected keeps its equip label but hides the equip
                // cursor, so the select cursor is the only cursor drawn.
                m_EquipCusor.SetActive(false);
            }
            else
            {
                m_EquipCusor.SetActive(true);
            }
        }
        else
        {
            m_EquipCusor.SetActive(false);
            m_EquipText.SetActive(false);
        }
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public void PlaySE(string se)
    {
        SoundManager.PlaySE(se);
    }

    /// <summary>
    /// このアイテムを押したときの処理
    /// </summary>
    public void CallbackClickIcon()
    {
        m_IsActive = m_IsActive ? false : true;
        m_SelectCursor.SetActive(m_IsActive);
        m_CallbackSelect(m_IsActive ? setUserIconData : 0);
    }
}
