/*
 * Each frame, Update settles whether the extinguisher is active, and the isExtinguishing flag
 * carries that state. The flag comes from the legacy Input key (hold or toggle) or from the
 * InputAction callbacks. While active, Update keeps the looping 3D sound and spray effect running
 * and calls TryExtinguish. TryExtinguish casts a ray from the centre of the main camera's view
 * against fireLayerMask. On a hit, it weakens every active particle system on the "Fire" layer
 * near the hit point, attaches an AutoFadeParticles component to each, and asks a burning
 * FireEntity on the hit object or its parents to fade out.
 */
using UnityEngine;
using LanroBex.EditorTools;
using UnityEngine.InputSystem;

namespace LanroBex.SettingFire
{
    [RequireComponent(typeof(AudioSource))]
    public class FireExtinguisherFPS : MonoBehaviour
    {
        [StyledBox("🔥 Fire Extinguisher FPS Behaviour 🧯", "logo", "#008B8B", false, false, "#FFFFFF", TextAnchor.MiddleCenter, 36, 32, size: 16)]
        public string header = "";

        [Separator("Input System Settings🛠️", "#000000", padding: 12), Tooltip("Use the new Input System (requires InputAction)")]
        public bool useNewInputSystem = false;

        [Separator("New Input System Action🆕", "#000000", padding: 12), Tooltip("Input Action for the extinguisher")]
        public InputAction extinguishAction;

        [Separator("Old Input System Settings🎮", "#000000", padding: 12), Tooltip("Key to activate the extinguisher")]
        public KeyCode key = KeyCode.Mouse0;

        [Tooltip("Toggle mode for old input")]
        public bool useToggle = false;

        [Separator("Extinguisher Settings🧯", "#000000", padding: 12), Tooltip("Max distance to detect a fire")]
        public float extinguishDistance = 5f;

        [Tooltip("Radius around hit to extinguish particles")]
        public float extinguishRadius = 2f;

        [Tooltip("Strength of the extinguish effect")]
        public float extinguishStrength = 1f;

        [Tooltip("LayerMask to detect fire objects")]
        public LayerMask fireLayerMask;

        [Tooltip("Particles to play while extinguishing")]
        public ParticleSystem sprayEffect;

        [Tooltip("Sound to play while extinguishing")]
        public AudioClip extinguisherSound;

        [Space(10), Separator("🧪 Debug Options", "#000000", padding: 12)]
        public bool enableDebugVisuals = false;

        [Separator("TEAM ALPHA & OMEGA", "#000000", padding: 12)]
        [StyledBox("(c) LanroBex", color: "#CCCCCC", backgroundColor: "#000000", logoHeight: 36, size: 10), HideInInspector]
        public string teamDummy1;

        /// <summary>
        /// The AudioSource that RequireComponent guarantees, set up in Start.
        /// </summary>
        private AudioSource source;
        /// <summary>
        /// Cached from Camera.main in Start and used for every ray in TryExtinguish.
        /// </summary>
        private Camera mainCam;
        /// <summary>
        /// The flag that Update (legacy input) or the InputAction callbacks (new input) write, and
        /// that Update then reads.
        /// </summary>
        private bool isExtinguishing = false;

        void Start()
        {
            mainCam = Camera.main;
            source = GetComponent<AudioSource>();
            // The sound loops while spraying and is fully 3D, so it is heard from the
            // extinguisher's position.
            source.playOnAwake = false;
            source.loop = true;
            source.spatialBlend = 1f;

            // The callbacks are subscribed only if the new system is chosen by Start; switching the
            // flag later does not subscribe them. OnEnable enables the action again after OnDisable.
            if (useNewInputSystem && extinguishAction != null)
            {
                extinguishAction.Enable();
                // The handlers are anonymous lambdas, so they cannot be removed with -= later.
                extinguishAction.performed += ctx => OnExtinguishPerformed();
                extinguishAction.canceled += ctx => OnExtinguishCanceled();
            }
        }

        /// <summary>
        /// On the first activation this runs before Start, so Start does the first Enable; later
        /// re-activations enable the action here.
        /// </summary>
        void OnEnable()
        {
            if (useNewInputSystem && extinguishAction != null)
                extinguishAction.Enable();
        }

        void OnDisable()
        {
            if (useNewInputSystem && extinguishAction != null)
                extinguishAction.Disable();
        }

        void Update()
        {
            // In new-input mode this block is skipped and only the action callbacks change the
            // flag.
            if (!useNewInputSystem)
            {
                if (useToggle)
                {
                    // GetKeyDown is true for just the frame of the press, so holding the key flips
                    // the state once.
                    if (Input.GetKeyDown(key))
                        isExtinguishing = !isExtinguishing;
                }
                else
                {
                    isExtinguishing = Input.GetKey(key);
                }
            }

            if (isExtinguishing)
            {
                // This is called every frame while active, but PlaySound and the spray check only
                // restart playback when it has stopped.
                PlaySound();
                if (sprayEffect != null && !sprayEffect.isPlaying)
                    sprayEffect.Play();
                TryExtinguish();
            }
            else
            {
                StopSound();
                if (sprayEffect != null && sprayEffect.isPlaying)
                    sprayEffect.Stop();
            }
        }

        void OnExtinguishPerformed()
        {
            // In toggle mode each press flips the state; otherwise a press always turns spraying
            // on.
            isExtinguishing = useToggle ? !isExtinguishing : true;
        }

        void OnExtinguishCanceled()
        {
            // In toggle mode a release is ignored, so releasing the key does not undo a toggle-on.
            if (!useToggle)
                isExtinguishing = false;
        }

        void TryExtinguish()
        {
            // The ray goes through the screen centre, the crosshair point of a first-person view.
            Ray ray = mainCam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f));

            if (enableDebugVisuals)
                Debug.DrawRay(ray.origin, ray.direction * extinguishDistance, Color.red, 0.2f);

            if (Physics.Raycast(ray, out RaycastHit hit, extinguishDistance, fireLayerMask))
            {
                if (enableDebugVisuals)
                    DrawDebugSphere(hit.point, extinguishRadius, Color.cyan);

                // This searches the whole scene, skipping inactive objects and leaving the results
                // unsorted, on every frame the ray hits.
                ParticleSystem[] allParticles = FindObjectsByType<ParticleSystem>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

                foreach (var ps in allParticles)
                {
                    // Particle systems are picked by the layer named "Fire", separately from
                    // fireLayerMask, which only filters the raycast.
                    if (ps == null || ps.gameObject.layer != LayerMask.NameToLayer("Fire"))
                        continue;

                    // Distance is measured to the particle system's transform, not to its
                    // individual particles.
                    float dist = Vector3.Distance(hit.point, ps.transform.position);
                    if (dist > extinguishRadius)
                        continue;

                    var main = ps.main;
                    var emission = ps.emission;

                    if (main.startColor.color.a > 0f)
                    {
                        Color fadedColor = main.startColor.color;
                        // The alpha drops by extinguishStrength per second whatever the frame
                        // rate: with strength 1 and deltaTime 0.02 it falls 0.02 per frame, from 1
                        // to 0 in one second.
                        fadedColor.a = Mathf.Max(0f, fadedColor.a - extinguishStrength * Time.deltaTime);
                        main.startColor = fadedColor;
                    }

                    if (main.startSize.constant > 0f)
                        main.startSize = Mathf.Max(0f, main.startSize.constant - extinguishStrength * Time.deltaTime);

                    if (emission.rateOverTime.constant > 0f)
                        emission.rateOverTime = Mathf.Max(0f, emission.rateOverTime.constant - extinguishStrength * 10f * Time.deltaTime);

                    // The component is added only once per particle system, with no delay and a
                    // 2-second fade.
                    if (!ps.GetComponent<AutoFadeParticles>())
                    {
                        var fade = ps.gameObject.AddComponent<AutoFadeParticles>();
                        fade.delayBeforeFade = 0f;
                        fade.fadeDuration = 2f;
                    }

                    if (enableDebugVisuals)
                        Debug.Log("🧯 Extinguishing particle: " + ps.name);
                }

                // This uses the collider the ray hit, looking at it and its parents.
                FireEntity fireEntity = hit.collider.GetComponentInParent<FireEntity>();

                // The IsBurning check means StartFadeOut is called only while the entity is still
                // burning.
                if (fireEntity != null && fireEntity.IsBurning())
                    fireEntity.StartFadeOut();
            }
        }

        void PlaySound()
        {
            // The clip is assigned only when playback starts; with no clip set, spraying stays
            // silent.
            if (!source.isPlaying && extinguisherSound != null)
            {
                source.clip = extinguisherSound;
                source.Play();
            }
        }

        void StopSound()
        {
            if (source.isPlaying)
                source.Stop();
        }

        /// <summary>
        /// Draws three circles in the XY, XZ and YZ planes through center, each with 16 segments of
        /// 22.5 degrees, and each line lasts 0.2 seconds.
        /// </summary>
        void DrawDebugSphere(Vector3 center, float radius, Color color)
        {
            int segments = 16;
            float angleStep = 360f / segments;
            for (int i = 0; i < segments; i++)
            {
                // For example, i = 4 gives 4 × 22.5 = 90 degrees, so cos is 0 and sin is 1.
                float angle = Mathf.Deg2Rad * (i * angleStep);
                float nextAngle = Mathf.Deg2Rad * ((i + 1) * angleStep);

                Debug.DrawLine(center + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius,
                               center + new Vector3(Mathf.Cos(nextAngle), Mathf.Sin(nextAngle), 0) * radius,
                               color, 0.2f);

                Debug.DrawLine(center + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius,
                               center + new Vector3(Mathf.Cos(nextAngle), 0, Mathf.Sin(nextAngle)) * radius,
                               color, 0.2f);

                Debug.DrawLine(center + new Vector3(0, Mathf.Cos(angle), Mathf.Sin(angle)) * radius,
                               center + new Vector3(0, Mathf.Cos(nextAngle), Mathf.Sin(nextAngle)) * radius,
                               color, 0.2f);
            }
        }
    }
}
