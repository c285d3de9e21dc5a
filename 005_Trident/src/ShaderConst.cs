/*
 * Holds shader and shader property names and caches the lookups made with them. GetShader resolves
 * a name through Shader.Find once and keeps the result in a static dictionary, redirecting the lit
 * toon name to the unlit one first. GetPropertyID does the same for Shader.PropertyToID. Entries
 * are never removed, so each name is looked up at most once per run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 定数
/// </summary>
public static class ShaderConst
{
	//////////////////////////////////////////////////////////////////////////
	///////                      Shader名基底                        /////////
	//////////////////////////////////////////////////////////////////////////

    public static readonly string TOON_OUTLINE_UNLIT = "Custom/ToonCharacter";													// 輪郭線トゥーンシェーダー
    /// <summary>
    /// GetShader never looks this name up itself; it is redirected to TOON_OUTLINE_UNLIT.
    /// </summary>
    public static readonly string TOON_OUTLINE_LIT = "Custom/ToonCharacter Lit";												// 輪郭線+ライト対応トゥーンシェーダー
    public static readonly string ALPHA_MASK_SPRITE = "Custom/AlphaSplit/Sprite";												// アルファマスクスプライト
    public static readonly string TOON_TRANSPARENT = "Custom/ToonCharacter Transparent";										// 半透明対応トゥーンシェーダー
    public static readonly string CHANGEABLE_TOON = "Custom/ToonCharacterChangeableColor";										// 可変色トゥーンシェーダー

	//////////////////////////////////////////////////////////////////////////
	///////                      値の名前                            /////////
	//////////////////////////////////////////////////////////////////////////
	
	public static readonly string OUTLINE_DEPTH_NAME = "_Depth";																// 輪郭線の深度
	public static readonly string OUTLINE_WIDTH_NAME = "_Outline";																// 輪郭線の大きさ
	public static readonly string OUTLINE_COLOR_NAME = "_OutlineColor";															// 輪郭線の色
	public static readonly string CHANGED_COLOR_NAME = "_ChangedColor";															// 可変色
	public static readonly string CHANGED_COLOR_RATE_NAME = "_ChangeRate";														// 可変色のレート

    /// <summary>
    /// Keyed by the name after the lit-to-unlit redirect, so GetShader never creates an entry under
    /// TOON_OUTLINE_LIT.
    /// </summary>
    private static readonly Dictionary<string, Shader> s_ShaderDictionary = new Dictionary<string, Shader>();
    private static readonly Dictionary<string, int> s_ShaderPropertyIDDictionary = new Dictionary<string, int>();

    /// <summary>
    /// シェーダーを取得
    /// このシェーダー上書きは避けられない処理なので継続
    /// </summary>
    /// <param name="shaderName">シェーダー名</param>
    /// <returns>シェーダーを返す</returns>
    public static Shader GetShader(string shaderName)
    {
        if (shaderName == TOON_OUTLINE_LIT)
        {
            shaderName = TOON_OUTLINE_UNLIT;
        }

        // A null name makes ContainsKey throw ArgumentNullException.
        if (s_ShaderDictionary.ContainsKey(shaderName))
        {
            return s_ShaderDictionary[shaderName];
        }
        else
        {
            // Shader.Find returns null when no shader has that name. The null is cached too, so
            // later calls return it without searching again.
            return s_ShaderDictionary[shaderName] = Shader.Find(shaderName);
        }
    }

    public static int GetPropertyID(string propertyName)
    {
        if (s_ShaderPropertyIDDictionary.ContainsKey(propertyName))
        {
            return s_ShaderPropertyIDDictionary[propertyName];
        }
        else
        {
            // PropertyToID gives the same ID for the same name throughout a run, so storing it
            // once is enough.
            return s_ShaderPropertyIDDictionary[propertyName] = Shader.PropertyToID(propertyName);
        }
    }
}
