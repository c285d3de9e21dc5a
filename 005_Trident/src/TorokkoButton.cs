/*
 * A UI Button whose clicks are gated by MenuManager and which plays the sound effect chosen by
 * seName on each click. Unless NotExclusive is set, a pointer click reaches the base Button only
 * when MenuManager.SetActiveButton accepts this button, and no click passes while
 * MenuManager.isNonEnterable is set. Each change of selection state also recolors the extra
 * graphics in targetList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TorokkoButton : Button
{
    #region Variables
    /// <summary>
    /// Per-graphic tint colors, all white by default; target must be assigned for every entry.
    /// </summary>
    [Serializable]
    public class UnityUI
    {
        public MaskableGraphic target;
        public Color enableColor = Color.white;
        public Color pressColor = Color.white;
        public Color disableColor = Color.white;
    }

    public enum SE
    {
        none,       // SEなし
        sysCancel,  // キャンセル
        sysSelect,  // 選択音
        sysSubmit,  // 決定
        sysSwipe,   // スワイプ音
    }
    public SE seName;

    /// <summary>
    /// When true, clicks skip MenuManager.SetActiveButton entirely, because the || short-circuits.
    /// </summary>
    public bool m_NotExclusive;

    public List<UnityUI> targetList = new List<UnityUI>();
    #endregion


    #region Method
    protected override void Awake()
    {
        base.Awake();

        // 既に追加されているかもしれないので一度削除してから追加
        onClick.RemoveListener(PlaySE);
        onClick.AddListener(PlaySE);
    }

    public bool NotExclusive
    {
        get { return m_NotExclusive; }
        set { m_NotExclusive = value; }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // システム的に操作を禁止している場合にはブロックします
        if (MenuManager.Instance.isNonEnterable)
        {
            return;
        }

        // Only pointer clicks pass through this gate; the PlaySE listener added in Awake runs only
        // if the base handler is reached.
        if (m_NotExclusive || MenuManager.Instance.SetActiveButton(this))
        {
            base.OnPointerClick(eventData);
        }
    }

    /// <summary>SE再生</summary>
    public void PlaySE()
    {
        // SE.none has no case, so it plays nothing.
        switch (seName)
        {
            case SE.sysCancel:
                TorokkoSound.PlayCancelSe();
                break;
            case SE.sysSelect:
                TorokkoSound.PlaySelectSe();
                break;
            case SE.sysSubmit:
                TorokkoSound.PlaySubmitSe();
                break;
            case SE.sysSwipe:
                TorokkoSound.PlaySwipeSe();
                break;
        }
    }

    protected override void InstantClearState()
    {
        base.InstantClearState();

        for (int i = 0; i < targetList.Count; ++i)
        {
            UnityUI ui = targetList[i];
            // Clears to white instantly (zero duration, ignoring time scale, alpha included)
            // rather than to enableColor.
            ui.target.CrossFadeColor(Color.white, 0.0f, true, true);
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
        // Inactive buttons keep their current target colors, and states outside the three groups
        // below leave them unchanged as well.
        if (gameObject.activeInHierarchy)
        {
            switch (state)
            {
                case SelectionState.Normal:
                case SelectionState.Highlighted:
                    for (int i = 0; i < targetList.Count; ++i)
                    {
                        UnityUI ui = targetList[i];
                        ui.target.CrossFadeColor(ui.enableColor, 0.0f, true, true);
                    }
                    break;
                case SelectionState.Pressed:
                    for (int i = 0; i < targetList.Count; ++i)
                    {
                        UnityUI ui = targetList[i];
                        ui.target.CrossFadeColor(ui.pressColor, 0.0f, true, true);
                    }
                    break;
                case SelectionState.Disabled:
                    for (int i = 0; i < targetList.Count; ++i)
                    {
                        UnityUI ui = targetList[i];
                        ui.target.CrossFadeColor(ui.disableColor, 0.0f, true, true);
                    }
                    break;
            }
        }
    }
    #endregion
}
