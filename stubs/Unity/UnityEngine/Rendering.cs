// Stand-in for UnityEngine's cameras, textures, materials, shaders, renderers and colliders: they hold their values,
// a texture reads its size from PNG/JPEG bytes, and an orthographic camera maps the screen to the world.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The camera on the active object tagged "MainCamera" or named "Main Camera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.AllActive())
                {
                    // Unity's Camera.main matches only the "MainCamera" tag; this stub also
                    // accepts an object named "Main Camera".
                    var c = go.tag == "MainCamera" || go.name == "Main Camera" ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The screen is always mapped as an orthographic view, with orthographicSize as half
            // the screen height in world units; Unity also handles perspective cameras.
            float unit = 2f * orthographicSize / Screen.height;
            return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * new Vector3(0, 0, 1)); }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(v.x / unit + Screen.width / 2f, v.y / unit + Screen.height / 2f, v.z);
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA4444, DXT5, PVRTC_RGBA4, ATC_RGBA8, ETC2_RGBA8, ASTC_RGBA_8x8 }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored, unlike Unity, which builds the texture in
        /// that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Takes the width and height from a PNG or JPEG header; false for anything else.</summary>
        public bool LoadImage(byte[] b)
        {
            // Only the size is read; unlike Unity's LoadImage, no pixels are decoded.
            if (b == null || b.Length < 24) return false;
            if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') { width = Int(b, 16, 4); height = Int(b, 20, 4); return true; }
            if (b[0] != 0xFF || b[1] != 0xD8) return false;
            for (int i = 2; i + 9 < b.Length && b[i] == 0xFF;)
            {
                int m = b[i + 1];
                if (m == 0xFF) { i++; continue; }
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { height = Int(b, i + 5, 2); width = Int(b, i + 7, 2); return true; }
                i += 2 + Int(b, i + 2, 2);
            }
            return false;
        }

        static int Int(byte[] b, int at, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++) v = v << 8 | b[at + k];
            return v;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Shader.Find always returns a new shader here, even for an unknown name; Unity returns
        /// null then.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Vector2 mainTextureOffset;

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }

        public Texture mainTexture { get { textures.TryGetValue("_MainTex", out var t); return t; } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
