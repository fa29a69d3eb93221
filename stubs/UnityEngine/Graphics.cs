// Stand-in for the Unity engine's drawing types, kept as data (nothing is rendered): Camera,
// Renderer, SpriteRenderer, Material, Shader, Sprite, textures, Font, Canvas and GUIStyle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private RenderTexture m_TargetTexture;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        /// <summary>
        /// Always the screen's width over height and read-only here, whereas Unity's aspect follows
        /// the camera's target and can be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>Orthographic projection: the screen's height spans twice the orthographic size.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Ignores the camera's rotation and projection mode and always maps as an unrotated
            // orthographic camera; Unity applies the camera's full transform and projection.
            Vector3 center = transform.position;
            float x = center.x + (position.x / Screen.width - 0.5f) * 2f * m_OrthographicSize * aspect;
            float y = center.y + (position.y / Screen.height - 0.5f) * 2f * m_OrthographicSize;
            return new Vector3(x, y, center.z + position.z);
        }

    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_SharedMaterial;
        [SerializeField] private Vector3 m_Size = new Vector3(1, 1, 0);
        private Material instanceMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instanceMaterial is null)
                {
                    instanceMaterial = m_SharedMaterial is null ? new Material((Shader)null) : new Material(m_SharedMaterial);
                }

                return instanceMaterial;
            }
            set { instanceMaterial = value; }
        }

        /// <summary>
        /// Sized from the fixed m_Size times lossyScale, ignoring rotation; Unity's renderer bounds
        /// come from what is drawn.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(m_Size, transform.lossyScale));
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }

            return id;
        }
    }

    /// <summary>Holds the values set on it; a property exists once it has a value.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            values = new Dictionary<int, object>(source.values);
            name = source.name;
        }

        public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name));

        public void SetFloat(int id, float value) => values[id] = value;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public float GetFloat(int id) => values.TryGetValue(id, out object v) ? (float)v : 0f;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public void SetVector(int id, Vector4 value) => values[id] = value;

        public Vector4 GetVector(int id) => values.TryGetValue(id, out object v) ? (Vector4)v : default;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public void SetColor(int id, Color value) => values[id] = value;

        public Color GetColor(int id) => values.TryGetValue(id, out object v) ? (Color)v : default;

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public void SetTexture(int id, Texture value) => values[id] = value;

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public Texture GetTexture(int id) => values.TryGetValue(id, out object v) ? (Texture)v : null;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public enum RenderTextureReadWrite
    {
        sRGB
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth, format and readWrite are dropped, and Create allocates nothing and always returns
        /// true, unlike Unity, which creates the texture on the GPU.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Keeps only the rect; the texture and pivot are dropped, whereas Unity's sprite keeps
            // both.
            return new Sprite { rect = rect };
        }
    }

    public class Font : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public enum FontStyle
    {
        Bold = 1
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor;
    }

    [Serializable]
    public class GUIStyle
    {
        public FontStyle fontStyle;

        public GUIStyleState normal = new GUIStyleState();
    }
}
