/*
 * Holds an inspector-assigned BarChara array and hands the same array out through a getter-only
 * property.
 */
using UnityEngine;




public class BarController : MonoBehaviour
{
    [SerializeField]
    private BarChara[] m_BarCharaList = new BarChara[0];





    public BarChara[] BarCharaList
    {
        get
        {
            return m_BarCharaList;
        }
    }
}
