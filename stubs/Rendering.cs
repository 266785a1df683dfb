// Part of the stand-in for Unity: renderers, sprites, textures, particles, lights, cameras and
// gizmos. Nothing is drawn: each keeps the values the scripts set and read.
using System.IO;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is discarded: this stub's Texture2D has no width or height, unlike Unity's,
        /// which reports them.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
        public RenderTexture(RenderTexture other) { }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }

        /// <summary>
        /// Only rect is kept; the texture and pivot, which Unity's sprite exposes, are ignored
        /// here.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }

        // A blank PNG: only its size, read from the IHDR header, matters.
        internal static Sprite FromPng(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
            int h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            return new Sprite { rect = new Rect(0, 0, w, h) };
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] Sprite spriteValue;
        [SerializeField] Color colorValue = Color.white;
        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        public Color color { get { return colorValue; } set { colorValue = value; } }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool playOnAwake = true;
        bool playing;
        bool awakeChecked;
        public bool isPlaying { get { return playing; } }
        public bool isEmitting { get { return playing; } }
        public void Play() { playing = true; awakeChecked = true; }
        public void Stop() { playing = false; awakeChecked = true; }

        void Awake() { if (playOnAwake && !awakeChecked) playing = true; }
    }

    public class Light : Behaviour
    {
        [SerializeField] float rangeValue = 10;
        [SerializeField] float intensityValue = 1;
        public float range { get { return rangeValue; } set { rangeValue = value; } }
        public float intensity { get { return intensityValue; } set { intensityValue = value; } }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float fov = 60;
        /// <summary>
        /// Read-only here, unlike Unity, where fieldOfView can also be set.
        /// </summary>
        public float fieldOfView { get { return fov; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                {
                    if (((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                }
                return null;
            }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
