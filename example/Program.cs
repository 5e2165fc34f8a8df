// The host: does Unity's part for the game's scripts. It builds the scenes (Scenes.cs), starts with
// Game_Menu and turns typed lines into what a player's finger, the device and the physics would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Echoes each input line after "&gt; " so a transcript shows every command above the output it
    /// caused.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        // Application.hasQuit is tested before the next read, so once a command calls Quit no
        // further line is read; the loop also ends at end of input (null) or on a line that trims
        // to "quit".
        while (!Application.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
    }

    /// <summary>
    /// Registers the scenes and loads the first one of the build.
    /// </summary>
    public static void Start()
    {
        // Register runs first, so the builders for Game_Menu and the four levels are added before
        // any scene is asked for by name.
        Scenes.Register();
        SceneManager.LoadScene("Game_Menu");
        // One frame runs before the first command is read, as Run does after every command.
        Engine.Frame();
    }

    /// <summary>
    /// Carries out one command, then the game runs a frame (or, for wait, that many seconds of them).
    /// </summary>
    public static void Run(string line)
    {
        // Spaces separate words and empty entries are dropped, so "slide  Sensitivity 40" gives
        // verb "slide", name "Sensitivity" and number 40; the invariant culture makes "0.5" parse
        // the same on every locale.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.FirstOrDefault() ?? "", name = words.Length > 1 ? words[1] : "";
        float number = 0;
        bool hasNumber = words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        // Every command, including an unknown one or an empty line, is followed by one frame; only
        // wait changes the count.
        int frames = 1;

        switch (verb)
        {
            // The guard needs a button registered by the loaded scene whose object is active in
            // the hierarchy; a name that fails it matches no later case and reaches default.
            case "tap" when Scenes.Buttons.TryGetValue(name, out var button) && button.obj.activeInHierarchy:
                button.click();
                break;
            case "down":
            case "up":
                GameObject pressed = Find(name);
                if (pressed == null)
                {
                    goto default;
                }
                // Both handler calls are optional, and a registered trigger also runs, getting
                // true on down and false on up.
                if (verb == "down") pressed.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
                else pressed.GetComponent<IPointerUpHandler>()?.OnPointerUp(new PointerEventData());
                if (Scenes.Triggers.TryGetValue(name, out var trigger)) trigger(verb == "down");
                break;
            // All guards must hold (a numeric third word, an active object with a Slider, and a
            // registered call), so "slide Fuel 40" reaches default; the value is set before the
            // call so the callback reads the new value.
            case "slide" when hasNumber && Find(name)?.GetComponent<Slider>() is Slider slider && Scenes.Sliders.TryGetValue(name, out var changed):
                slider.value = number;
                changed();
                break;
            // Only the x axis is set: "tilt -0.3" gives (-0.3, 0, 0).
            case "tilt" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float x):
                Input.acceleration = new Vector3(x, 0, 0);
                break;
            case "touch" when words.Length > 2 && Find(name)?.GetComponent<Collider>() is Collider a && Find(words[2])?.GetComponent<Collider>() is Collider b:
                Engine.Touch(a.gameObject, b.gameObject);
                break;
            case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                // Seconds become whole frames: with a deltaTime of 0.02, "wait 1.5" gives 75
                // frames, and "wait 0" gives 0, so no frame runs.
                frames = (int)Math.Round(seconds / Time.deltaTime);
                break;
            case "":
                break;
            case "show":
                foreach (GameObject root in Engine.Roots)
                {
                    Show(root, "");
                }
                break;
            default:
                Console.WriteLine("No such command, button or object on the screen: " + line);
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The first active object of that name, else the first that carries that tag.
    /// </summary>
    public static GameObject Find(string nameOrTag)
    {
        // The active objects are listed once so both searches see the same set; a name match wins
        // over a tag match.
        List<GameObject> active = Engine.Active().ToList();
        return active.FirstOrDefault(o => o.name == nameOrTag) ?? active.FirstOrDefault(o => o.tag == nameOrTag);
    }

    static void Show(GameObject obj, string indent)
    {
        // activeSelf is tested, so an inactive object hides its whole subtree.
        if (!obj.activeSelf)
        {
            return;
        }
        string line = indent + obj.name;
        // Text alpha is printed only when it is below 1.
        if (obj.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"" + (text.color.a < 1 ? " " + text.color : "");
        if (obj.GetComponent<Slider>() is Slider slider) line += " value " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
        if (obj.GetComponent<Image>() is Image image) line += " " + image.color;
        if (obj.GetComponent<ColorizeGame>() is ColorizeGame tunnel) line += " material " + tunnel.material.color;
        if (obj.GetComponent<Animator>() is Animator animator) line += " state " + animator.state + " speed " + animator.speed.ToString("0.##", CultureInfo.InvariantCulture);
        // Tag and z angle are printed only for a tagged or z-rotated object.
        if (obj.tag != "Untagged" || obj.transform.localRotation.z != 0) line += " [" + obj.tag + " at " + Math.Round(obj.transform.eulerAngles.z) + "°]";
        Console.WriteLine(line);
        foreach (Transform child in obj.transform)
        {
            // Each level of depth adds two spaces of indent.
            Show(child.gameObject, indent + "  ");
        }
    }
}
