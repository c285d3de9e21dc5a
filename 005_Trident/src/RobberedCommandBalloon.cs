/*
 * Command balloon variant that draws one foreground icon with the side's material and can be
 * mirrored; it has no timed animation, and Disappear plays effect code 25 at the foreground
 * without dismissing the balloon.
 */
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityUI;

public class RobberedCommandBalloon : BaseCommandBalloon
{
    /// <summary>
    /// There is no rootCommandIcon override, so blindness does not hide this foreground.
    /// </summary>
    [SerializeField]
    private SpriteRenderer m_Foreground;
    [SerializeField]
    private Transform m_Contents;
    [SerializeField]
    private Material[] m_MyMaterialArray;       // 味方の時に使うマテリアル
    [SerializeField]
    private Material[] m_EnemyMaterialArray;    // 敵の時に使うマテリアル
    [SerializeField]
    private Material[] m_YamiMaterialArray;     // モブ＝闇討ちの時に使うマテリアル

    /// <summary>
    /// 式向きを定める
    /// </summary>
    public void SetDirection(bool isLeft)
    {
        // Only a left direction rotates anything; passing false later does not rotate back.
        if (isLeft)
        {
            m_Contents.SetRotY(180);
            m_Foreground.transform.SetRotY(180);
        }
    }

    /// <summary>
    /// The material is chosen in the same mob, own-team, enemy order as the base atlas lookup, so
    /// materialIndex lines up with the atlas array that was used.
    /// </summary>
    protected override void OnShow(AlphaSplitAtlas atlas, string spriteName, int materialIndex)
    {
        if (isMob)
        {
            m_Foreground.material = m_YamiMaterialArray[materialIndex];
        }
        else if (isMyTeam)
        {
            m_Foreground.material = m_MyMaterialArray[materialIndex];
        }
        else
        {
            m_Foreground.material = m_EnemyMaterialArray[materialIndex];
        }
        m_Foreground.sprite = atlas.GetSprite(spriteName);
    }

    /// <summary>
    /// エフェクトを再生して、吹き出しが消えるようにする
    /// </summary>
    public void Disappear()
    {
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(25)
            .SetRelativePosition(m_Foreground.transform, Vector3.zero));
    }
}
