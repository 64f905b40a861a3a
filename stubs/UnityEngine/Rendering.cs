// Stand-in for the Unity engine: renderers, materials, cameras, canvas, text meshes, sprites and audio as plain data.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m;
        bool own;
        public Material sharedMaterial { get => m; set { m = value; own = false; } }
        // The first read clones the shared material into the renderer's own copy.
        public Material material
        {
            get { if (!own) { m = m ? new Material(m) { name = m.name + " (Instance)" } : new Material(); own = true; } return m; }
            set { m = value; own = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => EngineHost.comps.OfType<Camera>().FirstOrDefault(c => c.en && !c.dead && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float k = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = Screen.width, h = Screen.height;
            return new Ray(transform.position, transform.rotation * new Vector3((pos.x / w * 2 - 1) * k * w / h, (pos.y / h * 2 - 1) * k, 1));
        }
    }

    public class Canvas : Behaviour { public Camera worldCamera; }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag, which stays true until Stop, even with no clip or past the end of a
        /// non-looping clip, where Unity reports false.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
