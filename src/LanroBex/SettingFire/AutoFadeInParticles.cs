using System.Collections;
using System.Linq;
using UnityEngine;

namespace LanroBex.SettingFire
{
    /// <summary>
    /// Brings the start colour alpha of every particle system on this object and its children from
    /// 0 up to the alpha each had, over fadeInDuration.
    /// </summary>
    public class AutoFadeInParticles : MonoBehaviour
    {
        [Tooltip("Duration of the fade in.")]
        public float fadeInDuration = 1f;

        private IEnumerator Start()
        {
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            float[] targetAlphas = systems.Select(ps => ps.main.startColor.color.a).ToArray();
            for (float timer = 0f; timer < fadeInDuration; timer += Time.deltaTime)
            {
                AutoFadeParticles.SetAlphas(systems, targetAlphas, timer / fadeInDuration);
                yield return null;
            }

            AutoFadeParticles.SetAlphas(systems, targetAlphas, 1f);
        }
    }
}
