// The start: runs the game on the engine stand-in, frames of 1/60 s driven by commands read from standard input,
// and prints one status line after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EvbeVan.GGJ2018Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Invariant culture makes float.TryParse in Run and every "0.00" format in Status use a
        // dot, so "click 1.5 2" reads the same on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadSceneAsync("Splash");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped because Run indexes words[0], which would throw on a line
            // that splits into no words.
            if (line.Trim().Length == 0)
                continue;
            // Only a command that Run accepts advances frames and prints a status line; a rejected
            // one changes nothing.
            if (Run(line))
                Console.WriteLine(Status());
            else
                Console.Error.WriteLine("Cannot read: " + line);
        }
    }

    /// <summary>Runs one command: wait N, hold NAME... N, click X Y, or button N. False when it cannot be read.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] names = { "Left", "Right", "Jump", "Escape", "Mouse0", "Mouse1" };
        switch (words[0])
        {
            // "wait 30" runs 30 frames, half a second of game time; zero or a negative count runs
            // none but still releases input and prints status.
            case "wait" when words.Length == 2 && int.TryParse(words[1], out int frames):
                Frames(frames);
                return true;
            // The last word is the frame count and the words between are names, so "hold Right
            // Jump 10" holds both for 10 frames; one unknown name rejects the whole command.
            case "hold" when words.Length > 2 && int.TryParse(words[^1], out int frames) && words[1..^1].All(names.Contains):
                Input.held.UnionWith(words[1..^1]);
                Frames(frames);
                return true;
            case "click" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
                Input.mousePosition = new Vector3(x, y, 0f);
                Input.held.Add("Mouse0");
                Frames(1);
                return true;
            case "button" when words.Length == 2 && int.TryParse(words[1], out int index):
                Button(index);
                Frames(1);
                return true;
        }
        return false;
    }

    static void Frames(int count)
    {
        for (int a = 0; a < count; a++)
            Engine.Frame(1f / 60f);
        // Releasing after the last frame ends the hold and clears the stub's record of the
        // previous frame, so the next hold of the same name can register as a new press for
        // GetButtonDown.
        Input.ReleaseAll();
    }

    /// <summary>The active panel's button, unless hidden or under the transition overlay, calls ButtonCallback as its UI button does.</summary>
    static void Button(int index)
    {
        PanelsController panels = GenericSingleton<PanelsController>.instance;
        // No PanelsController exists during the splash, and presses are dropped while a transition
        // runs.
        if (panels == null || GenericSingleton<TransitionScript>.instance.isTransitioning)
            return;
        // A panel qualifies only if it is active and its child at that index is active; on the
        // menu, "button 1" is the Continue child and does nothing while it is hidden.
        foreach (Transform panel in Children(panels.transform).Where(p => p.gameObject.activeSelf && p.childCount > index && p.GetChild(index).gameObject.activeSelf))
        {
            panel.GetComponent<MenuController>()?.ButtonCallback(index);
            panel.GetComponent<FinishController>()?.ButtonCallback(index);
        }
    }

    /// <summary>The status line: key=value pairs of what the player sees.</summary>
    public static string Status()
    {
        var status = new List<string> { "t=" + Time.time.ToString("0.00"), "scene=" + SceneManager.current };
        PanelsController panels = GenericSingleton<PanelsController>.instance;
        // Before GameScene there are no panels, so only the splash's fade alpha is shown; with no
        // CanvasGroup it prints "alpha=" with nothing after it.
        if (panels == null)
        {
            status.Add("alpha=" + Object.FindObjectsOfType<CanvasGroup>().Select(g => g.alpha.ToString("0.00")).FirstOrDefault());
            return string.Join(" ", status);
        }
        Transform[] panel = Children(panels.transform).ToArray();
        var gameplay = panel[1].GetComponent<GameplayController>();
        Color bg = Camera.main.backgroundColor;
        // No active panel gives -1, printed as "panel=-1"; with several active, the first is
        // named.
        status.Add("panel=" + (Panels)Array.FindIndex(panel, p => p.gameObject.activeSelf));
        // Each channel is scaled to 0–255, rounded and written as two hex digits; the colour
        // GameScene sets prints "bg=#B7C3D3FF".
        status.Add("bg=#" + string.Concat(new[] { bg.r, bg.g, bg.b, bg.a }.Select(c => ((int)Math.Round(c * 255)).ToString("X2"))));
        status.Add("transition=" + (GenericSingleton<TransitionScript>.instance.isTransitioning ? "yes" : "no"));
        status.Add("continue=" + (panel[0].GetChild(1).gameObject.activeSelf ? "shown" : "hidden"));
        status.Add("level=\"" + Get<TextMeshProUGUI>(gameplay, "m_LevelText").text + "\"");
        status.Add("left=" + Get<TextMeshProUGUI>(gameplay, "m_MessagesLeftText").text);
        status.Add("reception=" + Get<Image>(gameplay, "m_ReceptionBar").fillAmount.ToString("0.00"));
        status.Add("lacking=" + (Get<Image>(gameplay, "m_LackingSignal").enabled ? "yes" : "no"));
        // The warning text is shown only while its group is visible (alpha above zero); otherwise
        // the quotes are empty.
        status.Add("warning=\"" + (Get<CanvasGroup>(gameplay, "m_WarningGroup").alpha > 0f ? Get<TextMeshProUGUI>(gameplay, "m_WarningText").text : "") + "\"");
        int unit = Get<int>(gameplay, "m_CurrentPhoneUnitIndex");
        status.Add("unit=" + unit);
        // ElementAtOrDefault gives null for an index past the units, and then pos and vel print
        // "-".
        PhoneUnitScript selected = gameplay.CurrentPhoneUnits.ElementAtOrDefault(unit);
        status.Add("pos=" + (selected == null ? "-" : Format(selected.transform.position)));
        status.Add("vel=" + (selected == null ? "-" : Format(selected.GetComponent<Rigidbody2D>().velocity)));
        foreach (TransmissionObject transmission in Object.FindObjectsOfType<TransmissionObject>())
            status.Add(transmission.gameObject.name + "=" + Format(transmission.transform.position) + "/" + (transmission.IsLocked ? "locked" : "open"));
        foreach (BluetoothObject bluetooth in Object.FindObjectsOfType<BluetoothObject>())
            status.Add("door=" + Format(Get<Transform>(bluetooth, "m_DoorTransform").position));
        // GameScene builds a single AudioSource, the GameController's sound source.
        AudioSource source = Object.FindObjectsOfType<AudioSource>().First();
        status.Add("sounds=" + Sounds(source.played));
        // Clearing makes each line report only the sounds played since the previous status.
        source.played.Clear();
        return string.Join(" ", status);
    }

    /// <summary>The clips' names in order, a clip repeated in a row as NAME*COUNT.</summary>
    static string Sounds(List<AudioClip> played)
    {
        var runs = new List<string>();
        for (int a = 0, b; a < played.Count; a = b)
        {
            for (b = a + 1; b < played.Count && played[b].name == played[a].name; b++) { }
            // For example UnitJump, UnitJump, UnitJump, SwapUnit gives "UnitJump*3,SwapUnit"; an
            // empty list gives an empty string.
            runs.Add(b - a > 1 ? played[a].name + "*" + (b - a) : played[a].name);
        }
        return string.Join(",", runs);
    }

    /// <summary>The panels: the children but the last, the transition overlay, as PanelsController.ResetPanels takes them.</summary>
    static IEnumerable<Transform> Children(Transform parent) { return Enumerable.Range(0, parent.childCount - 1).Select(parent.GetChild); }

    static string Format(Vector2 v) { return v.x.ToString("0.00") + "," + v.y.ToString("0.00"); }

    /// <summary>
    /// Only non-public instance fields are searched, and the value is cast, so an int field must be
    /// read as int.
    /// </summary>
    static T Get<T>(object target, string field) { return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target); }
}
