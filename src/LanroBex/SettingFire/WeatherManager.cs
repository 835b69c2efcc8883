/*
 * Holds a global rain flag that FireManager reads every frame.
 */
namespace LanroBex.SettingFire
{
    public static class WeatherManager
    {
        public static bool isRaining = false;
    }
}
