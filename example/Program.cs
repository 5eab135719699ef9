// The start: plays the engine's part. It builds the scenes (Scenes.cs), runs the frames at 1/30 s
// and turns typed commands into the player's input, one command a line from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads standard input one line at a time and hands each line to a single Session. The loop ends
/// at end of input or once Execute returns false.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The PLAYERPREFS environment variable chooses the prefs file. Without it, "game.prefs" is
        // used, relative to the working directory.
        Session session = new Session(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "game.prefs");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // Execute returns false after "quit", or once a command's frames have set
                // Application.quitRequested. The loop then stops reading, even if lines remain.
                if (!session.Execute(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                // A failing command is reported and the next line is still read. The session keeps
                // whatever state the command reached. For example, "drag 5" has no second number,
                // so d[1] throws and the exception is printed here.
                Console.WriteLine("exception: " + e);
            }
        }
    }
}

/// <summary>One run of the game, from the Menu's load to quit.</summary>
public class Session
{
    /// <summary>
    /// The single map data asset for the run. Scenes.Register receives this same instance, so every
    /// scene builder and wired component shares it.
    /// </summary>
    public readonly MapKookyItemData Data;

    /// <summary>
    /// The order matters. Engine and input state are reset and the prefs path is set before any
    /// scene is built, and the scenes are registered before "Menu" is loaded by name. The single
    /// RunFrame lets the Menu's first frame run before the first command arrives.
    /// </summary>
    public Session(string prefsPath)
    {
        Engine.Reset();
        Application.quitRequested = false;
        EventSystem.pointerOverUI = false;
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        PlayerPrefs.path = prefsPath;
        Data = Scenes.LoadData();
        Scenes.Register(Data);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.RunFrame();
    }

    /// <summary>Carries out one command; false once the run has ended.</summary>
    public bool Execute(string line)
    {
        // The first word is the command and the trimmed remainder is the argument. For example, "
        // click  Start " becomes command "click" and argument "Start".
        line = line.Trim();
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
        // Blank lines and lines starting with "#" are skipped with no echo and no frame, and the
        // run continues.
        if (command.Length == 0 || command.StartsWith("#"))
        {
            return true;
        }
        // Each command is echoed with "> ", so its output in the log follows the command that
        // caused it.
        Console.WriteLine("> " + line);
        switch (command)
        {
            case "click":
                WithObject(argument, Click);
                break;
            case "tap":
                // A bare "tap" presses at the current mouse position, and no object receives
                // OnMouseDown or OnMouseUp.
                if (argument.Length == 0)
                {
                    Press(null);
                }
                else
                {
                    WithObject(argument, Press);
                }
                break;
            case "hover":
                WithObject(argument, o => Hover(o, true));
                break;
            case "leave":
                WithObject(argument, o => Hover(o, false));
                break;
            case "drag":
                // "drag" needs two numbers, dx and dy, in screen pixels. RemoveEmptyEntries lets
                // extra spaces between them pass.
                string[] d = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Drag(Number(d[0]), Number(d[1]));
                break;
            case "scroll":
                // The wheel value is set before the frame runs, so that frame sees it.
                Input.scrollWheel = Number(argument);
                Engine.RunFrame();
                break;
            case "pinch":
                Pinch(Number(argument));
                break;
            case "key":
                Input.keysHeld.Add(argument);
                Engine.RunFrame();
                break;
            case "wait":
                // Seconds become whole frames by rounding seconds / FrameTime. At 1/30 s, "wait 1"
                // runs 30 frames, and "wait 0.01" rounds 0.3 down to 0 frames. The loop stops
                // early once quit is requested.
                for (int i = (int)Math.Round(Number(argument) / Engine.FrameTime); i > 0 && !Application.quitRequested; i--)
                {
                    Engine.RunFrame();
                }
                break;
            case "show":
                Show();
                break;
            case "inspect":
                WithObject(argument, Inspect);
                break;
            case "prefs":
                foreach (KeyValuePair<string, string> pref in PlayerPrefs.All)
                {
                    Console.WriteLine(pref.Key + " = " + pref.Value);
                }
                break;
            case "seed":
                // The number is parsed as a float and then truncated, so "seed 3.9" seeds with 3.
                UnityEngine.Random.InitState((int)Number(argument));
                break;
            case "quit":
                // "quit" ends the run at once, without running another frame.
                return false;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
        // Every other command, unknown ones included, ends the run only if its frames requested
        // quit.
        return !Application.quitRequested;
    }

    static float Number(string text)
    {
        // Invariant culture makes "0.5" parse the same on every locale. Text that is not a number
        // throws FormatException, which Main reports.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void WithObject(string name, Action<GameObject> action)
    {
        // Objects are looked up by name. An unknown name prints a message, runs no action and
        // advances no frame.
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("no object named " + name);
            return;
        }
        action(target);
    }

    static bool IsUi(GameObject target)
    {
        // UI objects are recognised by their RectTransform, which every element made through
        // Scenes.Ui has.
        return target.transform is RectTransform;
    }

    /// <summary>
    /// UI positions are already screen pixels. World positions are mapped through the orthographic
    /// main camera. For example, with a screen height of 1080 and orthographicSize 5, pixelsPerUnit
    /// is 108. An object 2 units right of and 1 unit above the camera then lands at (width/2 + 216,
    /// 540 + 108).
    /// </summary>
    static Vector3 ScreenPoint(GameObject target)
    {
        if (IsUi(target))
        {
            return target.transform.position;
        }
        Camera camera = Camera.main;
        float pixelsPerUnit = Screen.height / (2f * camera.orthographicSize);
        Vector3 offset = target.transform.position - camera.transform.position;
        return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, 0f);
    }

    /// <summary>The UI element that takes raycasts at the point and is drawn last.</summary>
    static GameObject HitUi(Vector3 point)
    {
        // Roots and their children are walked depth-first, and each later match overwrites the
        // earlier one. The result is the last qualifying element in tree order, so children beat
        // their parents and later siblings beat earlier ones.
        GameObject hit = null;
        foreach (GameObject root in Engine.Roots)
        {
            Visit(root, point, true, ref hit);
        }
        return hit;
    }

    static void Visit(GameObject target, Vector3 point, bool blocks, ref GameObject hit)
    {
        // An inactive object hides its whole subtree, including children that are themselves
        // active.
        if (!target.activeSelf)
        {
            return;
        }
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        // Once an ancestor's CanvasGroup stops blocking raycasts, blocks stays false for every
        // descendant, even those with their own blocking group.
        blocks = blocks && (group == null || group.blocksRaycasts);
        Graphic graphic = target.GetComponent<Graphic>();
        // The element must have an enabled Graphic that is a raycast target, and the point must
        // fall inside a box of sizeDelta centred on its position. For example, 300x100 at (960,
        // 240) accepts x from 810 to 1110 and y from 190 to 290. A zero width or height never
        // hits.
        if (blocks && graphic != null && graphic.enabled && graphic.raycastTarget && target.transform is RectTransform rect
            && Math.Abs(point.x - rect.position.x) <= rect.sizeDelta.x / 2f && Math.Abs(point.y - rect.position.y) <= rect.sizeDelta.y / 2f
            && rect.sizeDelta.x > 0f && rect.sizeDelta.y > 0f)
        {
            hit = target;
        }
        foreach (Transform child in target.transform)
        {
            Visit(child.gameObject, point, blocks, ref hit);
        }
    }

    /// <summary>
    /// Walks from the hit object up through its parents and returns the first component of type T.
    /// A null hit yields null.
    /// </summary>
    static T Handler<T>(GameObject hit) where T : class
    {
        for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
        {
            T handler = t.GetComponent<T>();
            if (handler != null)
            {
                return handler;
            }
        }
        return null;
    }

    /// <summary>
    /// Prints "nothing" when no element is hit. It stays silent when the hit is the target or one
    /// of its descendants, and otherwise names the element that covers the target.
    /// </summary>
    static void ReportHit(GameObject target, GameObject hit)
    {
        if (hit == null)
        {
            Console.WriteLine("nothing");
            return;
        }
        for (Transform t = hit.transform; t != null; t = t.parent)
        {
            if (t.gameObject == target)
            {
                return;
            }
        }
        Console.WriteLine("hit " + hit.name);
    }

    /// <summary>
    /// The click is aimed at the target's position, but it is delivered to whatever HitUi finds
    /// there, so a covering element takes the pointer events and any Button click instead of the
    /// target.
    /// </summary>
    static void Click(GameObject target)
    {
        Vector3 point = target.transform.position;
        GameObject hit = HitUi(point);
        ReportHit(target, hit);
        PointerEventData data = new PointerEventData(EventSystem.current) { position = point };
        Input.mousePosition = point;
        // pointerOverUI is true across both frames only when something was hit, and it is cleared
        // after the release frame.
        EventSystem.pointerOverUI = hit != null;
        Input.mousePressed = true;
        Input.mouseHeld = true;
        Handler<IPointerDownHandler>(hit)?.OnPointerDown(data);
        Engine.RunFrame();
        Input.mouseReleased = true;
        Input.mouseHeld = false;
        Handler<IPointerUpHandler>(hit)?.OnPointerUp(data);
        Button button = Handler<Button>(hit);
        // A Button fires only if the component is enabled and no CanvasGroup from it up to the
        // root has interactable turned off.
        if (button != null && button.enabled && Interactable(button.transform))
        {
            button.onClick.Invoke();
        }
        Engine.RunFrame();
        EventSystem.pointerOverUI = false;
    }

    /// <summary>
    /// Checks the transform itself and every ancestor. A single CanvasGroup with interactable false
    /// anywhere on that path blocks the click.
    /// </summary>
    static bool Interactable(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.interactable)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>A press and release in the world; the target gets OnMouseDown and OnMouseUp.</summary>
    static void Press(GameObject target)
    {
        // A null target leaves the mouse where it was.
        if (target != null)
        {
            Input.mousePosition = ScreenPoint(target);
        }
        // The target receives the messages only if it is active in the hierarchy and either has no
        // Rigidbody2D or has one that is simulated. The press and release frames run either way.
        bool receives = target != null && target.activeInHierarchy && (target.GetComponent<Rigidbody2D>() == null || target.GetComponent<Rigidbody2D>().simulated);
        Input.mousePressed = true;
        Input.mouseHeld = true;
        if (receives)
        {
            // The down message is sent with the press flags already set, before the press frame.
            // The up message follows the release flags, before the final frame.
            target.SendMessage("OnMouseDown");
        }
        Engine.RunFrame();
        Input.mouseReleased = true;
        Input.mouseHeld = false;
        if (receives)
        {
            target.SendMessage("OnMouseUp");
        }
        Engine.RunFrame();
    }

    /// <summary>
    /// UI targets get pointer enter or exit through the handler found from whatever is hit at their
    /// position. World targets get OnMouseEnter or OnMouseExit, and only while active. The mouse is
    /// moved in both cases, and one frame runs.
    /// </summary>
    static void Hover(GameObject target, bool enter)
    {
        Input.mousePosition = ScreenPoint(target);
        if (IsUi(target))
        {
            GameObject hit = HitUi(target.transform.position);
            ReportHit(target, hit);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = target.transform.position };
            if (enter)
            {
                Handler<IPointerEnterHandler>(hit)?.OnPointerEnter(data);
            }
            else
            {
                Handler<IPointerExitHandler>(hit)?.OnPointerExit(data);
            }
        }
        else if (target.activeInHierarchy)
        {
            target.SendMessage(enter ? "OnMouseEnter" : "OnMouseExit");
        }
        Engine.RunFrame();
    }

    /// <summary>The world object with a collider within half a unit of the screen point, if any.</summary>
    static GameObject HitWorld(Vector3 point)
    {
        // With no main camera there is no world hit.
        Camera camera = Camera.main;
        if (camera == null)
        {
            return null;
        }
        Vector3 world = camera.ScreenToWorldPoint(point);
        // Returns the first object in tree order within 0.5 world units of the point, measured in
        // x and y only. It must be active, have a PolygonCollider2D or a Rigidbody2D, and have any
        // Rigidbody2D simulated.
        return Engine.Roots.SelectMany(Tree).FirstOrDefault(o => o.activeInHierarchy && Vector2.Distance(o.transform.position, world) <= 0.5f
            && (o.GetComponent<PolygonCollider2D>() != null || o.GetComponent<Rigidbody2D>() != null)
            && (o.GetComponent<Rigidbody2D>() == null || o.GetComponent<Rigidbody2D>().simulated));
    }

    static void Drag(float dx, float dy)
    {
        // The drag starts wherever the mouse already is, for example where the last click, hover
        // or drag left it.
        Vector3 start = Input.mousePosition;
        EventSystem.pointerOverUI = HitUi(start) != null;
        // A UI element under the start point takes the drag, so no world object receives mouse
        // messages.
        GameObject target = EventSystem.pointerOverUI ? null : HitWorld(start);
        Input.mousePressed = true;
        Input.mouseHeld = true;
        target?.SendMessage("OnMouseDown");
        Engine.RunFrame();
        // Ten held frames each move one tenth of the way. For example, "drag 100 0" from (960,
        // 540) passes (970, 540), (980, 540) and so on, ending at (1060, 540).
        for (int i = 1; i <= 10; i++)
        {
            Input.mouseHeld = true;
            Input.mousePosition = start + new Vector3(dx, dy, 0f) * (i / 10f);
            Engine.RunFrame();
        }
        Input.mouseReleased = true;
        Input.mouseHeld = false;
        target?.SendMessage("OnMouseUp");
        Engine.RunFrame();
        EventSystem.pointerOverUI = false;
    }

    /// <summary>
    /// Two touches start 200 px apart, centred on the screen, and begin in one frame. In the next
    /// frame they move so the gap becomes 200 + change. For example, "pinch 50" moves them to ±125
    /// px, a gap of 250.
    /// </summary>
    static void Pinch(float change)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.touches.Add(new Touch { position = centre - new Vector2(100f, 0f), phase = TouchPhase.Began });
        Input.touches.Add(new Touch { position = centre + new Vector2(100f, 0f), phase = TouchPhase.Began });
        Engine.RunFrame();
        Input.touches.Add(new Touch { position = centre - new Vector2(100f + change / 2f, 0f), phase = TouchPhase.Moved });
        Input.touches.Add(new Touch { position = centre + new Vector2(100f + change / 2f, 0f), phase = TouchPhase.Moved });
        Engine.RunFrame();
    }

    static void Show()
    {
        Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Console.WriteLine("timeScale: " + Format(Time.timeScale));
        Camera camera = Camera.main;
        if (camera != null)
        {
            Console.WriteLine("camera: " + camera.transform.position + " size " + Format(camera.orthographicSize));
        }
        // Lists each active object with non-empty TextMeshPro text in tree order. Its shown alpha
        // is the text colour's alpha multiplied by the alpha of every CanvasGroup from the object
        // up to the root. For example, 1 x 0.5 x 0 gives 0.
        foreach (GameObject o in Engine.Roots.SelectMany(Tree))
        {
            TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
            if (text != null && text.text.Length > 0 && o.activeInHierarchy)
            {
                float alpha = text.color.a;
                for (Transform t = o.transform; t != null; t = t.parent)
                {
                    CanvasGroup group = t.GetComponent<CanvasGroup>();
                    alpha *= group == null ? 1f : group.alpha;
                }
                // Rich-text tags are drawn as formatting, not as letters.
                Console.WriteLine(o.name + ": " + Regex.Replace(text.text, "<[^>]*>", "") + " (alpha " + Format(alpha) + ")");
            }
        }
    }

    /// <summary>
    /// Yields a pre-order walk: the root, then each child's subtree in child order. HitWorld and
    /// Show depend on this order.
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject root)
    {
        yield return root;
        foreach (Transform child in root.transform)
        {
            foreach (GameObject o in Tree(child.gameObject))
            {
                yield return o;
            }
        }
    }

    /// <summary>The object's state, then each component's public and [SerializeField] fields.</summary>
    static void Inspect(GameObject target)
    {
        // Prints name, activeInHierarchy, world position and local scale, then each component by
        // type name.
        Console.WriteLine(target.name + ": active " + target.activeInHierarchy + ", position " + target.transform.position + ", scale " + target.transform.localScale);
        foreach (Component component in target.GetComponents<Component>())
        {
            Console.WriteLine("  " + component.GetType().Name);
            // Walks from the concrete type up to, but not including, Component. DeclaredOnly makes
            // each field appear once, under the type that declares it.
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        Console.WriteLine("    " + field.Name + ": " + Value(field.GetValue(component)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Formats a field value for Inspect. Unity objects are tested with their bool conversion, so
    /// destroyed ones print "null". Strings are quoted, floats use Format, and lists are formatted
    /// element by element, recursively.
    /// </summary>
    static string Value(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object o:
                return o ? o.ToString() : "null";
            case string s:
                return "\"" + s + "\"";
            case float f:
                return Format(f);
            case IList list:
                return "[" + string.Join(", ", list.Cast<object>().Select(Value)) + "]";
            default:
                return value.ToString();
        }
    }

    /// <summary>
    /// Prints at most two decimals with no trailing zeros. For example, 1 prints as "1", 0.5 as
    /// "0.5" and 0.3333 as "0.33".
    /// </summary>
    static string Format(float value)
    {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
