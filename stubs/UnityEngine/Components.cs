// Stand-in for the engine's built-in components and assets (UnityEngine): Camera, Canvas,
// CanvasGroup, renderers, particles, animator, audio, physics bodies, materials and
// ScriptableObject. Plain: they hold their values; nothing is drawn, played or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                return Engine.AllObjects()
                    .Where(o => o.activeInHierarchy && o.tag == "MainCamera")
                    .Select(o => o.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>For an orthographic camera: the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Only an orthographic, unrotated camera is modelled here, whereas Unity also applies
            // the camera's rotation and handles perspective projection.
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 camera = transform.position;
            return new Vector3(
                camera.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                camera.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                camera.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>A blank placeholder with a size in world units.</summary>
    public class Sprite : Object
    {
        public Vector2 size;

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size times the local scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = sprite == null ? Vector2.zero : sprite.size;
                // The bounds' centre stays at the origin and only the local scale counts in this
                // stub, while Unity gives world-space bounds centred on the renderer, with parent
                // scale and rotation included.
                return new Bounds { size = new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0f) };
            }
        }
    }

    public class TrailRenderer : Component
    {
        public float time = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip audioClip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying;

        /// <summary>Setting another clip stops the source, as the engine does.</summary>
        public AudioClip clip
        {
            get { return audioClip; }
            set
            {
                if (value != audioClip)
                {
                    isPlaying = false;
                }
                audioClip = value;
            }
        }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetInt(string propertyName, int value)
        {
            ints[propertyName] = value;
        }

        public int GetInt(string propertyName)
        {
            return ints.TryGetValue(propertyName, out int value) ? value : 0;
        }

        public override string ToString()
        {
            return name + " " + string.Join(", ", ints.Select(i => i.Key + "=" + i.Value));
        }
    }

    public enum RigidbodyConstraints2D
    {
        None,
        FreezeAll
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public bool simulated = true;
    }

    public class PolygonCollider2D : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}
