/*
 * Shows one mission's description in a list row and can fade the row out. SetData fills the text
 * from the mission master data and adds the CanvasGroup that the fade writes to, so it must run
 * before Dismiss or DismissImmediate. Dismiss tweens a value from 1 to 0 that drives both alpha
 * and a leftward slide, and DismissImmediate stops any tween and jumps straight to the end state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMissionListItem : MonoBehaviour
{
    [SerializeField]
    Text m_MissionText;

    [SerializeField]
    RectTransform m_RootContents;

    CanvasGroup mCanvasGroup;

    public void SetData(uint missionId)
    {
        MasterMission.MasterMissionData data = MasterBase<MasterMission, MasterMission.MasterMissionData>.Get(missionId.ToString());
        if (data != null)
        {
            m_MissionText.text = data.description;
        }

        mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    public void DismissImmediate()
    {
        iTween.Stop(gameObject);
        CompleteDismissAnimation();
    }

    public void Dismiss(float delay)
    {
        var param = new System.Collections.Hashtable();
        param.Add("from", 1.0f);
        param.Add("to", 0.0f);
        param.Add("time", 0.2f);
        param.Add("delay", delay);
        param.Add("onupdate", "UpdateDismissAnimation");
        param.Add("onupdatetarget", gameObject);
        param.Add("oncomplete", "CompleteDismissAnimation");
        param.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, param);
    }

    void UpdateDismissAnimation(float value)
    {
        mCanvasGroup.alpha = value;
        // The slide follows the faded amount: at value 0.5 the contents sit at x = -25, and at 0
        // they reach -50, matching the final state set on completion.
        m_RootContents.SetPosX(-50.0f * (1.0f - value));
    }

    void CompleteDismissAnimation()
    {
        mCanvasGroup.alpha = 0.0f;
        m_RootContents.SetPosX(-50.0f);
    }
}
