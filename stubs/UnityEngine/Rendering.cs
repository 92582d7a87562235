// Stand-in for UnityEngine's rendering types (state only, nothing is drawn): renderers, sprites, textures, text mesh, animator, particles.
using System;

namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public bool packed => false;

        /// <summary>
        /// Pivot, extrude and meshType are ignored and not stored, unlike Unity, whose Sprite keeps
        /// its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }

    public class Material : Object
    {
        internal Material(string name) { this.name = name; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Animator : Behaviour
    {
        public string currentState { get; private set; }

        /// <summary>
        /// Only records the state name; nothing animates, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { currentState = stateName; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = Color.white;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }
}
