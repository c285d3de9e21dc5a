/*
 * List item that shows a unit's name, HP, attack and defence bars, and a 3D model. Init fills the
 * text and bars, destroys any previous model, and asks the menu for the new one; the callback
 * parents the model, applies masking and builds an AnimationController that loops the idle clip.
 * OnUpdate advances that controller and, every five seconds, plays the appeal clip once if the
 * model has it. Hide reverts the masking and stops the animation updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UnitSummary : BaseListItem
{
    /// <summary>
    /// Checked against the model's clip names before playing, so a model without this clip just
    /// keeps idling.
    /// </summary>
    const string apealAnimlName = "appeal";

    [SerializeField]
    private Transform m_ModelParent;

    [SerializeField]
    private Text m_NameText;

    [SerializeField]
    private StatusBar m_HPBar;

    [SerializeField]
    private StatusBar m_AttackBar;

    [SerializeField]
    private StatusBar m_DefenceBar;

    private UserUnitData m_UnitData;
    private UnityAction<UnitSummary> m_OnClick;
    private BaseGroupingMenu m_Menu;
    private GameObject m_ShowingObject;
    private AnimationController m_AnimController;

    /// <summary>
    /// Seconds since the last appeal attempt. It starts at a random offset, which staggers the
    /// items in a list.
    /// </summary>
    private float m_AnimIntervalTime;
    private List<string> m_AnimNameList = new List<string>();

    public UserUnitData Data { get { return m_UnitData; } }

    protected override void OnStart()
    {
    }

    protected override void OnUpdate()
    {
        if (m_AnimController != null)
        {
            m_AnimIntervalTime += TimeManager.deltaTime;
            // The timer resets at five seconds even when there is no appeal clip. The controller
            // updates every frame regardless of the timer.
            if (m_AnimIntervalTime >= 5.0f)
            {
                m_AnimIntervalTime = 0.0f;

                if (m_AnimNameList.Contains(apealAnimlName))
                {
                    m_AnimController.Play(
                        new AnimationData[] { new AnimationData(apealAnimlName,
                                          WrapMode.Once) },
                        true
                    );
                }
            }

            m_AnimController.Update();
        }
    }

    public void Init(int index, UserUnitData unitData, UnityAction<UnitSummary> onClick, BaseGroupingMenu menu)
    {
        m_UnitData = unitData;
        m_Menu = menu;

        // The name is read without a null check, so the unit id must have a master entry.
        MasterUnit.MasterUnitData unitDtParam = MasterUnit.Get(unitData.unitId.ToString());
        m_NameText.text = unitDtParam.name;

        m_HPBar.SetValue(unitData.hp);
        m_AttackBar.SetValue(unitData.str);
        m_DefenceBar.SetValue(unitData.def);

        m_OnClick = onClick;

        // モデル表示.
        if (m_ShowingObject != null)
        {
            // DestroyImmediate removes the old model at once, before the new one arrives.
            Object.DestroyImmediate(m_ShowingObject);
        }

        // Everything in this callback runs only when the menu delivers the model.
        m_Menu.GetCharaModel(index, m_UnitData.unitId, m_UnitData.avatarNo, (id, obj) =>
        {
            m_ShowingObject = obj;
            Masked3DObject masked3DObj = m_ShowingObject.GetComponent<Masked3DObject>();
            if (masked3DObj == null)
            {
                // The masking component is added when the model lacks one, so Apply here and
                // Revert in Hide find it.
                masked3DObj = m_ShowingObject.AddComponent<Masked3DObject>();
            }

            masked3DObj.Apply();

            Transform trans = m_ShowingObject.transform;
            trans.SetParent(m_ModelParent);
            trans.SetPos(Vector3.zero);
            trans.SetScale(1.0f);
            trans.SetRot(0.0f, 0.0f, 0.0f);

            UVAnimController uvAnim = m_ShowingObject.GetComponent<UVAnimController>();
            if (uvAnim != null)
            {
                uvAnim.LoadParameter();
            }

            // Integer Random.Range returns 0 to 7, so the timer starts between 0.0 and 3.5 seconds
            // in half-second steps. For example, 5 gives 2.5, and the first appeal comes 2.5
            // seconds later.
            m_AnimIntervalTime = Random.Range(0, 8) * 0.5f;

            m_AnimNameList.Clear();
            Animation animation = m_ShowingObject.GetComponent<Animation>();

            foreach (AnimationState state in animation)
            {
                m_AnimNameList.Add(state.name);
            }

            // Uses "idle" if the model has that clip; otherwise it uses the name "idel".
            string idleAnimationName = m_AnimNameList.Contains("idle") ? "idle" : "idel";

            // ステータス表示としては、初期の待機モーションのみ対応とし、後々対応.
            AnimationData defaultData = new AnimationData(
                idleAnimationName,
                wrapMode: WrapMode.Loop);

            // Built with an empty permission table and ePermission.Any. Update is called once
            // right away instead of waiting for the next OnUpdate.
            m_AnimController = new AnimationController(animation, defaultData, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any, 1.0f);
            m_AnimController.Update();
        });
    }

    public override void OnClickItem()
    {
        if (m_OnClick != null)
        {
            m_OnClick(this);
        }
    }

    public void Hide()
    {
        if (m_ShowingObject != null)
        {
            m_ShowingObject.GetComponent<Masked3DObject>().Revert();
        }

        // Clearing the controller stops OnUpdate from animating. Hide expects the model to still
        // carry its Masked3DObject.
        m_AnimController = null;
    }

    // 消えていく動作.
    public void Dismissing(float value)
    {
        // The scale is 50 times value, so 1 gives 50 and 0 shrinks the model to nothing.
        m_ModelParent.transform.SetScale(50.0f * value);
    }
}
