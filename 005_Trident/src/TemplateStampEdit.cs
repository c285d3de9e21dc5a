/*
 * Runs a two-list swap screen: the left list shows the user's current template stamps and the
 * right list shows every available stamp. Picking one entry on each side replaces the chosen left
 * slot with the chosen right stamp. Each list component calls Left/RightCallbackSelect when a cell
 * is toggled and Left/RightCallbackCheck while drawing a cell to learn its status. Once both
 * selection indices are non-negative, ChangeStamp sends the request; on success the player data
 * and the shared left list are updated and the owner's callback receives the new list. Init wires
 * both lists to these callbacks and must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//****************************************************************
/* < 制作内容 >
 *  変更画面管理
*/
//****************************************************************
public class TemplateStampEdit : MonoBehaviour
{
    [SerializeField] UserTemplateStampChangeListComponent m_LeftListParts;

    [SerializeField] UserTemplateStampChangeListComponent m_RightListParts;

    /// <summary>
    /// Selected list index on each side, or -1 when nothing is picked. Stamp cells report -1 on
    /// deselect, so every check here tests &gt;= 0.
    /// </summary>
    private int m_LeftSelectIndex = 0;
    private int m_RightSelectIndex = 0;

    private Action<List<string>> m_Callback = null;

    private List<string> m_TemplateStamp = new List<string>();
    private List<string> m_AllTemplateStamp = new List<string>();

    /// <summary>
    /// Zero-based slot written to PlayerManager after a successful change. ChangeStamp sets it to
    /// one less than the number sent to the server.
    /// </summary>
    private int changeIndex = 0;

    public void Init(List<string> tList, List<string> aList, System.Action<List<string>> _callback)
    {
        m_LeftSelectIndex = -1;
        m_RightSelectIndex = -1;
        m_Callback = _callback;

        // Both lists are stored by reference, so the in-place write in OnSuccessChangeStamp also
        // changes the caller's tList and the list the left component draws from.
        m_TemplateStamp = tList;
        m_AllTemplateStamp = aList;
        m_LeftListParts.Initialize(m_TemplateStamp, LeftCallbackSelect, LeftCallbackCheck);
        m_RightListParts.Initialize(m_AllTemplateStamp, RightCallbackSelect, RightCallbackCheck);

    }

    public void LeftCallbackSelect(int _selectIndex)
    {
        m_LeftSelectIndex = _selectIndex;

        // If the other side already holds a selection, a pick here completes the swap at once.
        // Otherwise only this list is redrawn, so its cursor reflects the new index.
        if (m_LeftSelectIndex >= 0 && m_RightSelectIndex >= 0)
        {
            ChangeStamp();
            return;
        }

        m_LeftListParts.ListRefresh();
    }

    public int LeftCallbackCheck(int _templateStampIndex)
    {
        // Reports Selected for the cell whose list index equals the current left selection and
        // None otherwise. An empty template list always yields None.
        for (int i = 0; i < m_TemplateStamp.Count; i++)
        {
            if (m_LeftSelectIndex >= 0 && m_LeftSelectIndex == _templateStampIndex)
            {
                // 選択中の表示
                return (int)UserTemplateStampChangeListItem.eIconStatus.Selected;
            }
        }
        return (int)UserTemplateStampChangeListItem.eIconStatus.None;
    }

    public void RightCallbackSelect(int _selectStampIndex)
    {
        m_RightSelectIndex = _selectStampIndex;

        if (m_LeftSelectIndex >= 0 && m_RightSelectIndex >= 0)
        {
            ChangeStamp();
            return;
        }

        m_RightListParts.ListRefresh();
    }

    public int RightCallbackCheck(int _templateStampIndex)
    {

        // A stamp already present anywhere in the template list reports Setting, which takes
        // precedence over Selected. The cell then shows its disable cover with the setting text.
        for (int i = 0; i < m_TemplateStamp.Count; i++)
        {
            // 設定中の表示
            if (m_AllTemplateStamp[_templateStampIndex].Equals(m_TemplateStamp[i]))
            {
                return (int)UserTemplateStampChangeListItem.eIconStatus.Setting;
            }
        }

        if (m_RightSelectIndex >= 0 && m_RightSelectIndex == _templateStampIndex)
        {
            // 選択中の表示
            return (int)UserTemplateStampChangeListItem.eIconStatus.Selected;
        }

        return (int)UserTemplateStampChangeListItem.eIconStatus.None;
    }

    public void ListRefresh(List<string> _list)
    {
        // Swaps in a fresh template list and clears both selections before redrawing both sides,
        // so no old cursor stays drawn.
        m_TemplateStamp = _list;
        m_LeftSelectIndex = -1;
        m_RightSelectIndex = -1;
        m_LeftListParts.ListRefresh(m_TemplateStamp);
        m_RightListParts.ListRefresh();
    }

    /// <summary>
    /// スタンプ変更ボタン
    /// </summary>
    public void OnClickChangeButton()
    {
        // OnErrorApi leaves both indices set, so after a failed request this button sends the same
        // change again. With either side still at -1, an alert asks for a pick on each side.
        if (m_LeftSelectIndex >= 0 && m_RightSelectIndex >= 0)
        {
            ChangeStamp();
        }
        else
        {
            // 未選択
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Template_Stamp_Change_Popup_Title"), TextGetter.Get("Template_Stamp_Change_Popup_Error_Message"), TextGetter.Get("Popup_Yes"), (alert, which) =>
            {
                alert.Dismiss();

            });
        }


    }

    private void ChangeStamp()
    {
        // The number sent to the server is the left index plus 11, and changeIndex is that number
        // minus one. For example, left index 2 sends 13 and later writes slot 12 in PlayerManager.
        int changeNo = m_LeftSelectIndex + 11;

        changeIndex = changeNo - 1;

        // APIを記述
        NetworkAPI_ChangePhrase _api = new NetworkAPI_ChangePhrase();
        // Only the right-side stamp string and the slot number are sent. The result arrives in
        // OnSuccessChangeStamp or OnErrorApi.
        _api.Run(m_AllTemplateStamp[m_RightSelectIndex], changeNo, OnSuccessChangeStamp, OnErrorApi);
    }

    void OnSuccessChangeStamp(NetworkAPI_Base api)
    {

        // Updates PlayerManager first, then overwrites the chosen left slot in the shared list.
        // Only after that is the list handed to the owner, so the owner sees the new stamp.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetUserPhraseData(changeIndex, m_AllTemplateStamp[m_RightSelectIndex]);
        m_TemplateStamp[m_LeftSelectIndex] = m_AllTemplateStamp[m_RightSelectIndex];
        // 新しいデータを反映させる
        m_Callback(m_TemplateStamp);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Template_Stamp_Change_Popup_Title"), TextGetter.Get("Change_Success_Message"), TextGetter.Get("Popup_Yes"), (alert, which) =>
        {
            alert.Dismiss();

        });
    }

    public void OnErrorApi(NetworkAPI_Base api)
    {
        // The popup's message, button label and optional URL all come from the API object. When
        // that URL is non-empty, the second callback given to OpenAlert moves to the main menu.
        PopupData _pd = api.GetPopupData(true);
        string _url = _pd.leftBtnUrl;
        //ローディングの終了
        MenuManager.CloseTapGuard();

        //ポップアップ表示
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), _pd.message, _pd.leftBtnName, (alert, which) =>
        {
            alert.Dismiss();
        }, (d) =>
        {
            if (!string.IsNullOrEmpty(_url))
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer("AppLayer://MainMenu");
            }
        });
    }
}
