// Stand-in for the Unity engine's built-in components (UnityEngine): the orthographic camera, box
// colliders with Physics.Raycast, and plain renderers, materials, sprites and sounds. Nothing is
// drawn or heard; a played sound is logged.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic: the screen centre is the camera's x, y; PixelsPerUnit pixels a unit;
    /// rays run along +z.</summary>
    public class Camera : Behaviour
    {
        public const float PixelsPerUnit = 100f;

        public static Camera main
        {
            // Unlike Unity, which returns the first enabled camera tagged MainCamera, this stub
            // takes the first camera on any active object and ignores tags.
            get { return Engine.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + (pos.x - Screen.width / 2f) / PixelsPerUnit, p.y + (pos.y - Screen.height / 2f) / PixelsPerUnit, p.z), new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (world.x - p.x) * PixelsPerUnit, Screen.height / 2f + (world.y - p.y) * PixelsPerUnit, world.z - p.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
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

    public static class Physics
    {
        /// <summary>The nearest active box collider in front of the ray's origin along +z.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (var g in Engine.SceneObjects().Where(o => o.activeInHierarchy).ToList())
                foreach (var box in g.components.OfType<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 c = g.transform.position + box.center, s = g.transform.localScale;
                    float hx = Math.Abs(box.size.x * s.x) / 2, hy = Math.Abs(box.size.y * s.y) / 2, hz = Math.Abs(box.size.z * s.z) / 2;
                    if (Math.Abs(ray.origin.x - c.x) > hx || Math.Abs(ray.origin.y - c.y) > hy || c.z + hz < ray.origin.z) continue;
                    float d = Math.Max(0, c.z - hz - ray.origin.z);
                    if (d < best) { best = d; hit.collider = box; hit.distance = d; }
                }
            return hit.collider != null;
        }
    }

    public class Shader
    {
        public string name;
        /// <summary>
        /// This stub never returns null, even for an unknown name, whereas Unity's Shader.Find
        /// returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 textureOffset;
        public Material(Shader shader) { name = shader.name; }
        /// <summary>
        /// The property name is ignored; Unity sets the offset of that named texture only.
        /// </summary>
        public void SetTextureOffset(string property, Vector2 offset) { textureOffset = offset; }
        public void CopyPropertiesFromMaterial(Material m) { color = m.color; textureOffset = m.textureOffset; }
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class Sprite : Object
    {
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name) { return new AudioClip { name = name }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() { Debug.Log("[sound] " + name + " plays " + clip?.name); }
        /// <summary>
        /// This has an empty body, whereas Unity stops the playing clip.
        /// </summary>
        public void Stop() { }
        public void PlayOneShot(AudioClip sound) { Debug.Log("[sound] " + name + " plays " + sound?.name); }
    }

    public class Animator : Behaviour
    {
        public bool stopped { get; private set; }
        public void Stop() { stopped = true; }
    }
}
