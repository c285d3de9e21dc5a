/*
 * Shows one present row: icon, name, message, send date and a limit-date countdown refreshed every
 * frame, with the receive button handing the row's PresentData back to the callback given in
 * Initialize. A present with a negative id shows the loading indicator instead of its contents.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PresentListItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField] private ItemIconComponent m_Icon = null;
    [SerializeField] private GameObject m_CharaBG = null;
    [SerializeField] private Text m_ItemName = null;
    [SerializeField] private Text m_Message = null;
    [SerializeField] private Text m_LimitDate = null;
    [SerializeField] private Text m_SendDate = null;
    [SerializeField] private Text m_ReceiveButtonText = null;
    [SerializeField] private GameObject m_Item = null;
    [SerializeField] private GameObject m_Indicator = null;

    private PresentData m_PresentData = null;
    private Action<PresentData> m_CallbackReceive;

    /// <summary> 残り時間 </summary>
    private string m_RemainingTime;

    public enum eIconStatus
    {
        None = 0,
        Active,
        Selected
    }

    private void Update()
    {
        UpdateLimitDate();
    }

    public void Initialize(int _index, PresentData _data, Action<PresentData> _onClickReceive)
    {
        m_PresentData = _data;
        m_CallbackReceive = _onClickReceive;

        // A negative id marks a placeholder row, which shows only the indicator.
        if (m_PresentData.presentId < 0)
        {
            m_Indicator.SetActive(true);
            m_Item.SetActive(false);
        }
        else
        {

            m_Indicator.SetActive(false);
            m_Item.SetActive(true);

            // Reward kinds 1 and 6 show the character background; every other kind hides it.
            if (_data.rewardKind == 1 || _data.rewardKind == 6)
            {
                m_CharaBG.gameObject.SetActive(true);
            }
            else
            {
                m_CharaBG.gameObject.SetActive(false);
            }

            m_Icon.Initialize(m_PresentData.CastRewardData(), CallbackClickIcon);
            m_ItemName.text = m_PresentData.PresentName();
            m_Message.text = m_PresentData.message;
            m_SendDate.text = m_PresentData.sendDate;
            m_ReceiveButtonText.text = TextGetter.Get("Present_Receive_Button_Text");

            UpdateLimitDate();
        }
    }

    /// <summary>
    /// Called each frame by Update; the remaining-time string is rebuilt every time, but the
    /// label's format call and text assignment run only when that string differs from the last one.
    /// </summary>
    private void UpdateLimitDate()
    {
        string remainingTime = UtilTime.MakeRemainingTimeString(m_PresentData.limitDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining);

        if (m_RemainingTime != remainingTime)
        {
            m_LimitDate.text = string.Format(TextGetter.Get("Present_Receive_Limit_Text"), remainingTime);

            m_RemainingTime = remainingTime;
        }
    }

    public void PlaySE(string se)
    {
        SoundManager.PlaySE(se);
    }


    public virtual void CallbackClickIcon()
    {

    }

    /// <summary>
    /// Passes the row's data to the owner's receive callback; Initialize must have set it first.
    /// </summary>
    public void OnClickReceive()
    {
        m_CallbackReceive(m_PresentData);
    }
}
