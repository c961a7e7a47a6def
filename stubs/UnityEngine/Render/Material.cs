// Stand-in for UnityEngine.Material (Unity engine): keeps the shader property values it is given ("_Color" is `color`,
// "_MainTex" is `mainTexture`) and draws nothing. Values sit in an immutable map, so a copy made by Instantiate keeps
// its own values from then on.
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Material : Object
    {
        ImmutableDictionary<string, object> values = ImmutableDictionary<string, object>.Empty.Add("_Color", Color.white);
        public int renderQueue = 2000;

        Material() { }
        internal static Material Blank(string name) { return new Material { name = name }; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { values = values.SetItem(name, value); }
        Color GetColor(string name) { object v; return values.TryGetValue(name, out v) && v is Color c ? c : Color.clear; }
        public void SetFloat(string name, float value) { values = values.SetItem(name, value); }
        public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float f ? f : 0f; }
        public void SetTexture(string name, Texture value) { values = values.SetItem(name, value); }
        public Texture GetTexture(string name) { object v; return values.TryGetValue(name, out v) ? v as Texture : null; }
    }
}
