// The start: stands in for the Unity engine loading the game's scenes. It registers the three scenes
// (built in code in Scenes.cs), loads MainMenu and runs frames and input as typed commands ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SA.Android.Firebase.Messaging;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public static partial class Launcher
{
    /// <summary>
    /// Registers the three scene builders under the names LoadScene uses, points PlayerPrefs at
    /// prefsPath and seeds UnityEngine.Random, so the same seed with the same commands replays the
    /// same random draws. MainMenu then loads and one frame runs before Program reads the first
    /// command.
    /// </summary>
    public static void Boot(string prefsPath, int seed)
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("CharacterSelection", CharacterSelection);
        EngineHost.RegisterScene("GameScene", GameScene);
        EngineHost.PlayerPrefsPath = prefsPath;
        Random.InitState(seed);
        // A new start is a new process: no push listener is left from an earlier boot.
        AN_FirebaseMessaging.OnFbMessageReceived.RemoveAllListeners();
        EngineHost.LoadScene("MainMenu");
        EngineHost.Frame();
    }

    /// <summary>
    /// Runs one typed command. The first word picks the case. Single-argument commands take the
    /// rest whole, so object names may contain spaces; the others split it on spaces. A missing
    /// argument or a bad number throws, and the catch below logs it, so the read loop in Program
    /// goes on.
    /// </summary>
    public static void Execute(string line)
    {
        // A count of 2 keeps all after the first space together: "type NameField Bob Smith" gives
        // cmd "type" and rest "NameField Bob Smith".
        string[] words = line.Trim().Split(' ', 2);
        string cmd = words[0], rest = words.Length > 1 ? words[1] : "";
        // For that line args is ["NameField", "Bob", "Smith"]; an empty rest still gives one empty
        // string, not an empty array.
        string[] args = rest.Split(' ');
        try
        {
            switch (cmd)
            {
                // A blank or all-space line trims to an empty command and does nothing.
                case "":
                    break;
                case "press":
                    // Find prints why and returns null when no active object of that name has a
                    // Button, so both checks below skip it.
                    Button button = Find<Button>(rest);
                    if (button && !button.interactable)
                        Console.WriteLine(rest + " is not interactable");
                    else if (button)
                        button.onClick.Invoke();
                    break;
                case "type":
                    InputField field = Find<InputField>(args[0]);
                    if (field)
                    {
                        // The text is all after the name and its space, inner spaces kept: in the
                        // example Substring(10) gives "Bob Smith". A name alone clears the field.
                        field.text = args.Length > 1 ? rest.Substring(args[0].Length + 1) : "";
                        // Raised by hand because listeners such as MainMenu's NameChanged hang on
                        // onEndEdit, not on the text changing.
                        field.onEndEdit.Invoke(field.text);
                    }
                    break;
                case "drag":
                    Transform dragged = Find<Transform>(args[0]);
                    if (dragged)
                    {
                        // Presses before dragging because VirtualJoystick measures a drag from its
                        // press position; the direction then holds until a release command.
                        EngineHost.PointerDown(dragged.gameObject);
                        EngineHost.Drag(dragged.gameObject, new Vector2(Number(args[1]), Number(args[2])));
                    }
                    break;
                case "release":
                    Transform released = Find<Transform>(rest);
                    if (released)
                        EngineHost.PointerUp(released.gameObject);
                    break;
                case "tap":
                    EngineHost.PressMouse(new Vector2(Number(args[0]), Number(args[1])));
                    break;
                case "key":
                    // Key names match KeyCode members ignoring case, so "key escape" works; an
                    // unknown name throws and is logged.
                    EngineHost.PressKey(Enum.Parse<KeyCode>(rest, true));
                    break;
                case "wait":
                    EngineHost.Run(Number(rest));
                    break;
                case "show":
                    Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
                    // Only objects active in the hierarchy are listed; an object with more than
                    // one of the three text components prints a line for each.
                    foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy))
                    {
                        if (go.GetComponent<Text>())
                            Console.WriteLine("  " + go.name + ": " + go.GetComponent<Text>().text.Replace("\n", " / "));
                        if (go.GetComponent<InputField>())
                            Console.WriteLine("  " + go.name + ": " + go.GetComponent<InputField>().text);
                        if (go.GetComponent<TextMesh>())
                            Console.WriteLine("  " + go.name + ": " + go.GetComponent<TextMesh>().text);
                    }
                    break;
                case "message":
                    // Split at the first '|' only, so a body may contain '|'; with no '|' the body
                    // is empty.
                    string[] parts = rest.Split('|', 2);
                    AN_RemoteMessage message = new AN_RemoteMessage();
                    message.Notification = new AN_RemoteMessage.AN_Notification { Title = parts[0], Body = parts.Length > 1 ? parts[1] : "" };
                    // Raises the same event a real push would, reaching whatever listeners were
                    // added since Boot cleared them.
                    AN_FirebaseMessaging.OnFbMessageReceived.Invoke(message);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: press <object>, type <object> <text>, drag <object> <dx> <dy>, release <object>, tap <x> <y>, key <KeyCode>, wait <seconds>, show, message <title>|<body>, quit");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    static float Number(string s)
    {
        // Invariant culture makes '.' the decimal point on any machine locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // The live object of that name with a T, an active one first; says why when there is none.
    static T Find<T>(string name) where T : Component
    {
        List<GameObject> named = EngineHost.Objects.Where(o => o.name == name).ToList();
        // An active object wins over an inactive one of the same name; an inactive one is kept
        // only to report that it is not active.
        GameObject go = named.FirstOrDefault(o => o.activeInHierarchy) ?? named.FirstOrDefault();
        if (go == null)
            Console.WriteLine("no object " + name);
        else if (!go.activeInHierarchy)
            Console.WriteLine(name + " is not active");
        else if (!go.GetComponent<T>())
            Console.WriteLine(name + " has no " + typeof(T).Name);
        else
            return go.GetComponent<T>();
        return null;
    }

    /// <summary>
    /// Parents without keeping world position (SetParent's false), so localPosition is relative to
    /// the parent; a null parent leaves the object at the scene root. Components are added in the
    /// order listed.
    /// </summary>
    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        GameObject go = new GameObject(name);
        if (parent)
            go.transform.SetParent(parent, false);
        foreach (Type comp in comps)
            go.AddComponent(comp);
        return go;
    }

    /// <summary>
    /// Adds T after the listed components and returns it, so callers can set its fields at once.
    /// </summary>
    static T Add<T>(string name, Transform parent, params Type[] comps) where T : Component
    {
        return Obj(name, parent, comps).AddComponent<T>();
    }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static SphereCollider Sphere(GameObject go, float radius)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        // Every sphere made here is a trigger; Box leaves the choice to its caller.
        c.isTrigger = true;
        c.radius = radius;
        return c;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.isTrigger = trigger;
        c.size = size;
        return c;
    }

    static List<AudioClip> Clips(int count)
    {
        return Enumerable.Range(0, count).Select(i => new AudioClip()).ToList();
    }

    // A UI object: its screen rect is centred at its parent's centre + (x, y).
    static RectTransform UI(string name, Transform parent, float x = 0, float y = 0)
    {
        RectTransform rt = Obj(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        // Every UI object starts 160 by 60; the doors and the joystick set their own sizeDelta
        // afterwards.
        rt.sizeDelta = new Vector2(160, 60);
        return rt;
    }

    static Text TextObj(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image ImageObj(string name, Transform parent)
    {
        return UI(name, parent).gameObject.AddComponent<Image>();
    }

    static Button ButtonObj(string name, Transform parent, UnityAction onClick)
    {
        Button b = ImageObj(name, parent).gameObject.AddComponent<Button>();
        // A null onClick adds no listener, for buttons whose handler lives on a component added
        // after the button.
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }
}
