// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat, RenderTexture, Sprite and Font (Unity engine): blank
// assets that keep their size and draw nothing.
namespace UnityEngine
{
    /// <summary>
    /// The format and mipmap arguments of Texture2D and every argument of Sprite.Create are
    /// ignored, and no pixels are kept.
    /// </summary>
    public enum TextureFormat { DXT1 }

    public class Texture : Object
    {
        internal int w = 2, h = 2;
        protected Texture() { }
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { w = width; h = height; name = ""; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; name = ""; }
    }

    public class Sprite : Object
    {
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = "" }; }
    }

    public class Font : Object
    {
        Font() { }
    }
}
