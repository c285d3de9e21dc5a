/*
 * Base view part whose cancel handler plays the select sound effect and then invokes
 * m_ClickCancel, if one is assigned.
 */
using System;
using UnityEngine;

public abstract class UnitDetailViewParts : MonoBehaviour
{
    // ===========================================================
    // Public Field Members.
    // ===========================================================
    public Action m_ClickCancel;

    // ===========================================================
    // Public Method.
    // ===========================================================
    public void OnClickCancel()
    {
        TorokkoSound.PlaySelectSe();
        if (m_ClickCancel != null)
        {
            m_ClickCancel.Invoke();
        }
    }
}
