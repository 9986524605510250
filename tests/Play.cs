using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes as a player would: taps, waits, and turns the phone toward the clay
// the screen shows.
static class Play
{
    static float heading, pitch;

    public static void Start(string scene, string level = "Bronze", string prefs = "showTut=1\n")
    {
        var path = Path.Combine(Path.GetTempPath(), "clay-tests.prefs");
        File.WriteAllText(path, prefs);
        PlayerPrefs.path = path;
        // The gyro kit keeps its amplifiers in statics, as a previous game left them.
        MSP_Input.GyroAccel.SetGyroPitchAmplifier(1);
        MSP_Input.GyroAccel.SetGyroHeadingAmplifier(1);
        UnityEngine.Random.InitState(7);
        heading = pitch = 0;
        Host.Start(scene, level);
    }

    public static GameManager Game { get { return GameManager.instance; } }

    public static T Find<T>(string name) where T : Component
    {
        return Engine.sceneObjects.First(o => o.name == name).GetComponent<T>();
    }

    public static bool Shows(string name)
    {
        return Engine.sceneObjects.Any(o => o.name == name && Host.Visible(o));
    }

    public static void Tap(string button)
    {
        Assert.True(Host.Tap(button), "no visible button " + button);
    }

    public static void Tilt(float toHeading, float toPitch)
    {
        heading = toHeading;
        pitch = toPitch;
        Host.Tilt(heading, pitch);
    }

    // Turns the phone until the crosshair sits on the clay nearest to it, leading it by its last
    // frame's move; false when no clay is in sight.
    public static bool Aim()
    {
        float tanHalf = (float)Math.Tan(Math.PI / 6), lastHeading = float.NaN, lastPitch = 0;
        for (int i = 0; i < 30; i++)
        {
            var cross = Host.Crosshair().Value;
            var seen = Host.Clays().Where(c => c.z > 0).OrderBy(c => Math.Abs(c.x - cross.x) + Math.Abs(c.y - cross.y)).ToList();
            if (seen.Count == 0)
            {
                return false;
            }
            float dx = seen[0].x - cross.x, dy = seen[0].y - cross.y;
            if (Math.Abs(dx) < 4 && Math.Abs(dy) < 4)
            {
                return true;
            }
            float clayHeading = heading + (float)Math.Atan(dx / (Screen.height / 2f) * tanHalf) * Mathf.Rad2Deg;
            float clayPitch = pitch + (float)Math.Atan(dy / (Screen.height / 2f) * tanHalf) * Mathf.Rad2Deg;
            bool lead = !float.IsNaN(lastHeading);
            Tilt(clayHeading + (lead ? clayHeading - lastHeading : 0), clayPitch + (lead ? clayPitch - lastPitch : 0));
            lastHeading = clayHeading;
            lastPitch = clayPitch;
        }
        return false;
    }

    public static float Signed(float angle)
    {
        return Mathf.Repeat(angle + 180, 360) - 180;
    }

    // Calls a throw, waits for it to rise, and breaks it with the first barrel.
    public static void CallAndHit(float rise = 0.6f)
    {
        Tap("Call");
        Host.Wait(rise);
        Assert.True(Aim(), "no clay in sight");
        Tap("Shoot");
    }

    // Calls a throw and lets it land.
    public static void CallAndMiss()
    {
        Tap("Call");
        Host.Wait(4);
    }

    public static string Text(string name)
    {
        return Find<Text>(name).text;
    }

    public static bool Logged(string text)
    {
        return Engine.log.Any(l => l.Contains(text));
    }
}
