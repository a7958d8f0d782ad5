// Stand-in for the Unity engine (not Unity's code): asset types. No art ships, so textures and sprites are
// blank placeholders that keep only a name and a size.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width = 64, m_Height = 64;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;

        Sprite() { }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // Pivot, pixels per unit, extrude, mesh type and border are all ignored here, while
            // Unity's sprite keeps them and builds its mesh from them.
            var s = new Sprite { m_Texture = texture, m_Rect = rect };
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>(), m_Scales = new Dictionary<string, Vector2>();
        internal Material() { }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
    }

    public sealed class Font : Object
    {
        Font() { }
        /// <summary>
        /// The size is ignored and no OS font is loaded; only the name is kept.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
    }

    public class TextAsset : Object
    {
        byte[] m_Bytes;
        TextAsset() { }
        internal static TextAsset FromFile(string file)
        {
            return new TextAsset { m_Bytes = File.ReadAllBytes(file), name = Path.GetFileNameWithoutExtension(file) };
        }

        public byte[] bytes { get { return m_Bytes; } }
        /// <summary>The bytes as UTF-8, without a byte order mark.</summary>
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
    }
}
