// Stand-in for the Unity engine's built-in components (Renderer, Material, TextMesh, AudioSource,
// Camera, Collider) and Physics: plain state, no drawing and no sound. Orthographic cameras only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Engine components reduced to plain fields and a little arithmetic: nothing is drawn or
    /// played, textures report 1 by 1 pixels, and bounds, raycasts and camera conversions are all
    /// computed from transforms alone.
    /// </summary>
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        /// <summary>
        /// Both setters ignore the property name and always change the main texture's offset or
        /// scale, while Unity sets whichever texture property is named.
        /// </summary>
        public void SetTextureOffset(string property, Vector2 offset) { mainTextureOffset = offset; }
        public void SetTextureScale(string property, Vector2 scale) { mainTextureScale = scale; }
        internal Material Copy() { return (Material)MemberwiseClone(); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        /// <summary>A unit quad scaled by the transform; a TextMesh is as wide as its text.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = transform.lossyScale;
                TextMesh text = GetComponent<TextMesh>();
                if (text) size.x *= (text.text ?? string.Empty).Length * text.characterSize * text.fontSize * 0.5f;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public float characterSize = 1;
        public int fontSize = 24;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        bool playing;
        int playedFrame;
        /// <summary>There is no clip to play: a sound that does not loop is over after its frame.</summary>
        public bool isPlaying { get { return playing && (loop || Host.frameCount <= playedFrame + 1); } }
        public void Play() { playing = true; playedFrame = Host.frameCount; }
        public void Stop() { playing = false; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>A box of `size` around `center`, scaled and placed by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                b.extents = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
                return b;
            }
        }
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collider collider { get; private set; }
        public Collision(Collider other) { collider = other; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

        /// <summary>The nearest enabled collider of an active object that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit();
            float best = distance;
            foreach (GameObject go in Host.SceneObjects)
            {
                Collider c = go.active ? go.collider : null;
                if (!c || !c.enabled) continue;
                float t;
                // A ray whose origin is already inside a box hits it at distance 0 here, while
                // Unity does not detect colliders that contain the ray's origin.
                if (Enter(ray, c.bounds, out t) && t <= best) { best = t; hit.collider = c; hit.distance = t; hit.point = ray.origin + ray.direction * t; }
            }
            return hit.collider;
        }

        static bool Enter(Ray ray, Bounds b, out float t)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            t = near;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public float depth;
        /// <summary>
        /// The default of 384 is fixed here, while a new Unity camera starts with an orthographic
        /// size of 5.
        /// </summary>
        public float orthographicSize = 384;

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in Host.SceneObjects) { Camera c = go.active ? go.camera : null; if (c && c.enabled) list.Add(c); }
                return list.ToArray();
            }
        }

        public static Camera main
        {
            get { foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c; return null; }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
    }
}
