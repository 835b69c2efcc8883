/*
 * Exercises the fire scripts in a scene that the Host stub drives. Each test builds objects, sets
 * fields on the scripts, then steps frames with Host.Frame or Run and checks the result through
 * the scene. FireEntityTests cover ignition, flame count, spread, burn-out and explosion.
 * FireControlTests cover the extinguisher, the single FireManager, and rain that comes from the
 * manual flag, WeatherManager or Enviro. Most timings are checked on both sides of a threshold:
 * one run stops short of it and the next goes past it.
 */
using System.IO;
using Enviro;
using LanroBex.SettingFire;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;

public class FireEntityTests : SceneTest
{
    [Fact]
    public void IgniteSpawnsFadingInFlamesThatFollowTheObjectOnce()
    {
        var entity = Entity(new Vector3(0f, 1f, 0f));
        int ignited = 0;
        entity.OnIgnited = new UnityEvent();
        entity.OnIgnited.AddListener(() => ignited++);
        entity.Ignite();
        // The second Ignite hits an entity that is already burning; the counts below (three
        // flames, one OnIgnited) show that it adds nothing.
        entity.Ignite();
        // One 0.02 s frame lets the pending Start calls run before the flames are read.
        Host.Frame(0.02f);

        FireFollower[] flames = Flames();
        Assert.Equal(3, flames.Length);
        Assert.Equal(1, ignited);
        Assert.True(entity.IsBurning());
        // The entity stands at y 1 and a flame at y 0.5; after the move to y 3 a flame is at 2.5,
        // so the -0.5 offset is kept as the entity moves.
        Assert.Contains(flames, f => f.transform.position.y == 0.5f);
        // Flames start nearly transparent (alpha below 0.1) and are fully opaque after 1.1 s.
        Assert.All(flames, f => Assert.True(f.GetComponent<ParticleSystem>().main.startColor.color.a < 0.1f));
        Run(1.1f);
        Assert.All(flames, f => Assert.Equal(1f, f.GetComponent<ParticleSystem>().main.startColor.color.a));
        entity.transform.position = new Vector3(0f, 3f, 0f);
        Host.Frame(0.02f);
        Assert.Contains(flames, f => f.transform.position.y == 2.5f);
    }

    [Fact]
    public void FlamesAreCappedAndIgnitionNeedsCanBeIgnited()
    {
        var capped = Entity(Vector3.zero);
        // A maxFireInstances of 1 caps this entity at one flame instead of the usual three.
        capped.maxFireInstances = 1;
        capped.Ignite();
        Assert.Single(Flames());

        // It is placed 20 units away so that only its own flag decides; the flame count staying at
        // one shows that nothing spawned for it.
        var blocked = Entity(new Vector3(20f, 0f, 0f));
        blocked.canBeIgnited = false;
        blocked.Ignite();
        Assert.False(blocked.IsBurning());
        Assert.Single(Flames());
    }

    [Fact]
    public void AutoIgniteCatchesFromATorchOnTheFireLayer()
    {
        var entity = Entity(Vector3.zero);
        entity.autoIgnite = true;
        // The stick shares the entity's position and sits on the Fire layer but is untagged, so
        // 0.6 s passes with no ignition; it catches only once the Torch tag is set.
        var stick = Make("Stick", Vector3.zero, LayerMask.NameToLayer("Fire"));
        stick.AddComponent<BoxCollider>();
        Run(0.6f);
        Assert.False(entity.IsBurning());

        stick.tag = "Torch";
        Run(0.6f);
        Assert.True(entity.IsBurning());
    }

    [Fact]
    public void NeighbourWithinSpreadRadiusCatchesAfterTheDelay()
    {
        var source = Entity(Vector3.zero);
        source.enablePropagation = true;
        source.delayBeforeSpread = 1f;
        // The neighbour at distance 2 catches and the one at 6 does not, so the spread reach lies
        // between the two; 0.9 s stays short of the 1 s delay and 1.1 s passes it.
        var near = Entity(new Vector3(0f, 0f, 2f));
        var far = Entity(new Vector3(0f, 0f, 6f));
        source.Ignite();
        Run(0.9f);
        Assert.False(near.IsBurning());

        Run(0.2f);
        Assert.True(near.IsBurning());
        Assert.False(far.IsBurning());
    }

    [Theory]
    [InlineData(1f, true)]
    [InlineData(-1f, false)]
    public void WindDecidesTheChanceToSpread(float windX, bool spreads)
    {
        var manager = new GameObject("Manager").AddComponent<FireManager>();
        manager.windDirection = new Vector3(windX, 0f, 0f);
        manager.windSpeed = 5f;
        var source = Entity(Vector3.zero);
        source.canSpread = true;
        // With the base chance at 0, any spread must come from the wind: blowing towards +x, where
        // the neighbour stands at x 2, it spreads, and blowing away it does not.
        source.baseSpreadChance = 0f;
        source.spreadLayerMask = LayerMask.GetMask("Default");
        var neighbour = Entity(new Vector3(2f, 0f, 0f));
        source.Ignite();
        Run(0.1f);

        Assert.Equal(spreads, neighbour.IsBurning());
    }

    [Fact]
    public void BurnOutLeavesFadingSmokeOverDebrisAndReleasesSupportedEntities()
    {
        var entity = Entity(Vector3.zero);
        entity.autoFade = true;
        // Timeline from Ignite: the fade runs from 1 s to 1.5 s, so at 1.3 s the entity is still
        // there with flame alpha below 0.7, and by 1.6 s it is gone.
        entity.fireLifetime = 1f;
        entity.fadeDuration = 0.5f;
        entity.debrisPrefab = Prefab<MeshRenderer>("Debris");
        entity.finalSmokeEffectPrefab = Prefab<ParticleSystem>("Smoke");
        entity.smokeFadeDelay = 0.5f;
        entity.smokeFadeDuration = 1f;
        var supported = Entity(new Vector3(0f, 2f, 0f));
        var body = supported.gameObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
        // The burn-out must release the supported entity's kinematic body: it becomes
        // non-kinematic with gravity and drops below y 2 within 0.2 s.
        entity.supportedEntities.Add(supported);
        entity.Ignite();
        Run(1.3f);
        // Assert.True on the entity goes through the stub's bool conversion, which turns false
        // once the object is destroyed.
        Assert.True(entity);
        Assert.True(Flames()[0].GetComponent<ParticleSystem>().main.startColor.color.a < 0.7f);

        Run(0.3f);
        Assert.False(entity);
        Assert.Empty(Flames());
        Assert.Single(Spawned("Debris(Clone)"));
        var smoke = Object.FindObjectsByType<AutoFadeParticles>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        Assert.Single(smoke);
        Assert.False(body.isKinematic);
        Assert.True(body.useGravity);
        Run(0.2f);
        Assert.True(supported.transform.position.y < 2f);

        // With smokeFadeDelay 0.5 and smokeFadeDuration 1, the smoke is part-faded 0.8 s later and
        // destroyed 0.5 s after that, while the single debris clone outlives it.
        Run(0.8f);
        Assert.True(smoke[0].GetComponent<ParticleSystem>().main.startColor.color.a < 0.7f);
        Run(0.5f);
        Assert.False(smoke[0]);
        Assert.Single(Spawned("Debris(Clone)"));
    }

    [Fact]
    public void ExplosionReplacesTheObjectAndPushesBodiesAway()
    {
        var entity = Entity(Vector3.zero);
        entity.canExplode = true;
        entity.explosionDelay = 0.5f;
        entity.explosionEffectPrefab = Prefab<ParticleSystem>("Blast");
        entity.explosionFirePrefab = Prefab<ParticleSystem>("Aftermath");
        entity.destroyedVersionPrefab = Prefab<MeshRenderer>("Wreck");
        int exploded = 0;
        entity.OnExploded = new UnityEvent();
        entity.OnExploded.AddListener(() => exploded++);
        var crate = Make("Crate", new Vector3(1f, 0f, 0f));
        crate.AddComponent<BoxCollider>();
        var body = crate.AddComponent<Rigidbody>();
        // Gravity is off, so a positive x velocity afterwards shows that the blast at the origin
        // pushed the crate at x 1 away.
        body.useGravity = false;
        entity.Ignite();
        // 0.4 s stays under the 0.5 s explosionDelay and the next 0.2 s passes it.
        Run(0.4f);
        Assert.Equal(0, exploded);

        Run(0.2f);
        Assert.Equal(1, exploded);
        Assert.False(entity);
        Assert.Empty(Flames());
        Assert.Equal(3, Spawned("Blast(Clone)").Length + Spawned("Aftermath(Clone)").Length + Spawned("Wreck(Clone)").Length);
        Assert.True(body.velocity.x > 0f);
    }
}

public class FireControlTests : SceneTest
{
    [Fact]
    public void ExtinguisherFadesTheFireItAimsAtWhileTheKeyIsHeld()
    {
        // The camera sits at z -4 with the identity rotation, so its forward is +z, pointing at
        // the entity at the origin on the Fire layer that the extinguisher's mask selects.
        var camera = Make("Camera", new Vector3(0f, 0f, -4f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var extinguisher = camera.AddComponent<FireExtinguisherFPS>();
        extinguisher.fireLayerMask = LayerMask.GetMask("Fire");
        extinguisher.sprayEffect = camera.AddComponent<ParticleSystem>();
        extinguisher.extinguisherSound = AudioClip.Create("Spray", 100, 1, 100, false);
        var entity = Entity(Vector3.zero, LayerMask.NameToLayer("Fire"));
        entity.fadeDuration = 0.5f;
        entity.Ignite();
        Host.Frame(0.02f);

        Input.Press(KeyCode.Mouse0);
        Run(0.1f);
        Assert.True(extinguisher.GetComponent<AudioSource>().isPlaying);
        Assert.True(extinguisher.sprayEffect.isPlaying);
        // The count matches the three flames that one Ignite gives.
        Assert.Equal(3, Object.FindObjectsByType<AutoFadeParticles>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Length);
        Input.Release(KeyCode.Mouse0);
        Host.Frame(0.02f);
        Assert.False(extinguisher.GetComponent<AudioSource>().isPlaying);
        Assert.False(extinguisher.sprayEffect.isPlaying);
        // After the 0.5 s fadeDuration the entity is gone.
        Run(0.5f);
        Assert.False(entity);

        // In toggle mode a press turns the spray on, it stays on after release, and the next press
        // turns it off; Release before Press yields a fresh GetKeyDown, because Input.Press marks
        // a key down only when it was not already held.
        extinguisher.useToggle = true;
        Input.Press(KeyCode.Mouse0);
        Host.Frame(0.02f);
        Input.Release(KeyCode.Mouse0);
        Host.Frame(0.02f);
        Assert.True(extinguisher.sprayEffect.isPlaying);
        Input.Press(KeyCode.Mouse0);
        Host.Frame(0.02f);
        Assert.False(extinguisher.sprayEffect.isPlaying);
    }

    [Fact]
    public void ExtinguisherFollowsItsInputAction()
    {
        var extinguisher = Make("Camera", Vector3.zero).AddComponent<FireExtinguisherFPS>();
        extinguisher.useNewInputSystem = true;
        extinguisher.extinguishAction = new InputAction();
        extinguisher.gameObject.tag = "MainCamera";
        extinguisher.gameObject.AddComponent<Camera>();
        extinguisher.sprayEffect = extinguisher.gameObject.AddComponent<ParticleSystem>();
        Host.Frame(0.02f);

        extinguisher.extinguishAction.Press();
        Host.Frame(0.02f);
        Assert.True(extinguisher.sprayEffect.isPlaying);
        extinguisher.extinguishAction.Release();
        Host.Frame(0.02f);
        Assert.False(extinguisher.sprayEffect.isPlaying);

        // Deactivating and reactivating sends OnDisable then OnEnable; the press afterwards checks
        // that the action still drives the spray.
        extinguisher.gameObject.SetActive(false);
        extinguisher.gameObject.SetActive(true);
        extinguisher.extinguishAction.Press();
        Host.Frame(0.02f);
        Assert.True(extinguisher.sprayEffect.isPlaying);
    }

    [Fact]
    public void SecondFireManagerDestroysItself()
    {
        var first = new GameObject("First").AddComponent<FireManager>();
        var second = new GameObject("Second").AddComponent<FireManager>();
        // The stub applies Destroy at the end of this frame, so the second manager's GameObject
        // reads as destroyed afterwards.
        Host.Frame(0.02f);

        Assert.True(first);
        Assert.False(second.gameObject);
        Assert.Same(first, FireManager.Instance);
    }

    [Theory]
    [InlineData("manual", true)]
    [InlineData("manual", false)]
    [InlineData("WeatherManager", true)]
    [InlineData("WeatherManager", false)]
    [InlineData("Enviro", true)]
    [InlineData("Enviro", false)]
    public void RainBlocksTheSpreadOnlyWhileTheManagerBlocksIt(string rain, bool block)
    {
        // Each case takes its rain from one source: the manualRain flag, WeatherManager.isRaining
        // read through useExternalWeatherSystem, or an Enviro scene in heavy rain found by
        // autoDetectEnviro; with blocking off, the neighbour must still catch.
        var manager = new GameObject("Manager").AddComponent<FireManager>();
        manager.blockPropagationWhenRaining = block;
        manager.manualRain = rain == "manual";
        manager.useExternalWeatherSystem = rain == "WeatherManager";
        // This static is set in every case, false included, because it keeps its value from one
        // test to the next.
        WeatherManager.isRaining = rain == "WeatherManager";
        if (rain == "Enviro")
        {
            manager.autoDetectEnviro = true;
            Enviro(true);
        }
        var source = Entity(Vector3.zero);
        source.enablePropagation = true;
        source.delayBeforeSpread = 0.2f;
        source.canSpread = true;
        source.baseSpreadChance = 1f;
        source.spreadLayerMask = LayerMask.GetMask("Default");
        var neighbour = Entity(new Vector3(0f, 0f, 2f));
        // This frame runs the pending Start calls before Ignite.
        Host.Frame(0.02f);
        source.Ignite();
        Run(0.5f);

        Assert.Equal(!block, neighbour.IsBurning());
    }

    /// <summary>
    /// Builds an EnviroManager with a Heavy Rain type of wetness 1 and a Clear type of wetness 0,
    /// then adds a toggle and sets the rain through it.
    /// </summary>
    static EnviroRainToggle Enviro(bool rain)
    {
        var enviro = new GameObject("Enviro").AddComponent<EnviroManager>();
        enviro.Weather.weatherTypes.Add(new EnviroWeatherType { name = "Heavy Rain", wetness = 1f });
        enviro.Weather.weatherTypes.Add(new EnviroWeatherType { name = "Clear", wetness = 0f });
        var toggle = enviro.gameObject.AddComponent<EnviroRainToggle>();
        toggle.SetRain(rain);
        return toggle;
    }

    [Fact]
    public void RainToggleSwitchesEnviroAndRainPutsOutFiresWithoutAutoFade()
    {
        var toggle = Enviro(true);
        Assert.Equal("Heavy Rain", EnviroManager.instance.Weather.currentWeatherType.name);
        var entity = Entity(Vector3.zero);
        entity.fireLifetime = 1f;
        entity.fadeDuration = 0.5f;
        entity.Ignite();
        // autoFade stays off, yet under rain the entity is gone within 1.6 s, past its 1 s
        // lifetime plus 0.5 s fade; the dry entity after SetRain(false) outlasts the same 1.6 s.
        Run(1.6f);
        Assert.False(entity);

        toggle.SetRain(false);
        Assert.Equal(0f, EnviroManager.instance.Environment.Settings.wetness);
        var dry = Entity(Vector3.zero);
        dry.fireLifetime = 1f;
        dry.Ignite();
        Run(1.6f);
        Assert.True(dry.IsBurning());
    }

    [Fact]
    public void RainToggleWithoutEnviroWarnsAndChangesNothing()
    {
        var log = new StringWriter();
        var error = System.Console.Error;
        // The stub's Debug logging writes to standard error, so the warning is captured by
        // swapping Console.Error and restoring it before the asserts.
        System.Console.SetError(log);
        new GameObject("Toggle").AddComponent<EnviroRainToggle>().SetRain(true);
        System.Console.SetError(error);

        Assert.Contains("EnviroManager not found.", log.ToString());
        Assert.True(EnviroManager.instance == null);
    }
}
