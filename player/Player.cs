// The console host, standing in for the Unity player: it runs frames and passes typed input to the
// UI as a mouse and keyboard would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ChartAndGraph;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: starts the engine, loads "MainMenu", and passes typed commands to the UI as a mouse
/// and keyboard would, running a frame after each.
/// </summary>
public static class Player
{
    /// <summary>
    /// Length in seconds of every frame the host runs; wait converts its seconds into frames of
    /// this length.
    /// </summary>
    public const float FrameLength = 0.1f;

    // How many of the sound manager's one-shot sounds the last show printed.
    static int s_shownSounds;

    public static void Main()
    {
        Start();
        string line;
        // The quit request is checked before reading, so no further line is taken once a quit is
        // asked for; end of input also stops the loop.
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // Only the message is printed and reading goes on; a command that throws skips the
                // frame step at the end of Command.
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    public static void Start()
    {
        EngineLoop.Reset();
        s_shownSounds = 0;
        // Removing before adding leaves Build attached once even when Start runs again, so a scene
        // is never built twice per load.
        SceneManager.sceneLoaded -= Scenes.Build;
        SceneManager.sceneLoaded += Scenes.Build;
        SceneManager.LoadScene("MainMenu");
        // One frame runs right after the load, so the first command sees a scene that has already
        // had a frame.
        EngineLoop.Step(FrameLength);
    }

    /// <summary>
    /// click NAME, set NAME VALUE (set NAME empties a field), wait SECONDS or show; then a frame runs.
    /// </summary>
    public static void Command(string line)
    {
        // Splits into the verb and everything after it, so names may hold spaces: "set Male Color
        // 255" gives "set" and "Male Color 255".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click":
                Click(Find(rest));
                break;
            case "set":
                // A field's name alone types an empty text.
                GameObject field = Find(rest, false);
                int split = rest.LastIndexOf(' ');
                if (field != null && field.GetComponent<InputField>() != null)
                {
                    Set(field, "");
                }
                else
                {
                    // The value is the text after the last space: "set Lifespan Slider 7" looks up
                    // "Lifespan Slider" and sets it to "7"; with no space, split is -1, so the
                    // name is empty and the whole rest is the value.
                    Set(Find(rest.Substring(0, Math.Max(split, 0))), rest.Substring(split + 1));
                }
                break;
            case "wait":
                // The command's own frame below is the last of them.
                for (int i = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameLength); i > 1; i--)
                {
                    EngineLoop.Step(FrameLength);
                }
                break;
            case "show":
                Console.Write(Show());
                break;
            // A blank line trims to "", splits to a single empty word and still runs a frame.
            case "":
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        // Every command that does not throw ends with one frame, so show prints the screen as it
        // was before its own frame.
        EngineLoop.Step(FrameLength);
    }

    /// <summary>
    /// The first active object named name or, failing that, the first control whose label reads it.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Names win over labels: every root is searched by name before any label pass, so an
        // object named the text anywhere beats a control showing it.
        GameObject found = Find(name, false);
        if (found == null)
        {
            found = Find(name, true);
        }
        if (found == null)
        {
            throw new ArgumentException("nothing on screen is called " + name);
        }
        return found;
    }

    static GameObject Find(string name, bool byLabel)
    {
        // Roots are searched in EngineLoop.Roots order, each depth first, parent before children;
        // the first hit stops the search.
        foreach (Transform root in EngineLoop.Roots)
        {
            GameObject found = Find(root, name, byLabel);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static GameObject Find(Transform t, string name, bool byLabel)
    {
        GameObject go = t.gameObject;
        // An inactive object hides its whole subtree, since its children are not active in the
        // hierarchy either.
        if (!go.activeInHierarchy)
        {
            return null;
        }
        // In the label pass only Selectable controls can match, by the text Label reads from them.
        if (byLabel ? go.GetComponent<Selectable>() != null && Label(go) == name : go.name == name)
        {
            return go;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Find(t.GetChild(i), name, byLabel);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static string Label(GameObject go)
    {
        // The object's own components are searched as well as its children's; a Text is preferred
        // when it also has a TMP_Text, and with neither the label is null and never matches.
        Text text = go.GetComponentInChildren<Text>();
        TMP_Text tmp = go.GetComponentInChildren<TMP_Text>();
        return text != null ? text.text : tmp != null ? tmp.text : null;
    }

    static void Click(GameObject go)
    {
        // The mouse is placed on the object first so handlers that read the pointer position see
        // it there.
        Input.mousePosition = go.transform.position;
        // Pointer-down goes first; for a toggle this is what plays its click sound.
        go.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
        Button button = go.GetComponent<Button>();
        // A non-interactable Button or Toggle is left alone, but the pointer-down and the mouse-up
        // message still go out.
        if (button != null && button.interactable)
        {
            button.onClick.Invoke();
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable)
        {
            toggle.isOn = !toggle.isOn;
        }
        // Sent to every script on the clicked object, which lets collider-based scripts react to
        // the click as well.
        go.SendMessage("OnMouseUpAsButton");
    }

    static void Set(GameObject go, string value)
    {
        InputField field = go.GetComponent<InputField>();
        Slider slider = go.GetComponent<Slider>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        // Checked in this order: an InputField takes any text, a slider only while interactable, a
        // dropdown an option index; a locked slider with no dropdown ends at the throw.
        if (field != null)
        {
            field.text = value;
            // onEndEdit receives field.text read back after the assignment, as if the user had
            // finished typing there.
            field.onEndEdit.Invoke(field.text);
        }
        else if (slider != null && slider.interactable)
        {
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else if (dropdown != null)
        {
            // The value is an option index, not the option's text: "set Window Size 2" picks the
            // third option.
            dropdown.value = int.Parse(value);
        }
        else
        {
            throw new ArgumentException(go.name + " takes no value");
        }
    }

    /// <summary>
    /// The screen as text: a line with the window, the view, the last frame's effects and the
    /// sound, then each active object under its parent, with its UI values, art and position.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.Append("window ").Append(Screen.width).Append('x').Append(Screen.height).Append(Screen.fullScreen ? " full screen" : " windowed");
        if (Camera.main != null)
        {
            screen.Append(", view ").Append(Camera.main.rect);
        }
        // Each blit shows as its shader name and pass, or "copy" when it has no material; these
        // shader names come from the camera that Scenes builds.
        screen.Append(", effects [").AppendJoin(", ", Graphics.blits.Select(b => b.material == null ? "copy" : b.material.shader.name + " pass " + b.pass));
        screen.Append("], volume ").Append(AudioListener.volume);
        if (AudioManager.Instance != null)
        {
            List<AudioClip> played = AudioManager.Instance.audiosource.playedOneShots;
            screen.Append(AudioManager.Instance.audiosource.isPlaying ? ", music on" : ", music off");
            // Only sounds after the last show's count are listed, and the count then moves to the
            // end: with 3 one-shots played and 1 already shown, the 2nd and 3rd are printed and
            // the count becomes 3.
            screen.Append(", sounds [").AppendJoin(", ", played.Skip(s_shownSounds).Select(c => c.name)).Append(']');
            s_shownSounds = played.Count;
        }
        screen.AppendLine();
        foreach (Transform root in EngineLoop.Roots)
        {
            Show(root, 0, screen);
        }
        return screen.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder screen)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
        {
            return;
        }
        // Two spaces of indent per level, so each object sits under its parent.
        screen.Append(' ', depth * 2).Append(go.name);
        Text text = go.GetComponent<Text>();
        TMP_Text tmp = go.GetComponent<TMP_Text>();
        InputField field = go.GetComponent<InputField>();
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        DuckController duck = go.GetComponent<DuckController>();
        if (text != null || tmp != null)
        {
            // As in Label, a Text is preferred to a TMP_Text on the same object.
            screen.Append(" \"").Append(text != null ? text.text : tmp.text).Append('"');
        }
        if (field != null)
        {
            screen.Append(" [").Append(field.text).Append(']');
        }
        if (slider != null)
        {
            screen.Append(" <").Append(slider.value).Append(slider.interactable ? ">" : "> locked");
        }
        if (toggle != null)
        {
            screen.Append(toggle.isOn ? " [x]" : " [ ]");
        }
        if (dropdown != null)
        {
            screen.Append(" <").Append(dropdown.options[dropdown.value].text).Append('>');
        }
        if (duck != null)
        {
            screen.Append(" (").Append(duck.m_isFemale ? "female, " : "male, ").Append(duck.m_location).Append(", life ").Append(duck.m_life).Append(')');
        }
        Image image = go.GetComponent<Image>();
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        // An Image's sprite is preferred to a SpriteRenderer's.
        Sprite sprite = image != null ? image.sprite : renderer != null ? renderer.sprite : null;
        if (sprite != null)
        {
            screen.Append(" sprite ").Append(sprite.name);
        }
        Graphic graphic = go.GetComponent<Graphic>();
        Color? color = graphic != null ? graphic.color : renderer != null ? renderer.color : null;
        // The color is printed only when it is not opaque white, so default colors stay quiet and
        // tints or alpha changes show.
        if (color.HasValue && !color.Value.Equals(new Color(1f, 1f, 1f)))
        {
            screen.Append(' ').Append(color.Value);
        }
        // Objects at the world origin print no position.
        if (t.position.magnitude > 0f)
        {
            screen.Append(" at ").Append(t.position);
        }
        // The star marks the control that Selectable.currentSelected holds.
        if (go.GetComponent<Selectable>() != null && Selectable.currentSelected == go.GetComponent<Selectable>())
        {
            screen.Append(" *");
        }
        screen.AppendLine();
        GraphChart graph = go.GetComponent<GraphChart>();
        if (graph != null)
        {
            // Each shown category of a chart gets its own line, one level deeper than the chart,
            // as its points in x,y pairs.
            foreach (var category in graph.DataSource.Shown)
            {
                screen.Append(' ', depth * 2 + 2).Append(category.Key).Append(':');
                category.Value.ForEach(p => screen.Append(' ').Append(p.x).Append(',').Append(p.y));
                screen.AppendLine();
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1, screen);
        }
    }
}
