// Stand-in for the Enviro weather system: the manager, its weather types and the wetness they
// set. Sky and visuals are not rebuilt.
using System.Collections.Generic;
using UnityEngine;

namespace Enviro
{
    public class EnviroManager : MonoBehaviour
    {
        public static EnviroManager instance;
        public EnviroWeatherModule Weather = new EnviroWeatherModule();
        public EnviroEnvironmentModule Environment = new EnviroEnvironmentModule();

        void Awake()
        {
            instance = this;
        }
    }

    public class EnviroWeatherType
    {
        public string name;
        public float wetness;
    }

    public class EnviroWeatherModule
    {
        /// <summary>
        /// Host side: the weather types that a scene's Enviro setup gives it.
        /// </summary>
        public List<EnviroWeatherType> weatherTypes = new List<EnviroWeatherType>();
        public EnviroWeatherType currentWeatherType;

        /// <summary>
        /// Makes the type of that name current and sets its wetness; an unknown name changes nothing.
        /// </summary>
        public void ChangeWeather(string name)
        {
            var type = weatherTypes.Find(t => t.name == name);
            if (type == null)
                return;
            currentWeatherType = type;
            EnviroManager.instance.Environment.Settings.wetness = type.wetness;
        }
    }

    public class EnviroEnvironmentModule
    {
        public EnviroEnvironmentSettings Settings = new EnviroEnvironmentSettings();
    }

    public class EnviroEnvironmentSettings
    {
        public float wetness;
    }
}
