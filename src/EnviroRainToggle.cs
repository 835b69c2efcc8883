/*
 * Switches the weather manager between a rain preset and a clear preset by name when SetRain is
 * called, while styled header and footer boxes and separators decorate the inspector.
 */
using LanroBex.EditorTools;
using Enviro;
using UnityEngine;

public class EnviroRainToggle : MonoBehaviour
{
    [StyledBox(
        "☔ Enviro Rain Toggle Behaviour ⭐","logo",
        "#008B8B",
        false,
        false,
        "#FFFFFF",
        TextAnchor.MiddleCenter,
        36f,
        32f,
        16
    )]
    public string headerDummy;

    [Separator("🌧️ Enviro Rain Toggle", "#000000", TextAnchor.MiddleCenter, 12)]
    public float rainAmount;

    [Space(10)]
    [Separator("TEAM ALEX & SAM", "#000000", TextAnchor.MiddleLeft, 12)]
    [StyledBox(
        "(c) LanroBex",
        null,
        "#CCCCCC",
        false,
        false,
        "#000000",
        TextAnchor.MiddleLeft,
        36f,
        0f,
        10
    )]
    public string footerDummy;

    public void SetRain(bool enable)
    {
        // Logs a warning and returns without changing anything if the manager singleton or its
        // weather module is missing.
        if (EnviroManager.instance == null || EnviroManager.instance.Weather == null)
        {
            Debug.LogWarning("EnviroManager not found.");
            return;
        }

        // The names have to match presets set up in the manager; true picks rainWeatherName, false
        // picks clearWeatherName.
        if (enable)
            EnviroManager.instance.Weather.ChangeWeather(rainWeatherName);
        else
            EnviroManager.instance.Weather.ChangeWeather(clearWeatherName);
    }

    [Separator("☔ Enviro Rain Setting", "#000000", TextAnchor.MiddleCenter, 12)]
    [Tooltip("Weather preset to activate when enabling rain.")]
    public string rainWeatherName = "Heavy Rain";

    [Separator("⭐ Enviro Clear Weather Setting", "#000000", TextAnchor.MiddleCenter, 12)]
    [Tooltip("Weather preset to activate when disabling rain.")]
    public string clearWeatherName = "Clear";


}
