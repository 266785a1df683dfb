// Part of the stand-in for Unity: renderers, sprites, textures, particles, lights, cameras and
// gizmos. Nothing is drawn: each keeps the values the scripts set and read.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(RenderTexture other) { width = other.width; height = other.height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
        public Texture2D texture { get; internal set; }
        public float pixelsPerUnit { get { return 100; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }

        // A blank PNG: only its size, read from the IHDR header, matters.
        internal static Sprite FromPng(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
            int h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            return Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool isEnabled = true;
        [SerializeField] int order;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite spriteValue;
        [SerializeField] Color colorValue = Color.white;
        [SerializeField] bool flipXValue;
        [SerializeField] bool flipYValue;
        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        public Color color { get { return colorValue; } set { colorValue = value; } }
        public bool flipX { get { return flipXValue; } set { flipXValue = value; } }
        public bool flipY { get { return flipYValue; } set { flipYValue = value; } }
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
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Emit(int count) { }

        void Awake() { if (playOnAwake && !awakeChecked) playing = true; }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        [SerializeField] float rangeValue = 10;
        [SerializeField] float intensityValue = 1;
        [SerializeField] Color colorValue = Color.white;
        public float range { get { return rangeValue; } set { rangeValue = value; } }
        public float intensity { get { return intensityValue; } set { intensityValue = value; } }
        public Color color { get { return colorValue; } set { colorValue = value; } }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float fov = 60;
        [SerializeField] float orthoSize = 5;
        [SerializeField] bool ortho;
        public float fieldOfView { get { return fov; } set { fov = value; } }
        public float orthographicSize { get { return orthoSize; } set { orthoSize = value; } }
        public bool orthographic { get { return ortho; } set { ortho = value; } }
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
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
