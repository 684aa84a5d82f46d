// Stand-in for UnityEngine's Renderer, MeshRenderer, MeshFilter, Camera, Light, ParticleSystem,
// Collider and BoxCollider (the engine is not rebuilt here): they hold their settings; nothing is
// drawn. Camera projects points as Unity does (Screen.width x Screen.height pixels, z the distance
// ahead).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;

        // A renderer always has a material: where the scene set none, a blank placeholder. The
        // material is shared (no per-renderer copy is made).
        public Material sharedMaterial
        {
            get { if ((object)shared == null) shared = new Material((Shader)null); return shared; }
            set { shared = value; }
        }

        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // As in Unity, a filter with no mesh makes a new one when asked.
        public Mesh mesh
        {
            get { if ((object)sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;
        public bool orthographic;
        public int cullingMask = -1;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }   // Unity 3's name

        float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z; }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(v.z);
            return new Vector3((v.x / (h * aspect) + 1) * 0.5f * Screen.width, (v.y / h + 1) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = HalfHeight(s.z);
            Vector3 v = new Vector3((s.x / Screen.width * 2 - 1) * h * aspect, (s.y / Screen.height * 2 - 1) * h, s.z);
            return transform.position + transform.rotation * v;
        }
    }

    public sealed class Light : Behaviour { }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider : Component { }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }
}
