// The host's part of a Unity scene, done in code: it builds the scene the project's components
// are made for, sets their fields as an inspector would, and runs it on the stand-in's frame loop.
// Each line of standard input runs half a second of frames; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Enviro;
using LanroBex.SettingFire;
using TMPro;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Together with FrameTime this sets the game time per input line (25 × 0.02 s = 0.5 s), and
    /// any keys named on the line stay held for all of it.
    /// </summary>
    const int FramesPerLine = 25;
    const float FrameTime = 0.02f;

    static void Main()
    {
        // The index of the layer named Fire in the project's layer list. Every template and
        // burnable object is put on it, so the GetMask("Fire") masks below find them.
        int fireLayer = LayerMask.NameToLayer("Fire");
        // Parent of all templates. Because it is inactive, the templates count as inactive in
        // Unity's terms, and searches that exclude inactive objects pass over them.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject Prefab(string name, bool particles, bool mesh)
        {
            var prefab = new GameObject(name) { layer = fireLayer };
            if (particles)
                prefab.AddComponent<ParticleSystem>();
            if (mesh)
                prefab.AddComponent<MeshRenderer>();
            prefab.transform.SetParent(prefabs.transform);
            return prefab;
        }
        GameObject fire = Prefab("Fire", true, false), explosionFire = Prefab("Explosion Fire", true, false), smoke = Prefab("Smoke", true, false);
        GameObject debris = Prefab("Debris", false, true), explosion = Prefab("Explosion", true, false), destroyed = Prefab("Destroyed Barrel", false, true);
        // One clip shared by every sound. 44100 samples at 44100 Hz give it a length of 1 s, which
        // is also how long a PlayClipAtPoint object lives before it is destroyed.
        AudioClip clip = AudioClip.Create("Sound", 44100, 1, 44100, false);

        // Camera.main returns the first active camera tagged MainCamera, so this one is it. From z
        // = -6 with no rotation it looks along +z toward the objects at z = 0.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(1f, 1f, -6f);
        camera.AddComponent<Camera>();
        camera.AddComponent<RotateCamera>();
        // The extinguisher rides on the camera, and its mask holds only the Fire layer, so a
        // physics query made with it sees only objects on that layer.
        var extinguisher = camera.AddComponent<FireExtinguisherFPS>();
        extinguisher.fireLayerMask = LayerMask.GetMask("Fire");
        extinguisher.sprayEffect = new GameObject("Spray").AddComponent<ParticleSystem>();
        extinguisher.sprayEffect.transform.SetParent(camera.transform);
        extinguisher.extinguisherSound = clip;

        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(2f, 0f, 7f);
        new GameObject("Look Camera").AddComponent<CameraLook>().transform.position = new Vector3(-5f, 3f, -5f);
        new GameObject("Follow Camera").AddComponent<idle_mocap_follow_player>().Player = player;

        var manager = new GameObject("Fire Manager").AddComponent<FireManager>();
        manager.windDirection = Vector3.right;
        manager.windSpeed = 2f;
        manager.autoDetectEnviro = true;

        // The ignite command indexes this list, in the order the calls below fill it: 0 Crate, 1
        // Barrel, 2 Table, 3 Lamp, 4 Hut, 5 Shed. Destroyed entities stay in the list so they can
        // be reported as gone.
        var entities = new List<FireEntity>();
        FireEntity Entity(string name, Vector3 position)
        {
            var go = new GameObject(name) { layer = fireLayer };
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshRenderer>();
            var entity = go.AddComponent<FireEntity>();
            entity.firePrefab = fire;
            entity.debrisPrefab = debris;
            entity.finalSmokeEffectPrefab = smoke;
            entity.spreadLayerMask = LayerMask.GetMask("Fire");
            entity.delayBeforeSpread = 1f;
            entity.minSpreadInterval = 1f;
            entity.maxSpreadInterval = 2f;
            entity.fireLifetime = 4f;
            entity.fadeDuration = 1f;
            entity.smokeFadeDelay = 1f;
            entity.smokeFadeDuration = 1f;
            entities.Add(entity);
            return entity;
        }
        // Crate, Barrel and Table sit 2 units apart along x, so their 1-unit boxes leave 1-unit
        // gaps. Hut and Shed are a separate pair far off at x = 20 and 22.
        Entity("Crate", new Vector3(0f, 0.5f, 0f));
        var barrel = Entity("Barrel", new Vector3(2f, 0.5f, 0f));
        barrel.canExplode = true;
        barrel.explosionDelay = 2f;
        barrel.explosionEffectPrefab = explosion;
        barrel.explosionFirePrefab = explosionFire;
        barrel.destroyedVersionPrefab = destroyed;
        barrel.explosionSound = clip;
        var table = Entity("Table", new Vector3(-2f, 0.5f, 0f));
        var lamp = Entity("Lamp", new Vector3(-2f, 1.5f, 0f));
        lamp.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        table.supportedEntities.Add(lamp);
        Entity("Hut", new Vector3(20f, 0.5f, 0f));
        Entity("Shed", new Vector3(22f, 0.5f, 0f));

        var enviro = new GameObject("Enviro").AddComponent<EnviroManager>();
        // ChangeWeather finds types by exact name and ignores any name it doesn't find, so only
        // these two names change Settings.wetness: 1 for Heavy Rain, 0 for Clear.
        enviro.Weather.weatherTypes.Add(new EnviroWeatherType { name = "Heavy Rain", wetness = 1f });
        enviro.Weather.weatherTypes.Add(new EnviroWeatherType { name = "Clear", wetness = 0f });
        var rain = new GameObject("Rain Toggle").AddComponent<EnviroRainToggle>();

        var ui = new GameObject("Time Scale Text");
        var label = ui.AddComponent<TextMeshProUGUI>();
        label.text = "Time Scale : 1";
        ui.AddComponent<AdjustTimeScale>();

        var spark = new GameObject("Spark");
        spark.SetActive(false);
        new GameObject("Spawner").AddComponent<Spawner>().prefab = spark.transform;
        new GameObject("Quit").AddComponent<QuitDemoOnEscape>();

        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            var keys = new List<KeyCode>();
            Vector3 mouseFrom = Input.mousePosition, mouseTo = mouseFrom;
            // Words are read left to right, and a command word takes the next one or two words as
            // its arguments by advancing i. A command with too few words after it is tried as a
            // key name instead.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                // For "ignite", a non-number becomes -1 and an out-of-range index such as 9 finds
                // no element, so ElementAtOrDefault gives null and ?. skips the call. "rain" turns
                // rain on only for the exact word "on". float.Parse uses the invariant culture, so
                // decimals take a point, and a non-number throws.
                if (words[i] == "scroll" && i + 1 < words.Length)
                    Input.Scroll(float.Parse(words[++i], CultureInfo.InvariantCulture));
                else if (words[i] == "mouse" && i + 2 < words.Length)
                    mouseTo = new Vector3(float.Parse(words[++i], CultureInfo.InvariantCulture), float.Parse(words[++i], CultureInfo.InvariantCulture));
                else if (words[i] == "ignite" && i + 1 < words.Length)
                    entities.ElementAtOrDefault(int.TryParse(words[++i], out int n) ? n : -1)?.Ignite();
                else if (words[i] == "rain" && i + 1 < words.Length)
                    rain.SetRain(words[++i] == "on");
                else if (Enum.TryParse(words[i], out KeyCode key) && key != KeyCode.None)
                    keys.Add(key);
                else
                    Console.WriteLine("unknown: " + words[i]);
            }

            // Keys go down before the frames and come up after them. Meanwhile the pointer moves
            // in a straight line: frame 1 is at 1/25 of the way and frame 25 lands exactly on the
            // target.
            keys.ForEach(Input.Press);
            for (int frame = 1; frame <= FramesPerLine && !Host.quit; frame++)
            {
                Input.mousePosition = mouseFrom + (mouseTo - mouseFrom) * ((float)frame / FramesPerLine);
                Host.Frame(FrameTime);
            }
            keys.ForEach(Input.Release);

            string Names(IEnumerable<FireEntity> list) => string.Join(",", list.Select(e => e.name));
            // Counts active instantiated objects by their name without "(Clone)", so two
            // "Fire(Clone)" objects print as "Fire 2". Inactive copies are left out.
            var clones = UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
                .Where(t => t.name.EndsWith("(Clone)")).GroupBy(t => t.name.Replace("(Clone)", ""));
            // Unity's bool conversion of an object is false once it is destroyed. So "burning"
            // lists live entities whose IsBurning is true, and "gone" lists destroyed ones.
            Console.WriteLine($"t={Time.time:F1}s camera {camera.transform.position} angles {camera.transform.eulerAngles} | {label.text}"
                + $" | burning: {Names(entities.Where(e => e && e.IsBurning()))} | gone: {Names(entities.Where(e => !e))}"
                + $" | {string.Join(", ", clones.Select(g => g.Key + " " + g.Count()))}");
        }
        // After a quit, prints the label's text beside Time.timeScale so the two can be compared.
        if (Host.quit)
            Console.WriteLine($"quit: {label.text} restored to {Time.timeScale}");
    }
}
