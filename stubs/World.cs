// Stand-in for the Unity engine: camera, screen, 2D physics over circle colliders, renderers, materials,
// sprites and audio. Nothing is drawn or heard; the state that the game reads is kept.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1600 by 900 here, while Unity reports the actual screen or window
        /// size, so the Camera conversions always use this 16:9 shape.
        /// </summary>
        public static int width => 1600;
        public static int height => 900;
    }

    /// <summary>
    /// Orthographic, looking along +z.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Unity's Camera.main is the first enabled camera tagged MainCamera; this stub takes the
        /// first camera on any active object, with no tag check and ignoring enabled.
        /// </summary>
        public static Camera main => Host.Scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        private Vector3 HalfSize => new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * HalfSize.x,
                c.y + (position.y / Screen.height * 2 - 1) * HalfSize.y, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(((position.x - c.x) / HalfSize.x + 1) / 2 * Screen.width,
                ((position.y - c.y) / HalfSize.y + 1) / 2 * Screen.height, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), transform.forward);
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => MovePosition(value);
        }

        /// <summary>
        /// The move takes effect at once here; Unity's MovePosition moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        private static IEnumerable<CircleCollider2D> Colliders(int layerMask) =>
            Host.Scene.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<CircleCollider2D>()).Where(c => c.enabled);

        /// <summary>
        /// The nearest collider along the ray; one that holds the origin is hit there. A zero
        /// direction finds a collider that holds the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            var dir = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                Vector2 toCenter = (Vector2)c.transform.position - origin;
                float r = c.WorldRadius, along = Vector2.Dot(toCenter, dir);
                float miss = toCenter.sqrMagnitude - along * along, t;
                if (toCenter.sqrMagnitude <= r * r) t = 0;
                else if (dir == Vector2.zero || along < 0 || miss > r * r) continue;
                else t = along - (float)System.Math.Sqrt(r * r - miss);
                if (t <= distance && t < hit.distance)
                    hit = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
            }
            return hit;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector2.Distance(c.transform.position, point) <= radius + c.WorldRadius).ToArray<Collider2D>();
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name) => this.name = name;

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// This field holds one shared Material; Unity's material getter gives each renderer its
        /// own copy on first access.
        /// </summary>
        public Material material = new Material("Default");
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] _positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class TrailRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public float time = 5f, startWidth = 1f, endWidth = 1f, minVertexDistance = 0.1f;

        public int positionCount => _positions.Count;
        public Vector3 GetPosition(int index) => _positions[index];
        public void Clear() => _positions.Clear();
        public void AddPosition(Vector3 position) => _positions.Add(position);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    /// <summary>
    /// Plays for the clip's length divided by the pitch.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float _end = -1f;

        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo;
        public bool loop, playOnAwake = true;

        public bool isPlaying => clip != null && Time.time < _end;

        public void Play() => _end = clip == null ? -1f : Time.time + clip.length / Mathf.Abs(pitch);
    }
}
