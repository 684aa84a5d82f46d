// Stand-in for UnityEngine's Mesh, Material, Shader, Texture, Texture2D, RenderTexture and Graphics
// (the engine is not rebuilt here): assets hold what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];
        int[] tris = new int[0];

        // As in Unity, the getters hand out copies.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])tans.Clone(); } set { tans = (Vector4[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds;

        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
            uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
        }

        // Each vertex gets the normalised sum of its triangles' area-weighted face normals
        // (clockwise front faces, as Unity winds them).
        public void RecalculateNormals()
        {
            norms = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 n = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                for (int k = 0; k < 3; k++) norms[tris[i + k]] += n;
            }
            for (int i = 0; i < norms.Length; i++) norms[i] = norms[i].normalized;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always true here, whereas Unity reports whether the graphics hardware can run the
        /// shader.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int maximumLOD;
        /// <summary>
        /// Any name gives a new shader here; Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Engine.Textures.Add(this); }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Always empty here; Unity returns the texture encoded as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class RenderTexture : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string key) { object v; return values.TryGetValue(key, out v) ? (T)v : default(T); }
        public void SetFloat(string key, float v) { values[key] = v; }
        public float GetFloat(string key) { return Get<float>(key); }
        public void SetColor(string key, Color v) { values[key] = v; }
        public void SetVector(string key, Vector4 v) { values[key] = v; }
        public void SetTexture(string key, Texture v) { values[key] = v; }
        public Texture GetTexture(string key) { return Get<Texture>(key); }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here; Unity draws the source into dest, through the material when one is
        /// given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
