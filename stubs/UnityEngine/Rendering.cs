// Stand-in for Unity: the orthographic camera, the screen, renderers, sprites, textures,
// materials and shaders, animators and particle systems. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed values that tests overwrite; in Unity, Screen.width and height are read-only and
        /// report the real display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.Live<Camera>().Find(c => c.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The camera's rotation is ignored here, unlike Unity, which maps through the full
            // camera transform.
            Vector3 c = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * halfWidth, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(((p.x - c.x) / halfWidth + 1f) * Screen.width / 2f, ((p.y - c.y) / orthographicSize + 1f) * Screen.height / 2f, p.z - c.z);
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// A rect outside the texture makes no sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create a sprite outside its texture");
                return null;
            }
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            // The format and mip chain are ignored here, unlike Unity, which allocates the texture
            // with them.
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Nothing is drawn, so there are no pixels to read; only the bounds are checked.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            bool onScreen = source.x + source.width <= Screen.width && source.y + source.height <= Screen.height;
            if (!onScreen || destX + source.width > width || destY + source.height > height)
            {
                Debug.LogError("Trying to read pixels out of bounds");
            }
        }

        public void Apply() { }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> registered = new Dictionary<string, Shader>();
        internal static List<string> propertyNames = new List<string>();

        /// <summary>
        /// Makes a shader findable by name; the host registers the ones its scenes use.
        /// </summary>
        public static void Register(string name)
        {
            registered[name] = new Shader { name = name };
        }

        public static Shader Find(string name)
        {
            return registered.TryGetValue(name, out Shader shader) ? shader : null;
        }

        public static int PropertyToID(string name)
        {
            if (!propertyNames.Contains(name))
            {
                propertyNames.Add(name);
            }
            return propertyNames.IndexOf(name);
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetFloat(int nameID, float value)
        {
            floats[Shader.propertyNames[nameID]] = value;
        }
    }

    /// <summary>
    /// Records the triggers set on it.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play(bool withChildren)
        {
            // withChildren is ignored, and isPlaying stays true once set, unlike Unity, where it
            // turns false when the system stops or finishes.
            isPlaying = true;
        }
    }
}
