// The host: the Unity player's part. It starts the game at a scene of host/scenes.txt, runs frames, and takes typed
// commands as the touch screen (see README).
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads commands from standard input, one per line, echoes each one, and hands it to Run. Any
/// exception a command throws is printed after "!" and the loop goes on to the next line.
/// </summary>
static class Program
{
    /// <summary>
    /// s_clock and s_frames together set the pacing: Frames compares the frames run since the last
    /// restart with the milliseconds that have passed.
    /// </summary>
    static readonly Stopwatch s_clock = Stopwatch.StartNew();
    static long s_frames;

    /// <summary>
    /// The first argument, if given, goes to Player.Start. The loop ends at the end of input, when
    /// Player.QuitRequested is set, or on quit, and 0 is returned in each case.
    /// </summary>
    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        // Loading it puts the game's component types into the domain's assemblies, which Find and
        // IntegrationTests search by name.
        Assembly.Load("Game");      // the game's scripts
        Player.Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines that start with # are skipped without an echo, so command
            // scripts can carry comments.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // The echo puts each command above its own output in the transcript.
            Console.WriteLine("> " + line);
            // Pacing starts again at each command: the time spent waiting for input owes no frames.
            s_clock.Restart();
            // If input took 2000 ms, the first frame would be due at 16 - 2000 ms. No frame would
            // sleep until about 120 frames had caught up.
            s_frames = 0;
            try
            {
                // Repeated spaces give no empty arguments. Run returns false only for quit.
                if (!Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown inside an invoked method in
                // TargetInvocationException; unwrapping it prints the game's own exception.
                Console.WriteLine("! " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
            }
        }
        return 0;
    }

    /// <summary>
    /// cmd[0] always exists, since blank lines never reach here. A missing argument throws, and
    /// Main reports the exception.
    /// </summary>
    static bool Run(string[] cmd)
    {
        switch (cmd[0])
        {
            case "wait":
                // With no count, one frame runs.
                Frames(cmd.Length > 1 ? int.Parse(cmd[1]) : 1);
                break;
            case "call":
                Call(cmd[1], cmd.Skip(2).ToArray());
                break;
            case "set":
                // The rest of the words are joined with single spaces, so a value may hold spaces,
                // but runs of spaces shrink to one.
                Set(cmd[1], string.Join(" ", cmd.Skip(2)));
                break;
            case "press":
            case "move":
                // press passes true and move passes null. The coordinates are parsed with the
                // invariant culture, so the decimal separator is always a dot.
                Input.SetPointer(cmd[0] == "press" ? true : (bool?)null, new Vector2(float.Parse(cmd[1], CultureInfo.InvariantCulture), float.Parse(cmd[2], CultureInfo.InvariantCulture)));
                break;
            case "release":
                // release takes no coordinates; it lifts the pointer at Input.mousePosition.
                Input.SetPointer(false, Input.mousePosition);
                break;
            case "show":
                Show();
                break;
            case "scene":
                // The game's own scene change: the persistent objects stay.
                ss_SceneManager mana = UnityEngine.Object.FindObjectOfType<ss_SceneManager>();
                if (!mana.LoadSceneRoot(cmd[1]))
                {
                    Console.WriteLine("! the scene manager is busy");
                }
                // Frames run even when LoadSceneRoot refused, so the command returns only after
                // the change already under way has also finished.
                while (mana.IsBusy() && !Player.QuitRequested)
                {
                    Frames(1);
                }
                break;
            case "itest":
                IntegrationTests(cmd[1]);
                break;
            case "quit":
                return false;
            default:
                // An unknown command prints this usage and leaves the loop running.
                Console.WriteLine("! commands: wait N | call [OBJECT:]TYPE.METHOD [ARG...] | set TYPE.FIELD[.MEMBER...] VALUE | press X Y | move X Y | release | show | scene NAME | itest GROUP | quit");
                break;
        }
        return true;
    }

    // Frames are paced at 60 a second, so that network answers arrive as on a device.
    static void Frames(int count)
    {
        // The loop stops early once a quit is requested.
        for (int i = 0; i < count && !Player.QuitRequested; i++)
        {
            Player.Frame();
            s_frames++;
            // Integer arithmetic: after frame 3, 3000 / 60 gives 50 ms. With 40 ms elapsed, the
            // loop sleeps 10 ms. Frames that ran late give zero or less, so later frames run
            // without sleeping until they are back on time.
            long due = s_frames * 1000 / 60 - s_clock.ElapsedMilliseconds;
            if (due > 0)
            {
                Thread.Sleep((int)due);
            }
        }
    }

    //--------------------
    // call / set: the active component of a type, as a button wired to it would
    //--------------------
    static Component Find(string type)
    {
        // OBJECT:TYPE: the one on the active object of that name, when several objects carry the type
        string[] named = type.Split(':');
        // The part after the last colon is the type. In "A:B", named[0] is the object name.
        type = named[named.Length - 1];
        // Every loaded assembly is searched for a Component type whose short or full name matches,
        // and the first match is taken.
        Type t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == type || x.FullName == type));
        if (t == null)
        {
            throw new ArgumentException("no script " + type);
        }
        // FindObjectsOfType returns only active objects. With no object name, the first one it
        // returns is used.
        Component c = UnityEngine.Object.FindObjectsOfType(t).Cast<Component>().FirstOrDefault(x => named.Length == 1 || x.name == named[0]);
        if (c == null)
        {
            throw new ArgumentException("no active " + string.Join(":", named));
        }
        return c;
    }

    static void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        // Only public methods count, chosen by name and argument count. Among overloads with the
        // same count, the first one returned is used.
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .Where(x => x.Name == name && x.GetParameters().Length == args.Length).FirstOrDefault();
        if (m == null)
        {
            throw new ArgumentException("no public " + name + " with " + args.Length + " arguments on " + c.GetType().Name);
        }
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            // The last argument is true when the target names an object, so object arguments are
            // then looked up under that object and not under its root.
            values[i] = Value(args[i], ps[i].ParameterType, c, target.Contains(':'));
            // A tap on a toggle turns it on before its handler runs, as NGUI's does.
            if (values[i] is GameObject go && go.GetComponents<UIToggle>().FirstOrDefault() is UIToggle toggle)
            {
                toggle.value = true;
            }
        }
        // A static method is invoked with no instance.
        object r = m.Invoke(m.IsStatic ? null : c, values);
        if (m.ReturnType != typeof(void))
        {
            // Calling a method that returns an IEnumerator only builds the enumerator;
            // StartCoroutine runs it over the frames that follow.
            Console.WriteLine("= " + (r is IEnumerator e ? "coroutine started" : r));
            if (r is IEnumerator routine && c is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
        }
    }

    /// <summary>
    /// In "Type.a.b", each middle member's value becomes the next target and the last member is
    /// assigned. Private members count, and a field is tried before a property of the same name.
    /// </summary>
    static void Set(string path, string text)
    {
        string[] parts = path.Split('.');
        object target = Find(parts[0]);
        // With only a type in the path, the loop does not run and nothing is set.
        for (int i = 1; i < parts.Length; i++)
        {
            Type t = target.GetType();
            FieldInfo f = t.GetField(parts[i], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo p = f == null ? t.GetProperty(parts[i], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (f == null && p == null)
            {
                throw new ArgumentException("no member " + parts[i] + " on " + t.Name);
            }
            if (i < parts.Length - 1)
            {
                target = f != null ? f.GetValue(target) : p.GetValue(target);
                continue;
            }
            Type vt = f != null ? f.FieldType : p.PropertyType;
            // The lookup starts from the component's root, because no object was named.
            object v = Value(text, vt, target as Component);
            if (f != null)
            {
                f.SetValue(target, v);
            }
            else
            {
                p.SetValue(target, v);
            }
        }
    }

    /// <summary>
    /// A number, a text, or the name of a GameObject under the component's root, or under its object when the call
    /// names that (for a GameObject or component argument).
    /// </summary>
    static object Value(string text, Type type, Component owner, bool below = false)
    {
        // A GameObject or component argument is found by name among all descendants, inactive ones
        // too, with the starting transform included.
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            // NAME#N: the N-th object of that name (from 0), for lists of banners that share one name.
            string[] nameIndex = text.Split('#');
            // "Banner#2" takes the third Transform named Banner in hierarchy order.
            Transform t = (below ? owner.transform : owner.transform.root).GetComponentsInChildren<Transform>(true).Where(x => x.name == nameIndex[0])
                .Skip(nameIndex.Length > 1 ? int.Parse(nameIndex[1]) : 0).FirstOrDefault();
            if (t == null)
            {
                throw new ArgumentException("no object " + text + " under " + owner.name);
            }
            // For a component type, GetComponent gives null when the object lacks that component.
            return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
        }
        if (type == typeof(string))
        {
            return text;
        }
        if (type.IsEnum)
        {
            // Enum.Parse takes a member name, case-sensitive, or a number.
            return Enum.Parse(type, text);
        }
        // Other types are converted with the invariant culture, so "1.5" parses as a float and
        // "true" as a bool.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    //--------------------
    // show: the active objects of the loaded scenes
    //--------------------
    static void Show()
    {
        // Only active objects are found here, so inactive root objects are never printed.
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.transform.parent == null))
        {
            Show(root.transform, 0);
        }
    }

    static void Show(Transform t, int depth)
    {
        // Parents are checked before their children, so every printed object has only active
        // ancestors.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2) + t.name);
        string[] scripts = t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray();
        if (scripts.Length > 0)
        {
            sb.Append(" [" + string.Join(", ", scripts) + "]");
        }
        UILabel label = t.gameObject.GetComponents<UILabel>().FirstOrDefault();
        if (label != null && label.enabled)
        {
            // Newlines are escaped so that each object stays on one output line.
            sb.Append(" \"" + (label.text ?? "").Replace("\n", "\\n") + "\"");
        }
        UISprite sprite = t.gameObject.GetComponents<UISprite>().FirstOrDefault();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
        {
            sb.Append(" sprite=" + sprite.spriteName);
        }
        UIInput input = t.gameObject.GetComponents<UIInput>().FirstOrDefault();
        if (input != null)
        {
            sb.Append(" value=\"" + input.value + "\"");
        }
        Console.WriteLine(sb);
        foreach (Transform c in t)
        {
            Show(c, depth + 1);
        }
    }

    //--------------------
    // itest: Unity's test runner's part. Each script of the group on its own object, until it passes, fails or
    // its time runs out.
    //--------------------
    static void IntegrationTests(string group)
    {
        // Sorting by name keeps the test order the same from run to run.
        Type[] tests = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .Where(t => t.GetCustomAttributes<IntegrationTest.DynamicTestAttribute>().Any(a => a.sceneName == group))
            .OrderBy(t => t.Name).ToArray();
        int passed = 0, failed = 0;
        foreach (Type type in tests)
        {
            // A test without a TimeoutAttribute gets 5 seconds, which is 300 frames at 60 a
            // second.
            float timeout = type.GetCustomAttribute<IntegrationTest.TimeoutAttribute>()?.timeout ?? 5.0f;
            GameObject go = new GameObject(type.Name);
            // Current is set before AddComponent because Awake runs inside AddComponent, so the
            // test can read Current as soon as it wakes.
            IntegrationTest.Current = go;
            go.AddComponent(type);
            int frames = 0;
            bool result;
            while (!IntegrationTest.Results.TryGetValue(go, out result) && frames < timeout * 60)
            {
                Frames(1);
                frames++;
            }
            // result stays false when no result was recorded, so a timeout is told apart from a
            // failure here. Timed-out tests count as failed.
            bool done = IntegrationTest.Results.ContainsKey(go);
            Console.WriteLine(type.Name + ": " + (!done ? "timed out" : result ? "passed" : "failed"));
            if (done && result)
            {
                passed++;
            }
            else
            {
                failed++;
            }
            // Destroy finishes only at the end of a frame, and the extra frame lets it complete
            // before the next test starts.
            UnityEngine.Object.Destroy(go);
            Frames(1);
        }
        Console.WriteLine(passed + " passed, " + failed + " failed");
    }
}
