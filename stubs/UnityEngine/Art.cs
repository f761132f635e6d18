// Plain stand-ins for Unity's art, sound, camera and UI components: they hold their fields and draw
// nothing. Sprites measure 100 pixels a unit; a new texture is one colour.
using System;
using UnityEngine;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Color GetPixel(int x, int y)
        {
            if (pixels == null) return Color.white;
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null) { pixels = new Color[width * height]; for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white; }
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's bottom left, as Unity reports it.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 c = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(c, new Vector3(size.x, size.y, 0f));
            }
        }

        /// <summary>pivot is normalised, (0.5, 0.5) the centre.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale;
                Bounds b = sprite.bounds;
                return new Bounds(transform.position + Vector3.Scale(b.center, s),
                    new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), 0f));
            }
        }
    }

    /// <summary>No clips exist here: Play records the state, and no animation event ever fires.</summary>
    public class Animator : Behaviour
    {
        public string State;
        public void Play(string stateName) { State = stateName; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && !mute) Console.WriteLine("Sound " + clip.name);
        }
    }

    /// <summary>Screen and world coincide on x and y: the pointer is given in world units.</summary>
    public class Camera : Behaviour
    {
        static Camera mainCamera;
        public static Camera main
        {
            get
            {
                // Unlike Unity, which gives null when no camera tagged MainCamera is in the scene,
                // this stub makes one on first use and keeps it through every scene load.
                if (mainCamera == null)
                {
                    GameObject go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    mainCamera = go.AddComponent<Camera>();
                    Object.DontDestroyOnLoad(go);
                }
                return mainCamera;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
