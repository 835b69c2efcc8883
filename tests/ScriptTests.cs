/*
 * Builds small scenes of the fire demo's scripts, steps them with Host.Frame, drives them with
 * Input presses, scrolls and mouse positions, and checks transforms, time scale, label text,
 * spawned clones and the quit flag. SceneTest gives each test a cleared scene and helpers that
 * make objects and advance time in 0.02 s frames.
 */
using LanroBex.SettingFire;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene and steps frames of 0.02 s.
/// </summary>
public abstract class SceneTest
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this reset runs before each one; the static
    /// rain flag would otherwise carry over from a previous test.
    /// </summary>
    protected SceneTest()
    {
        Host.Clear();
        WeatherManager.isRaining = false;
    }

    protected static void Run(float seconds)
    {
        // Starting at 0.01 keeps float drift from adding a frame: Run(1f) steps t = 0.01 … 0.99,
        // which is 50 frames, and Run(0.9f) gives 45.
        for (float t = 0.01f; t < seconds; t += 0.02f)
            Host.Frame(0.02f);
    }

    protected static GameObject Make(string name, Vector3 position, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// An object with T under an inactive root, as a prefab asset stands outside the scene.
    /// </summary>
    protected static GameObject Prefab<T>(string name) where T : Component
    {
        var root = new GameObject("Prefabs");
        root.SetActive(false);
        var prefab = Make(name, Vector3.zero, LayerMask.NameToLayer("Fire"));
        prefab.AddComponent<T>();
        prefab.transform.SetParent(root.transform);
        return prefab;
    }

    /// <summary>
    /// A 5 x 1 x 1 box at the position with a fire prefab: two flames and a ground fire.
    /// </summary>
    protected static FireEntity Entity(Vector3 position, int layer = 0)
    {
        var go = Make("Entity", position, layer);
        go.transform.localScale = new Vector3(5f, 1f, 1f);
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        var entity = go.AddComponent<FireEntity>();
        entity.firePrefab = Prefab<ParticleSystem>("Fire");
        entity.autoFade = false;
        entity.enablePropagation = false;
        entity.canSpread = false;
        return entity;
    }

    /// <summary>
    /// Only active FireFollower objects are returned, in no set order.
    /// </summary>
    protected static FireFollower[] Flames() => Object.FindObjectsByType<FireFollower>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

    /// <summary>
    /// Matches exact names among active transforms, such as "Spark(Clone)" for an instantiated
    /// copy.
    /// </summary>
    protected static Transform[] Spawned(string name) => System.Array.FindAll(Object.FindObjectsByType<Transform>(FindObjectsInactive.Exclude, FindObjectsSortMode.None), t => t.name == name);
}

public class ScriptTests : SceneTest
{
    [Fact]
    public void WheelStepsTimeScaleBetweenATenthAndOneAndQuitRestoresIt()
    {
        var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<AdjustTimeScale>();
        // One frame runs before any input so the script has started.
        Host.Frame(0.02f);

        Input.Scroll(-1f);
        Host.Frame(0.02f);
        // One notch down takes the scale from 1 to 0.9, and the fixed step follows as 0.02 × 0.9 =
        // 0.018.
        Assert.Equal(0.9f, Time.timeScale, 4);
        Assert.Equal(0.018f, Time.fixedDeltaTime, 5);
        Assert.Equal("Time Scale : 0.9", label.text);

        for (int i = 0; i < 12; i++)
        {
            Input.Scroll(-1f);
            Host.Frame(0.02f);
        }
        // Twelve more steps of 0.1 would reach −0.3, so the scale must stop at its floor of a
        // tenth.
        Assert.InRange(Time.timeScale, 0.09f, 0.11f);
        for (int i = 0; i < 12; i++)
        {
            Input.Scroll(1f);
            Host.Frame(0.02f);
        }
        // Twelve steps up from 0.1 would reach 1.3, so the scale must stop at 1.
        Assert.InRange(Time.timeScale, 0.99f, 1.01f);
        Assert.Equal(0.02f * Time.timeScale, Time.fixedDeltaTime, 5);

        Host.Quit();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void CameraLookTurnsTowardThePlayerWithoutPitching()
    {
        Make("Player", new Vector3(4f, 0f, 4f)).tag = "Player";
        var look = Make("Camera", new Vector3(0f, 3f, 0f)).AddComponent<CameraLook>();
        Host.Frame(0.02f);

        Assert.Equal(0f, look.transform.eulerAngles.x, 3);
        // From (0,3,0) toward (4,0,4) the level direction is (4,4), a 45° yaw; the 3 m drop must
        // not tilt the camera.
        Assert.Equal(45f, look.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void RotateCameraMovesOnTheLevelAndTurnsWithinItsPitchLimits()
    {
        var camera = Make("Camera", new Vector3(0f, 2f, 0f)).AddComponent<RotateCamera>().transform;
        camera.eulerAngles = new Vector3(30f, 0f, 10f);
        Input.Press(KeyCode.W);
        Run(1f);
        Input.Release(KeyCode.W);
        Assert.Equal(2f, camera.position.y, 4);
        // Height stays 2, and z is 0.2 × cos 30° ≈ 0.173, so the vertical part of the pitched
        // forward vector is dropped without renormalising.
        Assert.Equal(0.2f * Mathf.Cos(30f * Mathf.Deg2Rad), camera.position.z, 3);

        Input.mousePosition = new Vector3(100f, 100f);
        Input.Press(KeyCode.Mouse0);
        Host.Frame(0.02f);
        Input.mousePosition = new Vector3(150f, 100f);
        Host.Frame(0.02f);
        // Dragging 50 px to the right adds 10° of yaw and clears the 10° roll.
        Assert.Equal(10f, camera.eulerAngles.y, 3);
        Assert.Equal(30f, camera.eulerAngles.x, 3);
        Assert.Equal(0f, camera.eulerAngles.z, 3);

        Input.mousePosition = new Vector3(150f, -900f);
        Host.Frame(0.02f);
        // Pitch is held between 0° and 80° however far the mouse moves.
        Assert.Equal(80f, camera.eulerAngles.x, 3);
        Input.mousePosition = new Vector3(150f, 900f);
        Host.Frame(0.02f);
        Assert.Equal(0f, camera.eulerAngles.x, 3);
    }

    [Fact]
    public void FollowCameraSitsBesideThePlayerAtItsHeight()
    {
        var follow = Make("Camera", Vector3.zero).AddComponent<idle_mocap_follow_player>();
        follow.Player = Make("Player", new Vector3(2f, 0f, 7f));
        Host.Frame(0.02f);

        // For a player at (2,0,7) the camera lands at (7,10,7); ToString rounds to two decimals.
        Assert.Equal("(7.00, 10.00, 7.00)", follow.transform.position.ToString());
    }

    [Fact]
    public void FireFollowerKeepsItsOffsetToAMovingTarget()
    {
        var target = Make("Target", Vector3.zero).transform;
        var follower = Make("Flame", new Vector3(1f, 2f, 0f)).AddComponent<FireFollower>();
        follower.target = target;
        Host.Frame(0.02f);
        target.position = new Vector3(5f, 0f, 0f);
        Host.Frame(0.02f);

        // The (1,2,0) offset taken on the first frame is kept, so the target's move to (5,0,0)
        // puts the flame at (6,2,0).
        Assert.Equal("(6.00, 2.00, 0.00)", follower.transform.position.ToString());
    }

    [Fact]
    public void SpawnerWakesACloneOfItsInactivePrefabWithinRange()
    {
        var prefab = new GameObject("Spark");
        prefab.SetActive(false);
        var spawner = Make("Spawner", new Vector3(10f, 0f, 0f)).AddComponent<Spawner>();
        spawner.prefab = prefab.transform;
        spawner.timeToSpawn = 1f;
        Run(0.9f);
        Assert.Empty(Spawned("Spark(Clone)"));
        // 0.9 s is 45 frames, which is too early; 0.2 s more makes 1.1 s, passing the 1 s timer.
        Run(0.2f);

        var spawned = Assert.Single(Spawned("Spark(Clone)"));
        // The clone must be active even though the prefab it was copied from is inactive.
        Assert.True(spawned.gameObject.activeInHierarchy);
        Assert.InRange(Vector3.Distance(spawned.position, spawner.transform.position), 0f, 0.5f);
    }

    [Fact]
    public void EscapeQuitsThePlayer()
    {
        new GameObject("Quit").AddComponent<QuitDemoOnEscape>();
        Host.Frame(0.02f);
        // Without Escape the player keeps running.
        Assert.False(Host.quit);

        Input.Press(KeyCode.Escape);
        Host.Frame(0.02f);
        Assert.True(Host.quit);
    }
}
