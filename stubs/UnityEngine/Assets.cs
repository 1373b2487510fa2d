// Stand-in for UnityEngine's asset types (Sprite, Texture, Texture2D, RenderTexture, Material, Shader, AudioClip); engine not available here.
// Nothing is drawn or heard: textures keep their size, clips their length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How a texture's edges are sampled.</summary>
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    /// <summary>Base of all textures: a size and a wrap mode.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>An image in memory. LoadImage reads the size of PNG and JPEG data.</summary>
    public class Texture2D : Texture
    {
        /// <summary>A blank 8x8 placeholder (as Resources.Load gives for art).</summary>
        internal Texture2D() : this(8, 8) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size from PNG or JPEG bytes; false if the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (!TryReadImageSize(data, out int w, out int h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        static bool TryReadImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 137 && d[1] == 80 && d[2] == 78 && d[3] == 71)
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                // Walk the JPEG segments to the first start-of-frame marker.
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    /// <summary>A texture a camera can render into (nothing is rendered here).</summary>
    public class RenderTexture : Texture
    {
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    /// <summary>A region of a texture, as shown by SpriteRenderer and Image.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    /// <summary>Shader property ids.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }
    }

    /// <summary>Named shader properties (floats, textures); nothing is drawn.</summary>
    public class Material : Object
    {
        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        public Material() { }

        /// <summary>A copy of source's properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            textures = new Dictionary<int, Texture>(source.textures);
        }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
    }

    /// <summary>A sound; only its length is kept (audio is silent here).</summary>
    public class AudioClip : Object
    {
        private float m_Length;

        public float length => m_Length;
    }
}
