/*
 * Lets a scene object catch fire, cover its renderer bounds with fire prefab instances, pass fire
 * to nearby FireEntity objects, and end either by fading out into debris and smoke or by
 * exploding. Ignite is the entry point: it sets isBurning, fills activeFires, may start the
 * explosion coroutine, and schedules the one-shot SpreadFire and the StartFadeOut timer through
 * Invoke. While burning, Update counts down spreadCooldown and calls TrySpreadToNeighbors for
 * wind-weighted random spread. The fade and explosion paths share activeFires, and each ends by
 * destroying this game object, which also stops the other path's pending coroutine and Invoke
 * calls. Rain comes from the Enviro manager's wetness, while FireManager can block propagation and
 * supplies wind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanroBex.EditorTools;
using UnityEngine.Events;

namespace LanroBex.SettingFire
{

    public class FireEntity : MonoBehaviour
    {
        [StyledBox("🔥 Fire Entity Behaviour 💥", "logo", backgroundColor: "#008B8B", boldText: false, italicText: false, textColor: "#FFFFFF", textAlign: TextAnchor.MiddleCenter, verticalPadding: 36, horizontalPadding: 32, fontSize: 16)]
        public string header = "";
        [TabGroup("Réglages", "🔥 Fire"), Separator("🔥 Fire Settings"), Tooltip("Prefab of the fire effect.")]
        public GameObject firePrefab;

        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Can this object be ignited?")]
        public bool canBeIgnited = true;
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Automatically ignite on start.")]
        public bool autoIgnite = false;
        /// <summary>
        /// CheckForIgniters compares this tag only against colliders on the "Fire" layer that
        /// overlap the renderer bounds.
        /// </summary>
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Tag of the object that can ignite this."), TagSelector]
        public string igniterTag = "Torch";
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Radius for ignition detection.")]
        public float igniteDetectionRadius = 1.5f;

        [TabGroup("Réglages", "🔥 Fire"), Separator("✨ Fade-In Settings"), Tooltip("Duration of the fade-in effect when fire appears.")]
        public float fireFadeInDuration = 1f;


        /// <summary>
        /// Fires per world unit along each bounds axis, rounded, with at least one per axis. For
        /// example, size (4, 2, 1) at 0.4 gives 1.6→2, 0.8→1 and 0.4→0→1, so 2 grid fires.
        /// </summary>
        [TabGroup("Réglages", "🔥 Fire"), Separator("🔥🔥🔥 Fire Distribution"), Tooltip("Density of fire instances over object bounds.")]
        public float fireDensity = 0.4f;
        /// <summary>
        /// Caps grid fires counted across all renderers. Ground fires do not add to the count.
        /// </summary>
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Maximum number of fire instances.")]
        public int maxFireInstances = 5;
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Always spawn a ground fire under object.")]
        public bool alwaysPlaceGroundFire = true;
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Vertical offset for the smoke position.")]
        public float smokeYOffset = 0.1f;

        [TabGroup("Réglages", "🔥 Fire"), Separator("🌫️ Smoke Fade Settings"), Tooltip("Delay before smoke starts fading.")]
        public float smokeFadeDelay = 2f;
        [TabGroup("Réglages", "🔥 Fire"), Tooltip("Duration of smoke fade.")]
        public float smokeFadeDuration = 5f;

        [TabGroup("Réglages", "🔥 Fire"), Separator("🧱 Debris prefab after destruction Settings"), Tooltip("Prefab to instantiate after destruction.")]
        public GameObject debrisPrefab;

        [TabGroup("Réglages", "🔥 Fire"), Separator("💨 Final Smoke Settings"),Tooltip("Smoke prefab to play after destruction.")]
        public GameObject finalSmokeEffectPrefab;

        /// <summary>
        /// ForceFall is called on these only at the end of the fade-out path, not when this object
        /// explodes.
        /// </summary>
        [TabGroup("Réglages", "🔥 Fire"), Separator("🪂 Support System"), Tooltip("Other FireEntities supported by this one (for gravity).")]
        public List<FireEntity> supportedEntities = new List<FireEntity>();

        [TabGroup("Réglages", "🔥 Fire"), Separator("🔥 Fire Events"), Tooltip("Event invoked when the object catches fire (Ignite is called).")]
        public UnityEvent OnIgnited;



        // Weather
        [TabGroup("Réglages", "☔ Weather and propagation"), Separator("☔ Weather Settings"), Tooltip("Extinguish fire when raining.")]
        public bool extinguishInRain = true;

        // Fire Spread with Wind Influence
        [TabGroup("Réglages", "☔ Weather and propagation"), Separator("🌬️ Wind Influence"), Tooltip("Base chance to spread fire regardless of wind."), Range(0f, 1f)]
        public float baseSpreadChance = 0.3f;
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Multiplier applied to wind influence."), Range(0f, 1f)]
        public float windInfluenceMultiplier = 0.2f;

        /// <summary>
        /// Gates the repeated per-frame TrySpreadToNeighbors attempts. enablePropagation below
        /// gates the single delayed SpreadFire instead.
        /// </summary>
        [TabGroup("Réglages", "☔ Weather and propagation"), Separator("🔥🔥 Propagation Settings"), Tooltip("Enable fire propagation to nearby objects.")]
        public bool canSpread = true;
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Enable fire propagation to nearby objects.")]
        public bool enablePropagation = true;
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Radius in which the fire can spread.")]
        public float spreadRadius = 3f;
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Layer mask for objects that can catch fire.")]
        public LayerMask spreadLayerMask;
        /// <summary>
        /// Used once, after Ignite, to schedule SpreadFire.
        /// </summary>
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Delay before fire spreads.")]
        public float delayBeforeSpread = 3f;
        /// <summary>
        /// spreadCooldown is drawn between this and maxSpreadInterval after each
        /// TrySpreadToNeighbors attempt.
        /// </summary>
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Minimum interval before spreading.")]
        public float minSpreadInterval = 2f;
        [TabGroup("Réglages", "☔ Weather and propagation"), Tooltip("Maximum interval before spreading.")]
        public float maxSpreadInterval = 5f;

        [TabGroup("Réglages", "🛠️ Optimization"), Separator("💡 Light Optimization"), Tooltip("Alternate light emission randomly for performance.")]
        public bool alternateLights = true;

        [TabGroup("Réglages", "🛠️ Optimization"), Separator("🛠️ Fade Settings"), Tooltip("Enable fire auto fade after time.")]

        public bool autoFade = true;
        [TabGroup("Réglages", "🛠️ Optimization"), Tooltip("Duration before fire fades.")]
        public float fireLifetime = 10f;
        [TabGroup("Réglages", "🛠️ Optimization"), Tooltip("Duration of the fade out effect.")]
        public float fadeDuration = 3f;
        [TabGroup("Réglages", "💥 Explosion"), Separator("💥 Explosion Settings"), Tooltip("Can this object explode?")]
        public bool canExplode = false;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Delay before explosion triggers.")]
        public float explosionDelay = 0.5f;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("VFX prefab for explosion.")]
        public GameObject explosionEffectPrefab;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Fire prefab for explosion aftermath.")]
        public GameObject explosionFirePrefab;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Destroyed version of the object.")]
        public GameObject destroyedVersionPrefab;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Pre-explosion effect to instantiate.")]
        public GameObject preExplosionEffectPrefab;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Fade fires when exploding.")]
        public bool fadeFireOnExplosion = false;

        [TabGroup("Réglages", "💥 Explosion"), Separator("💥 Explosion Events"), Tooltip("Event invoked when the object explodes.")]
        public UnityEvent OnExploded;

        [TabGroup("Réglages", "💥 Explosion"), Separator("🔊 Explosion Sound"), Tooltip("Audio clip to play when this object explodes.")]
        public AudioClip explosionSound;

        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Force of the explosion.")]
        public float explosionForce = 500f;
        [TabGroup("Réglages", "💥 Explosion"), Tooltip("Radius of the explosion.")]
        public float explosionRadius = 3f;
        /// <summary>
        /// Passed to AudioSource.PlayClipAtPoint in Explode.
        /// </summary>
        [TabGroup("Réglages", "💥 Explosion"), Space(10), Range(0f, 1f)]
        public float explosionVolume = 1f;

        [Space(10), Separator("🧪 Debug Options")]
        public bool enableDebugVisuals = false;


        [Separator("TEAM NORTH & SOUTH", "#000000", TextAnchor.MiddleLeft, 12), StyledBox("(c) LanroBex", null, "#CCCCCC", false, false, "#000000", TextAnchor.MiddleLeft, 36f, 0f, 10)]
        [HideInInspector] public string teamDummy1;

        /// <summary>
        /// Only Ignite sets this, to true. It is never reset, because both ending paths destroy the
        /// object instead.
        /// </summary>
        private bool isBurning = false;
        /// <summary>
        /// Zero or below means the next Update may make a spread attempt.
        /// </summary>
        private float spreadCooldown = 0f;
        /// <summary>
        /// Spawned fires are not parented to this object, so they are tracked here for fading and
        /// destruction. Both ending paths clear the list.
        /// </summary>
        private List<GameObject> activeFires = new List<GameObject>();

        private void Start()
        {
            // With autoIgnite, ignition still waits for an overlapping igniter collider. Polling
            // runs every 0.5 s from the first frame, and after ignition each poll returns at once.
            if (autoIgnite)
                InvokeRepeating(nameof(CheckForIgniters), 0f, 0.5f);
        }

        private void Update()
        {
            if (isBurning)
            {
                // The value may go below zero. Only > 0 blocks spreading.
                if (spreadCooldown > 0)
                    spreadCooldown -= Time.deltaTime;

                // Called every frame while burning. Its own guard returns until the cooldown has
                // run out.
                TrySpreadToNeighbors();
            }
        }

        private void CheckForIgniters()
        {
            if (isBurning || !canBeIgnited) return;

            // Only the first Renderer found on this object or its children defines the search box.
            var rend = GetComponentInChildren<Renderer>();
            if (rend == null) return;

            Bounds bounds = rend.bounds;
            // Renderer.bounds is world-aligned, so the box uses identity rotation, and OverlapBox
            // takes half sizes, which bounds.extents already are. Only colliders on the layer
            // named "Fire" are returned.
            Collider[] hits = Physics.OverlapBox(bounds.center, bounds.extents, Quaternion.identity, LayerMask.GetMask("Fire"));
            foreach (var col in hits)
            {
                if (col.CompareTag(igniterTag))
                {
                    Ignite();
                    break;
                }
            }
        }

        public void Ignite()
        {
            // Repeat calls, from neighbours or external scripts, return here, so fires never stack
            // on one object.
            if (isBurning || !canBeIgnited) return;
            // Set before spawning, so an OnIgnited listener or a neighbour calling Ignite again in
            // the same frame is turned away.
            isBurning = true;

            DistributeFiresOnBounds();

            // The explosion runs alongside the fade timer. Whichever path destroys the object
            // first ends the other. For example, with fireLifetime 10 the default 0.5 s explosion
            // wins.
            if (canExplode)
                StartCoroutine(HandleExplosion());

            // Rain is checked only at this moment. Rain that starts later does not cancel the
            // scheduled SpreadFire.
            if (enablePropagation && !IsRaining())
                Invoke(nameof(SpreadFire), delayBeforeSpread);

            // With autoFade off and no rain, nothing here ends the fire. It burns until it
            // explodes or StartFadeOut is called from outside.
            if (autoFade || (extinguishInRain && IsRaining()))
                Invoke(nameof(StartFadeOut), fireLifetime);

            // Déclenche l'événement pour les scripts externes
            OnIgnited?.Invoke();
        }

        private void DistributeFiresOnBounds()
        {
            if (firePrefab == null)
                return;

            List<Renderer> renderers = new List<Renderer>();
            // If this object has its own Renderer, child renderers are ignored. Otherwise every
            // child renderer gets its own grid and ground fire.
            var mainRenderer = GetComponent<Renderer>();
            if (mainRenderer != null)
                renderers.Add(mainRenderer);
            else
                renderers.AddRange(GetComponentsInChildren<Renderer>());

            // Shared across renderers. Reaching the cap returns from the whole method, so the
            // current and later renderers' ground fires are skipped too.
            int count = 0;

            foreach (var rend in renderers)
            {
                Bounds bounds = rend.bounds;
                Vector3 size = bounds.size;

                int fireCountX = Mathf.Max(1, Mathf.RoundToInt(size.x * fireDensity));
                int fireCountY = Mathf.Max(1, Mathf.RoundToInt(size.y * fireDensity));
                int fireCountZ = Mathf.Max(1, Mathf.RoundToInt(size.z * fireDensity));

                for (int x = 0; x < fireCountX; x++)
                {
                    for (int y = 0; y < fireCountY; y++)
                    {
                        for (int z = 0; z < fireCountZ; z++)
                        {
                            if (count >= maxFireInstances)
                                return;

                            // Cell centres in the -0.5..0.5 range. With fireCountX = 2, x=0 gives
                            // -0.25 and x=1 gives 0.25, which becomes ±1 from centre when scaled
                            // by a size of 4. A count of 1 gives 0, the centre.
                            Vector3 localPos = new Vector3(
                                (x + 0.5f) / fireCountX - 0.5f,
                                (y + 0.5f) / fireCountY - 0.5f,
                                (z + 0.5f) / fireCountZ - 0.5f
                            );

                            Vector3 worldPos = bounds.center + Vector3.Scale(localPos, size);
                            Quaternion randomYRotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
                            GameObject fire = Instantiate(firePrefab, worldPos, randomYRotation);
                            // Forces unit scale whatever the prefab's root scale is.
                            fire.transform.localScale = Vector3.one;

                            // The fire is not a child of this object. FireFollower is given this
                            // transform as its target instead.
                            var follower = fire.AddComponent<FireFollower>();
                            follower.target = this.transform;

                            fire.AddComponent<AutoFadeInParticles>().fadeInDuration = fireFadeInDuration;


                            if (alternateLights)
                            {
                                // Only the first ParticleSystem found has its lights module
                                // toggled, on for about half of the instances.
                                var ps = fire.GetComponentInChildren<ParticleSystem>();
                                if (ps != null)
                                {
                                    var lights = ps.lights;
                                    lights.enabled = Random.value > 0.5f;
                                }
                            }


                            activeFires.Add(fire);
                            count++;
                        }
                    }
                }

                // Placed at the bottom centre of this renderer's bounds, outside the
                // maxFireInstances count.
                if (alwaysPlaceGroundFire)
                {
                    Vector3 groundPos = new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
                    GameObject groundFire = Instantiate(firePrefab, groundPos, Quaternion.identity);
                    groundFire.transform.localScale = Vector3.one;

                    var follower = groundFire.AddComponent<FireFollower>();
                    follower.target = this.transform;

                    groundFire.AddComponent<AutoFadeInParticles>().fadeInDuration = fireFadeInDuration;

                    if (alternateLights)
                    {
                        var ps = groundFire.GetComponentInChildren<ParticleSystem>();
                        if (ps != null)
                        {
                            var lights = ps.lights;
                            lights.enabled = Random.value > 0.5f;
                        }
                    }

                    activeFires.Add(groundFire);
                }
            }
        }

        public void StartFadeOut()
        {
            // Public, so it can be called from outside. Each call starts another coroutine.
            StartCoroutine(FadeOutAndDestroy());
        }

        private IEnumerator FadeOutAndDestroy()
        {
            // Collecter tous les ParticleSystems dans tous les feux actifs
            List<ParticleSystem> particles = new List<ParticleSystem>();

            // Particle systems are gathered once, before the fade loop starts.
            foreach (var fire in activeFires)
            {
                if (fire != null)
                {
                    var psArray = fire.GetComponentsInChildren<ParticleSystem>();
                    foreach (var ps in psArray)
                    {
                        if (ps != null && ps.gameObject != null)
                            particles.Add(ps);
                    }
                }
            }

            float timer = 0f;

            // If fadeDuration is 0 or less, the loop is skipped and the fires are destroyed at
            // once. With fadeDuration 3, at timer 1.5 the alpha is 0.5.
            while (timer < fadeDuration)
            {
                float t = timer / fadeDuration;

                foreach (var ps in particles)
                {
                    if (ps != null && ps.gameObject != null)
                    {
                        var main = ps.main;

                        // Only single-colour start colours are faded, and only for newly emitted
                        // particles. The alpha is set from 1 down to 0 rather than scaled from the
                        // prefab's own alpha.
                        if (main.startColor.mode == ParticleSystemGradientMode.Color)
                        {
                            Color currentColor = main.startColor.color;
                            main.startColor = new Color(currentColor.r, currentColor.g, currentColor.b, Mathf.Lerp(1, 0, t));
                        }
                    }
                }

                timer += Time.deltaTime;
                yield return null;
            }

            // Détruire tous les feux
            foreach (var fire in activeFires)
            {
                if (fire != null)
                    Destroy(fire);
            }

            activeFires.Clear();

            GameObject debris = null;
            // Debris takes this object's pose. Smoke is only placed when debris was created.
            if (debrisPrefab)
                debris = Instantiate(debrisPrefab, transform.position, transform.rotation);

            if (debris != null)
                DistributeOneSmokeAtDebrisBase(debris);

            // Supported objects get gravity once their support is gone.
            foreach (var entity in supportedEntities)
            {
                if (entity != null)
                    entity.ForceFall();
            }

            // Ends this object, along with Update, any pending Invoke and the explosion coroutine.
            Destroy(gameObject);
        }

        private void DistributeOneSmokeAtDebrisBase(GameObject target)
        {
            if (finalSmokeEffectPrefab == null || target == null)
                return;

            // Uses the first Renderer in the debris hierarchy. The smoke sits at its bottom
            // centre, raised by smokeYOffset.
            var rend = target.GetComponentInChildren<Renderer>();
            if (rend == null) return;

            Vector3 pos = new Vector3(rend.bounds.center.x, rend.bounds.min.y + smokeYOffset, rend.bounds.center.z);
            var smoke = Instantiate(finalSmokeEffectPrefab, pos, Quaternion.identity);

            // AutoFadeParticles receives the delay and duration that time the smoke's fade.
            var fadeScript = smoke.AddComponent<AutoFadeParticles>();
            fadeScript.delayBeforeFade = smokeFadeDelay;
            fadeScript.fadeDuration = smokeFadeDuration;

        }

        private IEnumerator HandleExplosion()
        {
            // The warning effect is destroyed after explosionDelay, when the explosion wait ends.
            if (preExplosionEffectPrefab)
                Destroy(Instantiate(preExplosionEffectPrefab, transform.position, Quaternion.identity), explosionDelay);

            yield return new WaitForSeconds(explosionDelay);

            // Each fire gets its own fade, and the explosion waits fadeDuration longer. With 0.5
            // and 3, it goes off at 3.5 s.
            if (fadeFireOnExplosion)
            {
                foreach (var fire in activeFires)
                {
                    if (fire)
                        fire.AddComponent<AutoFadeParticles>().fadeDuration = fadeDuration;
                }
                yield return new WaitForSeconds(fadeDuration);
            }

            // Explode calls Destroy on this object, which only takes effect at the end of the
            // frame, so the lines below still run.
            Explode();

            // Without the fade option, the fires vanish together with the explosion. With it, they
            // are left to their AutoFadeParticles.
            if (!fadeFireOnExplosion)
            {
                foreach (var fire in activeFires)
                {
                    if (fire)
                        Destroy(fire);
                }
            }

            activeFires.Clear();
        }

        private void Explode()
        {
            if (explosionEffectPrefab)
                Instantiate(explosionEffectPrefab, transform.position, Quaternion.identity);

            // No layer mask applies here. A Rigidbody gets one AddExplosionForce call for each of
            // its colliders in range.
            var colliders = Physics.OverlapSphere(transform.position, explosionRadius);
            foreach (var col in colliders)
            {
                Rigidbody rb = col.attachedRigidbody;
                if (rb != null)
                    rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
            }

            // The aftermath fire is half a unit above the pivot and not added to activeFires, so
            // nothing here fades or removes it.
            if (explosionFirePrefab)
                Instantiate(explosionFirePrefab, transform.position + Vector3.up * 0.5f, Quaternion.identity);

            if (destroyedVersionPrefab)
                Instantiate(destroyedVersionPrefab, transform.position, transform.rotation);

            // PlayClipAtPoint plays on a temporary source, so the sound outlasts this object.
            if (explosionSound)
                AudioSource.PlayClipAtPoint(explosionSound, transform.position, explosionVolume);

            // Déclenche l'événement d'explosion
            OnExploded?.Invoke();

            // The explosion path does not call ForceFall on supportedEntities.
            Destroy(gameObject);
        }


        private void SpreadFire()
        {
            // A null FireManager means propagation is allowed.
            if (IsRaining() || (FireManager.Instance != null && !FireManager.Instance.IsPropagationAllowed)) return;

            // No layer mask and no chance roll: every FireEntity on a collider within spreadRadius
            // is ignited. Its own Ignite then schedules its own SpreadFire, so fire chains
            // outward.
            Collider[] colliders = Physics.OverlapSphere(transform.position, spreadRadius);
            foreach (var col in colliders)
            {
                // GetComponent only looks at the collider's own object, while TrySpreadToNeighbors
                // also searches parents.
                var entity = col.GetComponent<FireEntity>();
                if (entity != null && !entity.isBurning && entity.canBeIgnited)
                {
                    entity.Ignite();
                }
            }
        }

        private void TrySpreadToNeighbors()
        {
            // Any one of these stops the attempt: spreading disabled, not burning, cooldown still
            // running, or FireManager blocking propagation.
            if (!canSpread || !isBurning || spreadCooldown > 0f || (FireManager.Instance != null && !FireManager.Instance.IsPropagationAllowed))
                return;

            // Set before scanning, so there is one attempt per interval even when nothing is in
            // range. With 2 and 5, the next attempt comes 2 to 5 s later.
            spreadCooldown = Random.Range(minSpreadInterval, maxSpreadInterval);

            Collider[] colliders = Physics.OverlapSphere(transform.position, spreadRadius, spreadLayerMask);
            // With no FireManager, wind is zero and the chance equals baseSpreadChance.
            Vector3 windDir = FireManager.Instance != null ? FireManager.Instance.windDirection.normalized : Vector3.zero;
            float windStrength = FireManager.Instance != null ? FireManager.Instance.windSpeed : 0;


            foreach (var col in colliders)
            {
                // Searching parents lets child colliders count. The entity == this check skips
                // this object's own colliders, and once one collider ignites an entity, isBurning
                // skips its other colliders.
                var entity = col.GetComponentInParent<FireEntity>();
                if (entity == null || entity == this || entity.isBurning || !entity.canBeIgnited)
                    continue;

                Vector3 directionToTarget = (entity.transform.position - this.transform.position).normalized;
                // Dot product from -1 to 1: 1 when the target is straight downwind, -1 when
                // straight upwind.
                float windInfluence = Vector3.Dot(windDir, directionToTarget);

                // Base 0.3, dot 1, windSpeed 5 and multiplier 0.2 give 0.3 + 1.0, clamped to 1, so
                // ignition is certain. Upwind the same values clamp to 0. A perpendicular target
                // keeps 0.3.
                float adjustedSpreadChance = Mathf.Clamp01(baseSpreadChance + (windInfluence * windStrength * windInfluenceMultiplier));

                if (Random.value < adjustedSpreadChance)
                {
                    entity.Ignite();
                }
            }
        }

        public void ForceFall()
        {
            // Only a Rigidbody on this object is affected. It is made non-kinematic and
            // gravity-driven.
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = false;
                rb.useGravity = true;
            }
        }

        private bool IsRaining()
        {
            // Rain means Enviro wetness above 0.25. Without an Enviro manager it never rains.
            var env = Enviro.EnviroManager.instance;
            return env != null && env.Environment.Settings.wetness > 0.25f;
        }

        public bool IsBurning()
        {
            return isBurning;
        }

        private void OnDrawGizmosSelected()
        {
            // Editor-only aid: a red sphere for spreadRadius.
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, spreadRadius);

            // Affiche la direction du vent dans l'éditeur
            if (FireManager.Instance != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(transform.position, transform.position + FireManager.Instance.windDirection.normalized * 3f);
            }
        }
    }
}
