using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using MelonLoader;
using RemoveSharksAndBirds;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time over the stand-ins' shared scene and key table.
public class MelonEntryTests
{
    private const int F4 = 0x73, F5 = 0x74, F8 = 0x77;
    private readonly StringWriter log = new StringWriter();
    private readonly MelonMod mod;

    [DllImport("user32.dll")]
    private static extern void SetKeyState(int vKey, int down);

    public MelonEntryTests()
    {
        // The scene is a static list kept between tests, so each test starts with no objects.
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>()) UnityEngine.Object.Destroy(go);
        // Without this, a key left down by an earlier test would still read as held.
        foreach (int vk in new[] { F4, F5, F8 }) SetKeyState(vk, 0);
        // The stub logger writes to Console, so its messages land in this log.
        Console.SetOut(log);
        // Created as the loader does, through the assembly's MelonInfo.
        Type type = typeof(MelonEntry).Assembly.GetCustomAttribute<MelonInfoAttribute>().SystemType;
        mod = (MelonMod)Activator.CreateInstance(type);
    }

    private void Frame(float seconds)
    {
        Time.unscaledDeltaTime = seconds;
        mod.OnUpdate();
    }

    private void Press(int vk)
    {
        SetKeyState(vk, 1);
        Frame(0f);
        // The release frame lets the next press of this key count as a new one, because holding a
        // key across frames toggles only once.
        SetKeyState(vk, 0);
        Frame(0f);
    }

    private static GameObject Spawn(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        return go;
    }

    [Fact]
    public void LoadLogsNameAndHotkeys()
    {
        mod.OnInitializeMelon();
        Assert.Contains("Remove Sharks & Birds - Made by FensaTix", log.ToString());
        Assert.Contains("F4 = birds on/off, F5 = sharks on/off, F8 = list matching objects", log.ToString());
    }

    [Fact]
    public void F4HidesTopmostBirdsAndRestoresOnlyThose()
    {
        GameObject flock = Spawn("BirdFlock");
        GameObject bird = Spawn("bird_01", flock);
        GameObject gull = Spawn("SEAGULL");
        GameObject rock = Spawn("Rock");
        GameObject pigeon = Spawn("Pigeon");
        pigeon.SetActive(false);

        Press(F4);
        Assert.Contains("Birds: OFF", log.ToString());
        Assert.False(flock.activeInHierarchy);
        Assert.False(gull.activeInHierarchy);
        Assert.True(rock.activeInHierarchy);
        // Once detached from its hidden parent, the child shows as active, so only the topmost
        // bird object was switched off.
        bird.transform.parent = null;
        Assert.True(bird.activeInHierarchy);
        bird.transform.parent = flock.transform;

        Press(F4);
        Assert.Contains("Birds: ON", log.ToString());
        Assert.True(flock.activeInHierarchy && bird.activeInHierarchy && gull.activeInHierarchy);
        // Pigeon was already off before F4, so turning birds back on leaves it off.
        Assert.False(pigeon.activeInHierarchy);
    }

    [Fact]
    public void F5HidesAndRestoresSharksOnly()
    {
        GameObject shark = Spawn("Shark");
        GameObject bird = Spawn("Bird");
        Press(F5);
        Assert.Contains("Sharks: OFF", log.ToString());
        Assert.False(shark.activeInHierarchy);
        Assert.True(bird.activeInHierarchy);
        Press(F5);
        Assert.Contains("Sharks: ON", log.ToString());
        Assert.True(shark.activeInHierarchy);
    }

    [Fact]
    public void NewBirdsAreHiddenAfterASecondWhileOff()
    {
        Press(F4);
        GameObject bird = Spawn("Bird");
        // Half of the one second has passed, so the new bird is still shown, and the next 0.5
        // reaches the full second.
        Frame(0.5f);
        Assert.True(bird.activeInHierarchy);
        Frame(0.5f);
        Assert.False(bird.activeInHierarchy);
    }

    [Fact]
    public void F8ListsMatchesAndAtMost80Roots()
    {
        Press(F8);
        Assert.Contains("--- 0 match(es).", log.ToString());
        log.GetStringBuilder().Clear();

        Spawn("Shark").SetActive(false);
        Spawn("Bird");
        // Shark, Bird and 85 rocks make 87 root objects, more than the 80 that the listing prints.
        for (int i = 0; i < 85; i++) Spawn("Rock" + i);
        Press(F8);
        Assert.Contains("[inactive] Shark", log.ToString());
        Assert.Contains("[active] Bird", log.ToString());
        // The inactive shark counts toward the matches too.
        Assert.Contains("--- 2 match(es).", log.ToString());
        Assert.Equal(80, Regex.Matches(log.ToString(), "root: ").Count);
    }

    [Fact]
    public void HeldKeyTogglesOnceAndDoesNotMaskAnother()
    {
        SetKeyState(F4, 1);
        Frame(0f);
        // A second frame with F4 still down must not toggle birds again.
        Frame(0f);
        Press(F5);
        Assert.Single(Regex.Matches(log.ToString(), "Birds: "));
        Assert.Contains("Sharks: OFF", log.ToString());
        SetKeyState(F4, 0);
        Frame(0f);
        Press(F4);
        Assert.Contains("Birds: ON", log.ToString());
    }

    [Fact]
    public void UpdateErrorIsLoggedAndNextFrameRuns()
    {
        // An object with a null name makes the update fail, as the log check below expects.
        GameObject unnamed = Spawn(null);
        GameObject bird = Spawn("Bird");
        Press(F4);
        Assert.Contains("Update error: ", log.ToString());
        UnityEngine.Object.Destroy(unnamed);
        Frame(1f);
        // One later frame of a full second hides the bird, so the failure did not stop later
        // updates.
        Assert.False(bird.activeInHierarchy);
    }
}
