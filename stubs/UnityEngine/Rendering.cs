// Stand-in for the Unity engine's rendering: nothing is drawn. Texture2D keeps real pixels; Camera maps
// world to screen points for an orthographic view; RenderTexture, Sprite, the renderers, Animator and
// ParticleSystem hold their settings; GUI.Label and Gizmos.DrawIcon keep what they were given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// Writes a block row by row from its lower-left corner; the part outside the texture is left out.
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>
        /// Empty in this stub. Unity uploads the pixel changes to the GPU here, but GetPixels in
        /// this stub already sees them right after SetPixel.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored in this stub. Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        /// The length of the clip that the state plays.
        public float clipLength = 1f;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = clipLength };
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public float startSize;
            public Color32 startColor;
        }

        [NonSerialized] Particle[] particles = new Particle[0];

        public void SetParticles(Particle[] particles, int size) => this.particles = particles[..Math.Min(size, particles.Length)];
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// The viewport, in parts of the screen.
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height);
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>
        /// Maps only by offset from the camera, as an orthographic view with no rotation, and
        /// passes d.z through. Unity applies the camera's full rotation and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3((d.x / (orthographicSize * aspect) * 0.5f + 0.5f) * pixelWidth + rect.x * Screen.width,
                (d.y / orthographicSize * 0.5f + 0.5f) * pixelHeight + rect.y * Screen.height, d.z);
        }
    }

    public static class GL
    {
        public static bool wireframe;
    }

    public static class Gizmos
    {
        public static readonly List<(Vector3 center, string name)> icons = new List<(Vector3, string)>();
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) => icons.Add((center, name));
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// The labels drawn in this frame's OnGUI.
        public static readonly List<(Rect position, string text)> labels = new List<(Rect, string)>();
        /// <summary>
        /// The style is ignored in this stub, and nothing is drawn.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add((position, text));
    }
}
