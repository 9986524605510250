/*
 * Drives a scene from typed commands and prints what the screen shows. Start resets the engine,
 * the touches and the gyro attitude, installs Scenes.Build as the scene builder, loads the scene
 * and runs one frame. Do parses a command and turns it into a tap, wait, swipe or tilt. Each of
 * these sets Input and then advances one or more frames of FrameTime, and Do then returns Show's
 * report. Show lists visible panels, texts, markers, reachable buttons, clays, the crosshair and
 * new log lines. logShown is shared by Start and Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Plays the host's part: starts a scene, runs frames, turns commands into taps, swipes and phone
// tilts, and shows what the screen shows.
public static class Host
{
    /// <summary>
    /// Every frame the host runs advances by this fixed step, so a command always takes a whole
    /// number of 1/60 s frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    public const string Commands = "Commands: tap BUTTON, wait SECONDS, swipe DX DY, tilt HEADING PITCH, quit";
    /// <summary>
    /// How many Engine.log entries Show has already printed; Start sets it back to 0 so the new
    /// scene's log is shown from its first line.
    /// </summary>
    static int logShown;

    public static void Start(string scene, string level)
    {
        Engine.Reset();
        logShown = 0;
        Input.touches = new Touch[0];
        // Set before the scene loads: GyroAccel.OnEnable takes the attitude's heading as its
        // calibration, so an identity attitude calibrates to heading 0 and a later tilt heading is
        // read as given.
        Input.gyro.attitude = Quaternion.identity;
        Scenes.level = level;
        // Must be set before LoadScene, which builds the scene through it.
        Engine.sceneBuilder = Scenes.Build;
        Engine.LoadScene(scene);
        Engine.Frame(FrameTime);
    }

    public static void Wait(float seconds)
    {
        // Starting at half a frame rounds the frame count to the nearest whole frame and keeps
        // float drift from adding one. For example, wait 0.1 runs t = 0.0083, 0.025, … 0.0917,
        // which is 6 frames, and wait 1 runs 60. Zero or negative seconds run none.
        for (float t = FrameTime / 2; t < seconds; t += FrameTime)
        {
            Engine.Frame(FrameTime);
        }
    }

    // Only a button the player can see and reach can be tapped.
    public static bool Tap(string name)
    {
        // Looks only among reachable buttons, so one that is hidden or under a group that blocks
        // no raycasts is reported as missing. Retry and Menu exist under several panels, and the
        // first reachable one in Engine.sceneObjects order is the one tapped.
        var button = Buttons().FirstOrDefault(b => b.name == name);
        if (button == null)
        {
            return false;
        }
        button.onClick.Invoke();
        Engine.Frame(FrameTime);
        return true;
    }

    // A finger moving over the screen by (dx, dy) pixels, then lifted.
    public static void Swipe(float dx, float dy)
    {
        // The finger moves in ten equal steps and then lifts in an eleventh frame with no
        // movement. For example, swipe 100 0 gives ten Moved touches of (10, 0) and then an Ended
        // touch, after which the touches are cleared and 0.3 s (18 frames) is waited.
        const int steps = 10;
        var delta = new Vector2(dx / steps, dy / steps);
        for (int i = 0; i <= steps; i++)
        {
            var moving = i < steps;
            Input.touches = new[] { new Touch { deltaPosition = moving ? delta : Vector2.zero, phase = moving ? TouchPhase.Moved : TouchPhase.Ended } };
            Engine.Frame(FrameTime);
        }
        Input.touches = new Touch[0];
        Wait(0.3f);
    }

    // The phone's attitude: heading, and pitch above the horizon, in degrees.
    public static void Tilt(float heading, float pitch)
    {
        // GyroAccel reads pitch as the negated x angle. For example, tilt 30 20 sets x to -20,
        // which eulerAngles reports as 340; Signed maps that to -20, negated it is a pitch of 20,
        // and the heading is 30 less the calibration.
        Input.gyro.attitude = Quaternion.Euler(-pitch, heading, 0);
        Engine.Frame(FrameTime);
    }

    public static string Do(string line)
    {
        // Empty entries are dropped, so repeated spaces are fine and extra words are ignored. A
        // blank line, a missing argument or a bad number throws, and the catch below turns that
        // into the command list. quit is not handled here, so it also gets the command list.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "tap":
                    if (!Tap(words[1]))
                    {
                        return "No visible button " + words[1];
                    }
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "swipe":
                    Swipe(Number(words[1]), Number(words[2]));
                    break;
                case "tilt":
                    Tilt(Number(words[1]), Number(words[2]));
                    break;
                default:
                    return Commands;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return Commands;
        }
        return Show();
    }

    static float Number(string word)
    {
        // The invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    public static IEnumerable<Button> Buttons()
    {
        // reach is true, so these are the buttons a tap can reach, not just the ones that are
        // seen.
        return Engine.sceneObjects.Where(o => Visible(o, true)).Select(o => o.GetComponent<Button>()).Where(b => b != null);
    }

    public static bool Visible(GameObject go, bool reach = false)
    {
        if (!go.activeInHierarchy)
        {
            return false;
        }
        // Walks from the object up through every parent. Any CanvasGroup with alpha 0 hides it,
        // and with reach, any group that blocks no raycasts also makes it unreachable.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && (group.alpha <= 0 || (reach && !group.blocksRaycasts)))
            {
                return false;
            }
        }
        return true;
    }

    // Screen points of the clays in flight, from the bottom left; z is the depth.
    public static List<Vector3> Clays()
    {
        // First throws if the scene has no camera, so Show calls this only outside the menu scene.
        var cam = Engine.sceneObjects.Select(o => o.GetComponent<Camera>()).First(c => c != null);
        return Engine.sceneObjects.Where(o => o.activeInHierarchy && o.GetComponent<Rigidbody>() != null)
            .Select(o => cam.WorldToScreenPoint(o.transform.position)).ToList();
    }

    // The crosshair as drawn, in screen points from the bottom left.
    public static Vector2? Crosshair()
    {
        foreach (var (rect, texture) in GUI.drawn)
        {
            if (texture != null && texture.name == "CrossHair")
            {
                // GUI rectangles count y down from the top. For example, with a screen height of
                // 1080, a rect at y 500 with height 80 centres at 1080 - 500 - 40 = 540.
                return new Vector2(rect.x + rect.width / 2, Screen.height - rect.y - rect.height / 2);
            }
        }
        var panel = Engine.sceneObjects.FirstOrDefault(o => o.name == "CrossHair");
        // Falls back to the CrossHair panel, which is drawn at the screen centre when visible.
        return panel != null && Visible(panel) ? new Vector2(Screen.width / 2f, Screen.height / 2f) : (Vector2?)null;
    }

    public static string Markers(string holder)
    {
        var images = Engine.sceneObjects.Where(o => o.transform.parent != null && o.transform.parent.name == holder && Visible(o))
            .Select(o => o.GetComponent<Image>()).Where(i => i != null).Select(i => i.sprite == null ? "-" : i.sprite.name).ToList();
        var runs = new List<string>();
        // Collapses equal neighbours into runs. For example, shell, shell, emptyShell becomes
        // "shell x2, emptyShell", and an image with no sprite counts as "-".
        for (int i = 0; i < images.Count;)
        {
            int n = 1;
            while (i + n < images.Count && images[i + n] == images[i])
            {
                n++;
            }
            runs.Add(n > 1 ? images[i] + " x" + n : images[i]);
            i += n;
        }
        return string.Join(", ", runs);
    }

    public static string Show()
    {
        var visible = Engine.sceneObjects.Where(o => Visible(o)).ToList();
        var screen = new StringBuilder();
        screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "== {0} {1}  t={2:F1}s{3}", Engine.sceneName,
            PersistentData.instance != null ? PersistentData.instance.difficultyLevel : "", Time.time, Time.timeScale == 0 ? "  (paused)" : ""));
        screen.AppendLine("Panels: " + string.Join(", ", visible.Where(o => o.GetComponent<CanvasGroup>() != null).Select(o => o.name)));
        screen.AppendLine("Texts: " + string.Join(" | ", visible.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "")
            .Select(t => t.name + " \"" + t.text.Replace("\r\n", " ") + "\"")));
        foreach (var holder in new[] { "Shells", "Hits" })
        {
            screen.AppendLine(holder + ": " + Markers(holder));
        }
        screen.AppendLine("Buttons: " + string.Join(", ", Buttons().Select(b => b.name)));
        if (Engine.sceneName != "MenuInicial")
        {
            // A clay with z of 0 or less is behind the camera, so its x and y are not shown.
            screen.AppendLine("Clays: " + string.Join(" ", Clays().Select(p => p.z > 0 ? string.Format("({0:F0}, {1:F0})", p.x, p.y) : "(behind)")));
            var cross = Crosshair();
            screen.AppendLine("Crosshair: " + (cross.HasValue ? string.Format("({0:F0}, {1:F0})", cross.Value.x, cross.Value.y) : "hidden"));
        }
        // Prints only the log lines added since the last Show.
        foreach (var line in Engine.log.Skip(logShown))
        {
            screen.AppendLine("Log: " + line);
        }
        logShown = Engine.log.Count;
        // TrimEnd removes the newline after the last line.
        return screen.ToString().TrimEnd();
    }
}
