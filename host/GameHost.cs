// The host: the settings, the scenes' root scripts (the scenes themselves are not written: the
// engine stand-in hands out blank objects for what they held), and the player's typed input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class GameHost
{
    // 16 characters: the stand-in server and the game share it (the first commit's placeholder is too long for AES)
    public const string StandInKey = "jhStandInKey0016";
    public static StandInServer Server;
    public static bool Quitting;

    public static void Start()
    {
        if (Environment.GetEnvironmentVariable("JH_REG_LOGIN_KEY") == null)
        {
            Environment.SetEnvironmentVariable("JH_REG_LOGIN_KEY", StandInKey);
        }
        if (Environment.GetEnvironmentVariable("JH_MAIN_SERVER_IP") == null)
        {
            int.TryParse(Environment.GetEnvironmentVariable("JH_SERVER_PORT"), out int port);
            Server = new StandInServer(port, Environment.GetEnvironmentVariable("JH_REG_LOGIN_KEY"));
            Server.Start();
            Environment.SetEnvironmentVariable("JH_MAIN_SERVER_IP", Server.MainServerUrl);
            if (Environment.GetEnvironmentVariable("JH_SDK_CHECK_URL") == null)
            {
                Environment.SetEnvironmentVariable("JH_SDK_CHECK_URL", Server.SdkCheckUrl);
            }
        }
        EngineHost.QuitHandler = () => Quitting = true;
        EngineHost.Scenes["loading"] = () => new GameObject("Loading").AddComponent<LoadingInit>();
        EngineHost.Scenes["main"] = BuildMain;
        SceneManager.LoadScene("loading");
        Settle();
    }

    public static void Stop()
    {
        Server?.Dispose();
        Server = null;
    }

    // The root scripts of the scene "main", and the login screens, the battle view and the message
    // poller under "Window", linked as the scene links them.
    static void BuildMain()
    {
        UIUtilManager um = new GameObject("MainCameraUM").AddComponent<UIUtilManager>();
        new GameObject("InitJhData").AddComponent<InitJhData>();
        new GameObject("AndroidCallBack").AddComponent<JHAndroidCallBack>();
        // the canvas: the mini-games read the screen's size from it
        RectTransform window = new GameObject("Window").AddComponent<RectTransform>();
        window.sizeDelta = new Vector2(1334, 750);
        // the battle view that UM.PC got sits at Window/PK, its animation part active
        GameObject pk = um.PC.gameObject;
        pk.name = "PK";
        pk.transform.SetParent(window, false);
        um.PC.MC.gameObject.SetActive(true);
        GameObject selectServer = Make(window, "selectServer", typeof(SelectServer));
        GameObject gongGao = Make(window, "gongGao", typeof(GongGao));
        GameObject login = Make(window, "login", typeof(Login));
        GameObject opening = Make(login.transform, "firstSelectRole", typeof(FirstAnimOne));
        GameObject selectRole = Make(login.transform, "selectRole", typeof(FirstLogin));
        GameObject register = Make(window, "register", typeof(Register));
        GameObject main = Make(window, "ScenceWinowMain", typeof(InitScenceWindowMain));
        GameObject dialog = Make(window, "dialog");
        GameObject getMsg = Make(dialog.transform, "getMsg", typeof(HttpGetMsg));
        GameObject loginInit = Make(window, "loginInit", typeof(LoginInit));
        var screens = new Dictionary<GameObject, bool>
        {
            [selectServer] = true, [gongGao] = true, [login] = false, [opening] = false, [selectRole] = false, [register] = false, [main] = false,
            [dialog] = true, [getMsg] = true, [pk] = true, [loginInit] = true,
        };
        Link<PKControl>("HG", getMsg);
        getMsg.GetComponent<HttpGetMsg>().JF.transform.SetParent(getMsg.transform, false);   // the notice banner it got shows under it
        Link<SelectServer>("loginGm", login);
        Link<Login>("loginGm", login);
        Link<Login>("scenceWindow", main);
        Link<Login>("firstSelectRole", opening);
        Link<Login>("selectRoleGm", selectRole);
        Link<Register>("loginGm", login);
        Link<Register>("RegGm", register);
        Link<Register>("LI", loginInit);
        Link<FirstAnimOne>("selectRoleGm", selectRole);
        Link<FirstLogin>("scenceWindow", main);
        Link<FirstLogin>("loginGm", login);
        Link<LoginInit>("firstSelectRole", opening);
        foreach (var s in screens) s.Key.SetActive(s.Value);
        BuildScreens(window);
    }

    // an inactive screen carrying its script, so that links are made before it wakes
    static GameObject Make(Transform parent, string name, Type script = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        if (script != null)
        {
            go.AddComponent(script);
        }
        return go;
    }

    // sets a script's field to a screen (the object, or its script of the field's type)
    static void Link<T>(string field, GameObject go) where T : Component
    {
        T c = Live(typeof(T)) as T;
        FieldInfo f = typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // the blank object that the field got stands where the screen now does
        GameObject blank = f.GetValue(c) as GameObject;
        if (blank != null && blank.transform.parent == c.transform && blank.transform.childCount == 0) UnityEngine.Object.Destroy(blank);
        f.SetValue(c, f.FieldType == typeof(GameObject) ? go : EngineHost.ComponentsOf(go).FirstOrDefault(f.FieldType.IsInstanceOfType));
    }

    // Runs frames until no request has been pending for a virtual second.
    public static void Settle(int quietFrames = 50)
    {
        int quiet = 0;
        for (int i = 0; i < 20000 && quiet < quietFrames && !Quitting; i++)
        {
            if (Frame())
            {
                quiet = 0;
            }
            else
            {
                quiet++;
            }
        }
    }

    // Runs a frame; the clock stands while a request is on its way, as if the server answered at once.
    // True when a request was pending after the frame.
    static bool Frame()
    {
        EngineHost.RunFrame();
        if (EngineHost.PendingRequests == 0)
        {
            return false;
        }
        EngineHost.WaitForRequests(15000);
        return true;
    }

    public static void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        Console.WriteLine("> " + line);
        string[] w = line.Split(' ', 2);
        string rest = w.Length > 1 ? w[1].Trim() : "";
        try
        {
            switch (w[0])
            {
                case "press": Press(rest); break;
                case "drag": Drag(rest); break;
                case "call": Call(rest); break;
                case "type": TypeText(rest); break;
                case "open": Open(rest); break;
                case "show": Show(Lookup(rest), rest); return;
                case "tree": Tree(Lookup(rest), rest, 0); return;
                case "frames":
                    for (int i = int.Parse(rest); i > 0; i--) Frame();
                    break;
                case "quit": Quitting = true; return;
                default: Console.WriteLine("commands: press PATH | drag FROM TO | call [PATH:]Type.method args | type PATH TEXT | open PATH [Type] | show PATH | tree PATH | frames N | quit"); return;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("host: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
        }
        Settle();
    }

    static void Press(string path)
    {
        GameObject go = Lookup(path);
        Button b = EngineHost.ComponentsOf(go).OfType<Button>().FirstOrDefault();
        Toggle t = EngineHost.ComponentsOf(go).OfType<Toggle>().FirstOrDefault();
        if (b != null) b.onClick.Invoke();
        else if (t != null) t.isOn = !t.isOn;
        else Console.WriteLine("host: no button at " + path);
    }

    // drags the object at FROM onto the object at TO, as a finger would: begin, drag, drop, end
    static void Drag(string rest)
    {
        string[] w = rest.Split(' ');
        GameObject from = Lookup(w[0]), to = Lookup(w[1]);
        var e = new PointerEventData { pointerDrag = from, pointerEnter = to };
        foreach (var h in EngineHost.ComponentsOf(from).OfType<IBeginDragHandler>().ToList()) h.OnBeginDrag(e);
        foreach (var h in EngineHost.ComponentsOf(from).OfType<IDragHandler>().ToList()) h.OnDrag(e);
        foreach (var h in EngineHost.ComponentsOf(to).OfType<IDropHandler>().ToList()) h.OnDrop(e);
        foreach (var h in EngineHost.ComponentsOf(from).OfType<IEndDragHandler>().ToList()) h.OnEndDrag(e);
    }

    static void TypeText(string rest)
    {
        string[] w = rest.Split(' ', 2);
        Lookup(w[0]).GetComponent<InputField>().text = w.Length > 1 ? w[1] : "";
    }

    static void Open(string rest)
    {
        string[] w = rest.Split(' ');
        GameObject go = GameObject.Find(w[0]);
        if (w.Length > 1)
        {
            go.GetComponent(FindType(w[1]));
        }
        var stack = new Stack<GameObject>();
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            stack.Push(t.gameObject);
        }
        while (stack.Count > 0) stack.Pop().SetActive(true);
    }

    // call [PATH:]Type.method arg…: as a scene button bound to the method would call it
    static void Call(string rest)
    {
        List<string> args = Tokens(rest);
        string target = args[0];
        args.RemoveAt(0);
        int colon = target.LastIndexOf(':');
        int dot = target.LastIndexOf('.');
        Type type = FindType(target.Substring(colon + 1, dot - colon - 1));
        Component c = colon >= 0
            ? EngineHost.ComponentsOf(Lookup(target.Substring(0, colon))).FirstOrDefault(type.IsInstanceOfType)
            : Live(type);
        if (c == null)
        {
            Console.WriteLine("host: no live " + type.Name);
            return;
        }
        string name = target.Substring(dot + 1);
        MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Count(p => !p.IsOptional) <= args.Count && x.GetParameters().Length >= args.Count);
        if (m == null)
        {
            Console.WriteLine("host: no method " + name + " with " + args.Count + " arguments");
            return;
        }
        object[] values = m.GetParameters().Select((p, i) => i < args.Count ? Arg(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(c, values);
        if (result is IEnumerator e)
        {
            ((MonoBehaviour)c).StartCoroutine(e);
        }
    }

    // "@PATH": the object there (or its component of the parameter's type, as a collider sits on it);
    // "x,y": a point (a Vector2/Vector3, or a pointer event at that position, as a touch or drag gives)
    static object Arg(string a, Type t)
    {
        if (a.StartsWith("@"))
        {
            GameObject go = Lookup(a.Substring(1));
            return t == typeof(GameObject) ? go : go.GetComponent(t);
        }
        if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(PointerEventData))
        {
            float[] xy = a.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            Vector3 v = new Vector3(xy[0], xy[1], xy.Length > 2 ? xy[2] : 0);
            return t == typeof(Vector3) ? v : t == typeof(Vector2) ? (object)(Vector2)v : new PointerEventData { position = v };
        }
        return Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
    }

    static List<string> Tokens(string s)
    {
        var list = new List<string>();
        for (int i = 0; i < s.Length;)
        {
            if (s[i] == ' ') { i++; continue; }
            if (s[i] == '"')
            {
                int end = s.IndexOf('"', i + 1);
                if (end < 0) end = s.Length;
                list.Add(s.Substring(i + 1, end - i - 1));
                i = end + 1;
            }
            else
            {
                int end = s.IndexOf(' ', i);
                if (end < 0) end = s.Length;
                list.Add(s.Substring(i, end - i));
                i = end;
            }
        }
        return list;
    }

    // a type of the game (UIUtilManager's assembly) or of the engine
    public static Type FindType(string name)
    {
        _ = typeof(UIUtilManager).Assembly;   // loaded before the engine looks among the loaded assemblies
        return EngineHost.FindType(name) ?? throw new ArgumentException("no type " + name);
    }

    // the live script of a type: an active one first
    public static Component Live(Type type) => EngineHost.Live(type);

    // A path of names from a root; "name#2" is the third child of that name, "#2" the third child.
    public static GameObject Lookup(string path)
    {
        IEnumerable<GameObject> level = EngineHost.Roots.ToList();
        GameObject cur = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int hash = part.IndexOf('#');
            if (hash >= 0)
            {
                name = part.Substring(0, hash);
                index = int.Parse(part.Substring(hash + 1));
            }
            cur = level.Where(g => name.Length == 0 || g.name == name).Skip(index).FirstOrDefault()
                ?? throw new ArgumentException("no object " + path);
            level = Enumerable.Range(0, cur.transform.childCount).Select(i => cur.transform.GetChild(i).gameObject).ToList();
        }
        return cur;
    }

    static void Show(GameObject go, string path)
    {
        if (!go.activeInHierarchy) return;
        foreach (Component c in EngineHost.ComponentsOf(go))
        {
            string value = c is Text t ? t.text : c is InputField f ? f.text : null;
            if (!string.IsNullOrEmpty(value))
            {
                Console.WriteLine(path + " = " + value);
            }
        }
        NameChildren(go, (child, p) => Show(child, path + "/" + p));
    }

    static void Tree(GameObject go, string path, int depth)
    {
        Console.WriteLine(new string(' ', depth * 2) + path.Split('/').Last() + (go.activeSelf ? "" : " (inactive)") + " [" +
            string.Join(",", EngineHost.ComponentsOf(go).Where(c => !(c is Transform)).Select(c => c.GetType().Name)) + "]");
        if (depth < 6) NameChildren(go, (child, p) => Tree(child, path + "/" + p, depth + 1));
    }

    // children with the path part that Lookup reads back ("name#i" where names repeat)
    static void NameChildren(GameObject go, Action<GameObject, string> each)
    {
        var seen = new Dictionary<string, int>();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            seen.TryGetValue(child.name, out int n);
            seen[child.name] = n + 1;
            each(child, n == 0 ? child.name : child.name + "#" + n);
        }
    }
}
