using System.Collections;
using System.Linq;
using UnityEngine;

namespace LanroBex.SettingFire
{
    /// <summary>
    /// Waits delayBeforeFade, fades the start colour alpha of every particle system on this object
    /// and its children from where it stands to 0 over fadeDuration, then destroys the object.
    /// </summary>
    public class AutoFadeParticles : MonoBehaviour
    {
        [Tooltip("Delay before the particles start fading.")]
        public float delayBeforeFade = 2f;
        [Tooltip("Duration of the fade out.")]
        public float fadeDuration = 2f;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(delayBeforeFade);

            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            float[] startAlphas = systems.Select(ps => ps.main.startColor.color.a).ToArray();
            for (float timer = 0f; timer < fadeDuration; timer += Time.deltaTime)
            {
                SetAlphas(systems, startAlphas, 1f - timer / fadeDuration);
                yield return null;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Sets each system's start colour alpha to its given alpha times the factor.
        /// </summary>
        internal static void SetAlphas(ParticleSystem[] systems, float[] alphas, float factor)
        {
            for (int i = 0; i < systems.Length; i++)
            {
                var main = systems[i].main;
                Color color = main.startColor.color;
                color.a = alphas[i] * Mathf.Clamp01(factor);
                main.startColor = color;
            }
        }
    }
}
