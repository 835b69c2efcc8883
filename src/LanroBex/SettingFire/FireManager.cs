/*
 * A single instance holds the wind settings and decides whether fire may spread. Awake keeps the
 * first FireManager and destroys the GameObject of any later one. Each frame, Update refreshes the
 * external rain flag. IsPropagationAllowed then combines that flag with manual rain and the
 * blocking switch.
 */
using UnityEngine;
using LanroBex.EditorTools;

namespace LanroBex.SettingFire
{
    public class FireManager : MonoBehaviour
    {
        [StyledBox("🔥 FireManager 🌧️", "logo", "#008B8B", false, false, "#FFFFFF", TextAnchor.MiddleCenter, 36, 32, size: 16)]
        public string header = "";

        [Separator("🔥 Propagation Control", "#000000", TextAnchor.MiddleLeft, 12),
         Tooltip("Block fire propagation when raining.")]
        public bool blockPropagationWhenRaining = true;

        /// <summary>
        /// Set in Awake by the first FireManager to wake.
        /// </summary>
        public static FireManager Instance { get; private set; }
        /// <summary>
        /// This is evaluated on each read, so it reflects the rain flag from the latest Update.
        /// </summary>
        public bool IsPropagationAllowed => !IsCurrentlyRaining();

        [Separator("🌬️ Wind Settings (Manual or Scripted)", "#000000", TextAnchor.MiddleLeft, 12),
         Tooltip("Direction du vent utilisée pour influencer la propagation du feu.")]
        public Vector3 windDirection = Vector3.forward;
        [Tooltip("Vitesse du vent utilisée dans les calculs de propagation."), Range(0f, 5f)]
        public float windSpeed = 1f;

        [Separator("🌧️ Weather System Integration", "#000000", TextAnchor.MiddleLeft, 12),
         Tooltip("Simulate rain manually (useful if no weather system is present).")]
        public bool manualRain = false;

        [Tooltip("Enable integration with external weather systems like Enviro.")]
        public bool useExternalWeatherSystem = false;

        [Tooltip("Automatically detect Enviro if available.")]
        public bool autoDetectEnviro = false;

        /// <summary>
        /// Recomputed every frame, so it clears as soon as neither rain source reports rain.
        /// </summary>
        private bool isRainingExternally = false;

        [Separator("TEAM ALPHA & OMEGA", "#000000", TextAnchor.MiddleLeft, 12)]
        [StyledBox("(c) LanroBex", color: "#CCCCCC", backgroundColor: "#000000", logoHeight: 36, size: 10), HideInInspector]
        public string teamDummy1;

        void Awake()
        {
            if (Instance == null)
                Instance = this;
            else
                Destroy(gameObject);
        }

        void Start()
        {
            // Enviro's instance must already exist when Start runs; this only ever turns external
            // weather on, never off.
            if (autoDetectEnviro && Enviro.EnviroManager.instance != null)
                useExternalWeatherSystem = true;
        }

        /// <summary>
        /// External rain: the shared WeatherManager flag, or with autoDetectEnviro an Enviro wetness
        /// above 0.25, the threshold FireEntity uses.
        /// </summary>
        void Update()
        {
            var env = Enviro.EnviroManager.instance;
            isRainingExternally = WeatherManager.isRaining || (autoDetectEnviro && env != null && env.Environment.Settings.wetness > 0.25f);
        }

        bool IsCurrentlyRaining()
        {
            // The blocking switch comes first: with it off, even manualRain returns false and
            // propagation stays allowed.
            if (!blockPropagationWhenRaining)
                return false;

            if (manualRain)
                return true;

            // External rain counts only when useExternalWeatherSystem is on, whether set by hand
            // or by auto-detection in Start.
            return useExternalWeatherSystem && isRainingExternally;
        }
    }
}
