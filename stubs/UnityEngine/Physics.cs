// Stand-in for the Unity engine: physics queries, bodies, layers, the camera, renderers, particle
// systems and audio, written from src/'s calls. Not Unity's code. Nothing is drawn or heard: a
// renderer gives bounds, a particle system keeps its settings, an audio source its state.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    /// <summary>
    /// Host side: an axis-aligned box, scaled with its transform.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.localScale));
    }

    /// <summary>
    /// Each frame a body that isn't kinematic moves by its velocity and falls under gravity.
    /// No collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public Vector3 velocity;
        public float mass = 1f;

        /// <summary>
        /// Pushes away from the position, weaker with distance, nothing beyond the radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            if (!isKinematic && away.magnitude <= explosionRadius)
                velocity += away.normalized * (explosionForce * (1f - away.magnitude / explosionRadius) * Time.fixedDeltaTime / mass);
        }

        internal void Step()
        {
            if (isKinematic)
                return;
            if (useGravity)
                velocity += new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }
    }

    /// <summary>
    /// Queries on the active colliders whose object's layer is in the mask.
    /// </summary>
    public static class Physics
    {
        static Collider[] Colliders(int layerMask, Func<Bounds, bool> touches) => Object.FindObjectsByType<Collider>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
            .Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && touches(c.bounds)).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask, b => Vector3.Distance(b.ClosestPoint(position), position) <= radius);

        /// <summary>
        /// The box is taken along the world axes.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Colliders(layerMask, b => b.Intersects(new Bounds(center, halfExtents * 2f)));

        /// <summary>
        /// The nearest hit within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var c in Colliders(layerMask, b => true))
                if (c.bounds.IntersectRay(ray, out float distance) && distance <= hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) };
            return hitInfo.collider != null;
        }
    }

    /// <summary>
    /// Unity's built-in layers, and the user layers (8 to 31) of ProjectSettings/TagManager.asset
    /// beside the build output.
    /// </summary>
    public struct LayerMask
    {
        static string[] layers;
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers ??= Load(), layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);

        static string[] Load()
        {
            var names = new string[32];
            new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.CopyTo(names, 0);
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-")).ToArray();
            for (int i = 8; i < Math.Min(lines.Length, 32); i++)
                names[i] = lines[i].Trim().TrimStart('-').Trim();
            return names;
        }
    }

    public abstract class Renderer : Component
    {
        public abstract Bounds bounds { get; }
    }

    /// <summary>
    /// Host side: a unit cube under its transform's position and scale.
    /// </summary>
    public class MeshRenderer : Renderer
    {
        public override Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 view = new Vector3((2f * pos.x / Screen.width - 1f) * tan * Screen.width / Screen.height, (2f * pos.y / Screen.height - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * view);
        }
    }

    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    /// <summary>
    /// Keeps its settings; the modules write through to their system. Particles are not simulated.
    /// </summary>
    public class ParticleSystem : Component
    {
        MinMaxGradient startColor = Color.white;
        MinMaxCurve startSize = 1f, rateOverTime = 10f;
        bool lightsEnabled;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public LightsModule lights => new LightsModule { system = this };

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }

            public MinMaxCurve startSize
            {
                get => system.startSize;
                set => system.startSize = value;
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public MinMaxCurve rateOverTime
            {
                get => system.rateOverTime;
                set => system.rateOverTime = value;
            }
        }

        public struct LightsModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get => system.lightsEnabled;
                set => system.lightsEnabled = value;
            }
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float spatialBlend, volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;

        /// <summary>
        /// Plays from a temporary object at the position, removed when the clip's length is over.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Host side.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }
}
