// Stands in for the Unity engine: UnityEngine.Material: holds its shader and the values set on its properties; it renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(string contents) { shader = new Shader { name = contents }; }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            m_Values = new Dictionary<int, object>(source.m_Values);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get(Shader.PropertyToID("_MainTex_ST_Offset"), Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get(Shader.PropertyToID("_MainTex_ST_Scale"), Vector2.one); } set { m_Values[Shader.PropertyToID("_MainTex_ST_Scale")] = value; } }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        /// <summary>
        /// True only once a value has been set on this material, unlike Unity, which answers from
        /// the properties its shader declares.
        /// </summary>
        public bool HasProperty(int nameID) { return m_Values.ContainsKey(nameID); }

        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return Get(nameID, Color.white); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return Get(nameID, 0f); }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }

        public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
        public void SetFloat(string name, float value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
        public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Values[nameID] = value; }
        public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_Values[Shader.PropertyToID(name + "_ST_Offset")] = value; }

        /// <summary>
        /// Prepares no pass and always returns true, whereas Unity's SetPass returns false when the
        /// pass should not be rendered.
        /// </summary>
        public bool SetPass(int pass) { return true; }

        T Get<T>(int nameID, T fallback) { return m_Values.TryGetValue(nameID, out object v) && v is T t ? t : fallback; }
    }
}
