// Stand-in for the Unity engine's built-in components and assets: 2D physics bodies, colliders
// and contacts, the camera, renderers, materials, textures, lights, the animator, audio and
// particles. Only the members the game's scripts call; nothing is drawn or heard, but each keeps
// what is set on it and computes what is read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>One fixed step: pending moves land, free bodies fall and move.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                Rigidbody2D body = go.activeInHierarchy ? go.GetComponent<Rigidbody2D>() : null;
                if (body != null)
                {
                    body.Step(dt);
                }
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public float gravityScale = 1f;
        public Vector2 velocity;
        private Vector2 force;
        private bool moving;
        private Vector2 moveTarget;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 f)
        {
            AddForce(f, ForceMode2D.Force);
        }

        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += f / mass;
            }
            else
            {
                force += f;
            }
        }

        /// <summary>Takes effect at the next physics step.</summary>
        public void MovePosition(Vector2 target)
        {
            moving = true;
            moveTarget = target;
        }

        internal void Step(float dt)
        {
            if (moving)
            {
                moving = false;
                position = moveTarget;
            }
            else if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                position += velocity * dt;
            }
            force = Vector2.zero;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }

        internal Collision2D(Collider2D other, Vector2 normal)
        {
            collider = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    /// <summary>An orthographic camera looking down +z, without rotation.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                {
                    if (!go.destroyed && go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() != null)
                    {
                        return go.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        private float HalfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            return new Vector3((point.x - c.x) / (2f * HalfWidth) * Screen.width + Screen.width / 2f,
                               (point.y - c.y) / (2f * orthographicSize) * Screen.height + Screen.height / 2f,
                               point.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (point.x - Screen.width / 2f) / Screen.width * 2f * HalfWidth,
                               c.y + (point.y - Screen.height / 2f) / Screen.height * 2f * orthographicSize,
                               c.z + point.z);
        }
    }

    public class Renderer : Component
    {
        public Material material;

        /// <summary>True while the object is active and its position is inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                Camera camera = Camera.main;
                if (camera == null || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Vector3 p = camera.WorldToScreenPoint(transform.position);
                return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        private Color tint = Color.white;

        /// <summary>As in the engine, a destroyed renderer's colour can be neither read nor set.</summary>
        public Color color
        {
            get { Live(); return tint; }
            set { Live(); tint = value; }
        }
    }

    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24
    }

    /// <summary>A blank image of its size; nothing is rendered, so read pixels stay blank.</summary>
    public class Texture2D : Texture
    {
        private readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                int start = ((destY + y) * width + destX) * 3;
                System.Array.Clear(pixels, start, System.Math.Min((int)source.width, width - destX) * 3);
            }
        }

        public void Apply()
        {
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public struct AnimatorStateInfo
    {
        public int tagHash;
    }

    /// <summary>
    /// Keeps its parameters; with no clips, layer 0's current state is the last trigger set.
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private int currentState;

        /// <summary>Host API: triggers that play on a layer of their own and leave layer 0's state.</summary>
        public HashSet<int> ownLayerTriggers = new HashSet<int>();

        /// <summary>FNV-1a of the name: the same in every run.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetTrigger(int id)
        {
            if (!ownLayerTriggers.Contains(id))
            {
                currentState = id;
            }
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public bool GetBool(int id)
        {
            return bools.TryGetValue(id, out bool value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { tagHash = currentState };
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>No particles are simulated, so there are none to clear.</summary>
        public void Clear()
        {
        }
    }
}
