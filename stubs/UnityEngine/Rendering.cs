/*
 * Stand-in for the engine's rendering and picking parts. Nothing is drawn: meshes, materials,
 * textures and text keep their state so the player can describe the screen. The camera is
 * orthographic and looks down +z; Physics.Raycast picks the nearest active BoxCollider under a
 * point.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 640;
        public static int height = 960;
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector2[] m_uv = new Vector2[0];
        Vector3[] m_normals = new Vector3[0];
        int[] m_triangles = new int[0];

        // Arrays are copied in and out, as the engine does.
        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }

        public void Clear() { m_vertices = new Vector3[0]; m_uv = new Vector2[0]; m_normals = new Vector3[0]; m_triangles = new int[0]; }
        /// <summary>
        /// Empty in this stub, so no bounds are kept, while Unity recomputes a mesh's bounds from
        /// its vertices.
        /// </summary>
        public void RecalculateBounds() { }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, never null, unlike Unity, which returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; color = Color.white; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            m_colors = new Dictionary<string, Color>(source.m_colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;

        /// <summary>The renderer's own copy: setting it copies the material given.</summary>
        public Material material { get { return m_material; } set { m_material = value == null ? null : new Material(value); } }
        /// <summary>
        /// Reading material returns the stored object itself, unlike Unity, whose material getter
        /// first gives the renderer its own copy; so a material set through sharedMaterial and then
        /// changed through material is changed for every holder.
        /// </summary>
        public Material sharedMaterial { get { return m_material; } set { m_material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8, ARGB4444, RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        Color[] Pixels { get { return m_pixels ?? (m_pixels = new Color[width * height]); } }

        /// <summary>Row 0 is the bottom row; coordinates are clamped at the edges.</summary>
        public Color GetPixel(int x, int y)
        {
            x = Math.Min(Math.Max(x, 0), width - 1);
            y = Math.Min(Math.Max(y, 0), height - 1);
            return Pixels[y * width + x];
        }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }

        /// <summary>
        /// Copies the screen's pixels in the source rect (origin bottom left) to destX, destY. Nothing
        /// is drawn, so each screen pixel holds the camera's clear colour.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color clear = new Color(0.19f, 0.3f, 0.47f);
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, clear);
        }
        public void Apply() { }
    }

    public class Font : Object { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public float characterSize = 1;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public Color color = Color.white;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = Color.gray;
    }

    /// <summary>Keeps its settings; no particle is simulated.</summary>
    public class ParticleSystem : Component
    {
        public float startSize = 1;
        public float startLifetime = 5;
        public float startSpeed = 5;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>Screen pixels (origin bottom left) to a ray along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            p.x += (position.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect;
            p.y += (position.y / Screen.height - 0.5f) * 2 * orthographicSize;
            return new Ray(p, Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3((d.x / (2 * orthographicSize * Aspect) + 0.5f) * Screen.width,
                               (d.y / (2 * orthographicSize) + 0.5f) * Screen.height, d.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        /// <summary>The nearest enabled BoxCollider of an active object whose face the ray (along z) meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (GameObject go in PlayerLoop.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    BoxCollider box = c as BoxCollider;
                    if (box == null || !box.enabled) continue;
                    Vector3 scale = go.transform.localScale;
                    Vector3 centre = go.transform.position + Vector3.Scale(box.center, scale);
                    Vector3 half = Vector3.Scale(box.size, scale) / 2;
                    half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
                    // Only the origin's x and y are tested and the ray's direction is ignored, so
                    // every ray acts as one along +z and the box's rotation is not applied, unlike
                    // Unity, which follows the ray's direction.
                    if (Math.Abs(ray.origin.x - centre.x) > half.x || Math.Abs(ray.origin.y - centre.y) > half.y) continue;
                    float d = centre.z - half.z - ray.origin.z;
                    if (d < 0 || d > distance || (hit && d >= hitInfo.distance)) continue;
                    hit = true;
                    hitInfo.collider = box;
                    hitInfo.distance = d;
                    hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, centre.z - half.z);
                }
            }
            return hit;
        }
    }
}
