// Host standing in for Unity's part: turns input lines into touches, keys and time, and prints `show`.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Magink;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Input lines (blank lines and lines starting with # are skipped):
///   scene N                      load scene N of the build list at once
///   wait S                       run S seconds of frames (unscaled time)
///   key K down|up                hold or let go a key (KeyCode name: W, A, S, D, Space, LeftArrow...)
///   stick X Y                    push the joystick toward (X, Y) (press, then drag); stick 0 0 lets go
///   press|drag|release cast X Y  touch the cast area at world point (X, Y) (the lightning ultimate's
///                                area while it is open)
///   click NAME                   fire|ice|lightning (bottles), dash, ultra (draw button), draw (swipe out
///                                of the draw button), skip, start, or any object's name
///   draw X Y X Y ...             a stroke on the handwriting panel, in screen pixels (1920x1080, origin
///                                bottom left): press at the first point, drag through, release at the last
///   set OBJ COMP.FIELD VALUE     the inspector: bool, int, float, enum name, x,y[,z] vectors, text
///   get OBJ COMP.MEMBER          prints a field or property (e.g. get Player Transform.localScale)
///   show                         scene, player, enemies, spells, damage numbers, HUD alphas
///   show NAME                    each object of that name: position, clip, sprite alpha
/// </summary>
static class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static bool stickDown;
    static readonly string[] Spells = { "Fireball", "Icetornado", "LightningBoltFirst", "LightningBolt", "Lavaball", "IceShield", "FlashInk", "Flash" };

    public static void Run(string line)
    {
        string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#"))
        {
            return;
        }
        try
        {
            Command(a);
        }
        catch (Exception e)
        {
            Console.WriteLine("bad input '" + line.Trim() + "': " + e.Message);
        }
    }

    static float F(string s) => float.Parse(s, Inv);

    static void Command(string[] a)
    {
        switch (a[0])
        {
            case "scene":
                stickDown = false;
                StandIn.LoadScene(int.Parse(a[1]));
                break;
            case "wait":
                StandIn.Run(F(a[1]));
                break;
            case "key":
                StandIn.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true), a[2] == "down");
                break;
            case "stick":
                Stick(F(a[1]), F(a[2]));
                break;
            case "press":
            case "drag":
            case "release":
                Touch(a[0], a[1], F(a[2]), F(a[3]));
                break;
            case "click":
                Click(a[1]);
                break;
            case "draw":
                Draw(a.Skip(1).Select(F).ToArray());
                break;
            case "set":
                SetField(a[1], a[2], string.Join(" ", a.Skip(3)));
                break;
            case "get":
                GetField(a[1], a[2]);
                break;
            case "show":
                Console.Write(a.Length > 1 ? ShowObjects(a[1]) : Show());
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    /// <summary>Joystick: press/drag at its centre + (X, Y) * radius; (0, 0) releases.</summary>
    static void Stick(float x, float y)
    {
        var joy = Need(UnityEngine.Object.FindObjectOfType<VirtualJoystick>(), "joystick");
        var rt = joy.bgImg.rectTransform;
        Vector2 c = rt.position;
        Vector2 p = c + new Vector2(x, y) * (0.4f * rt.sizeDelta.x);
        if (x == 0 && y == 0)
        {
            PointerInput.Release(joy.gameObject, c);
            stickDown = false;
        }
        else if (!stickDown)
        {
            stickDown = PointerInput.Press(joy.gameObject, p);
        }
        else
        {
            PointerInput.Drag(joy.gameObject, p);
        }
    }

    /// <summary>The cast area (or the open lightning ultimate's area above it) at a world point.</summary>
    static void Touch(string kind, string target, float x, float y)
    {
        if (target != "cast")
        {
            throw new ArgumentException("only 'cast' takes touches");
        }
        var ultra = UnityEngine.Object.FindObjectOfType<CastLightningUltraArea>();
        GameObject go = ultra != null && ultra.GetComponent<Image>().enabled ? ultra.gameObject
            : Need(UnityEngine.Object.FindObjectOfType<CastSpellsArea_Controller>(), "cast area").gameObject;
        Vector2 s = UnityEngine.Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        bool ok = kind == "press" ? PointerInput.Press(go, s) : kind == "drag" ? PointerInput.Drag(go, s) : PointerInput.Release(go, s);
        if (!ok)
        {
            Console.WriteLine(kind + " cast: blocked");
        }
    }

    static void Click(string name)
    {
        GameObject go;
        switch (name)
        {
            case "lightning":
            case "fire":
            case "ice":
                var type = (SkillType)Enum.Parse(typeof(SkillType), name);
                go = UnityEngine.Object.FindObjectsOfType<MPBottleControll>().FirstOrDefault(b => b.inkType == type)?.gameObject;
                break;
            case "dash":
                go = GameObject.Find("DashButton");
                break;
            case "ultra":
                go = GameObject.Find("DrawUltraButton");
                break;
            case "draw":
                // Press on the draw button and let go outside it: StartDrawInk starts drawing.
                var ink = Need(UnityEngine.Object.FindObjectOfType<StartDrawInk>(), "draw button");
                Vector2 c = ink.rect.position;
                if (!PointerInput.Press(ink.gameObject, c) || !PointerInput.Release(ink.gameObject, c + ink.rect.sizeDelta))
                {
                    Console.WriteLine("click draw: blocked");
                }
                return;
            case "skip":
                go = UnityEngine.Object.FindObjectOfType<SkipButton>()?.gameObject;
                break;
            case "start":
                go = GameObject.Find("StartButton");
                break;
            default:
                go = GameObject.Find(name);
                break;
        }
        if (!PointerInput.Click(Need(go, name)))
        {
            Console.WriteLine("click " + name + ": blocked");
        }
    }

    static void Draw(float[] p)
    {
        var go = Need(UnityEngine.Object.FindObjectOfType<HandwritingContorler>(), "handwriting panel").gameObject;
        if (p.Length < 4 || p.Length % 2 != 0)
        {
            throw new ArgumentException("draw takes pairs X Y, at least two points");
        }
        PointerInput.Press(go, new Vector2(p[0], p[1]));
        for (int i = 2; i < p.Length - 2; i += 2)
        {
            PointerInput.Drag(go, new Vector2(p[i], p[i + 1]));
        }
        PointerInput.Drag(go, new Vector2(p[p.Length - 2], p[p.Length - 1]));
        PointerInput.Release(go, new Vector2(p[p.Length - 2], p[p.Length - 1]));
    }

    /// <summary>The inspector: object by name, component by type name, field by reflection.</summary>
    static void SetField(string obj, string compField, string value)
    {
        var go = Need(GameObject.Find(obj), obj);
        int dot = compField.LastIndexOf('.');
        var comp = Need(go.GetComponent(compField.Substring(0, dot)), compField.Substring(0, dot));
        Common.Set(comp, compField.Substring(dot + 1), value);
        Console.WriteLine("set " + obj + " " + compField + " = " + value);
    }

    static void GetField(string obj, string compField)
    {
        int dot = compField.LastIndexOf('.');
        object comp = Need(Need(GameObject.Find(obj), obj).GetComponent(compField.Substring(0, dot)), compField.Substring(0, dot)), v = null;
        string name = compField.Substring(dot + 1);
        for (Type t = comp.GetType(); t != null && v == null; t = t.BaseType)
        {
            var all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            v = t.GetField(name, all)?.GetValue(comp) ?? t.GetProperty(name, all)?.GetValue(comp);
        }
        Console.WriteLine(obj + " " + compField + " = " + (v is IFormattable f ? f.ToString(null, Inv) : v));
    }

    static T Need<T>(T o, string what) where T : class
    {
        if (o == null || o is UnityEngine.Object u && u == null)
        {
            throw new ArgumentException("no " + what + " in this scene");
        }
        return o;
    }

    static object Get(object o, string field) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(o);

    static string V(Vector3 v) => "(" + v.x.ToString("0.00", Inv) + ", " + v.y.ToString("0.00", Inv) + ")";

    static string N(float f) => f.ToString("0.##", Inv);

    static string ShowObjects(string name)
    {
        var sb = new StringBuilder();
        foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name))
        {
            var an = go.GetComponent<Animator>();
            var sr = go.GetComponentInChildren<SpriteRenderer>();
            sb.AppendLine(name + " " + V(go.transform.position) + (an != null ? " clip " + Get(an, "state") : "")
                + (sr != null ? " alpha " + N(sr.color.a) + (sr.sprite == null ? " no sprite" : "") : ""));
        }
        return sb.Length > 0 ? sb.ToString() : "no " + name + "\n";
    }

    /// <summary>The `show` text: scene, player, enemies (EnemyController, tagged Enemy/Boss or untagged like a phantom's sword), spells, numbers, HUD alphas.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        var scene = SceneManager.GetActiveScene();
        sb.AppendLine("scene " + scene.buildIndex + " " + scene.name + " time " + N(Time.time) + " timeScale " + N(Time.timeScale));
        var pc = UnityEngine.Object.FindObjectOfType<PlayerController>();
        if (pc != null)
        {
            sb.AppendLine("player " + V(pc.transform.position) + " hp " + N(pc.hp) + "/" + N(pc.maxHP)
                + " mp lightning " + N(pc.lightningMP) + " fire " + N(pc.fireMP) + " ice " + N(pc.iceMP)
                + " element " + pc.skillType + " state " + pc.playerState + (pc.ultra ? " ultra" : "")
                + (pc.ultraSkillType != SkillType.nothing ? " ultimate " + pc.ultraSkillType : "")
                + (pc.iceShielding != null ? " shield" : "") + (pc.charging ? " charging" : "")
                + (pc.fLightningMpCantUseTime > 0 ? " lightning-locked" : "") + (pc.fFireMpCantUseTime > 0 ? " fire-locked" : "")
                + (pc.fIceMpCantUseTime > 0 ? " ice-locked" : "")
                + " clip " + (Get(pc.animator, "state") ?? pc.animator.runtimeAnimatorController?.defaultState));
        }
        var cam = UnityEngine.Camera.main;
        if (cam != null)
        {
            sb.AppendLine("camera " + V(cam.transform.position) + " fov " + N(cam.fieldOfView));
        }
        var tutorial = UnityEngine.Object.FindObjectOfType<TutorialController>();
        if (tutorial != null)
        {
            sb.AppendLine("tutorial step " + tutorial.tutorialStep);
        }
        var hw = UnityEngine.Object.FindObjectOfType<HandwritingContorler>();
        var ub = UnityEngine.Object.FindObjectOfType<UltraButtonController>();
        if (pc != null && hw != null && ub != null && Get(ub, "imgBackGround") is Image[] bg)
        {
            // Ultimates: drawing, panel alpha, the element backgrounds, locks L/F/I, giant and strike time left, speed.
            float panel = hw.GetComponent<Image>().color.a, lit = bg.Sum(i => i.color.a);
            float locks = pc.fLightningMpCantUseTime + pc.fFireMpCantUseTime + pc.fIceMpCantUseTime;
            if (hw.startDrawing || panel > 0 || lit > 0 || locks > 0 || pc.ultraSkillType != SkillType.nothing)
            {
                sb.AppendLine("ultimate" + (hw.startDrawing ? " drawing" : "") + " panel " + N(panel) + " light "
                    + string.Join("/", bg.Select(i => N(i.color.a))) + " locks " + N(pc.fLightningMpCantUseTime) + "/"
                    + N(pc.fFireMpCantUseTime) + "/" + N(pc.fIceMpCantUseTime) + " giant " + N(pc.iceUltraCountDown)
                    + " strikes " + N(pc.lightningUltraCountDown) + " speed " + N(pc.moveSpeed) + " signs "
                    + UnityEngine.Object.FindObjectsOfType<FireSignController>().Length + " bolts "
                    + UnityEngine.Object.FindObjectsOfType<LightningUltraSkill>().Length);
            }
        }
        foreach (var tag in new[] { "Enemy", "Boss", "Untagged" })
        {
            foreach (var go in GameObject.FindGameObjectsWithTag(tag))
            {
                var e = go.GetComponent<EnemyController>();
                if (e != null)
                {
                    sb.AppendLine(tag.ToLower() + " " + go.name + " " + V(go.transform.position) + " hp " + N(e.hp) + " state " + e.state
                        + (go.GetComponent<Animator>() is Animator an ? " clip " + Get(an, "state") : ""));
                }
            }
        }
        // The player's spells (position, scale, clip, a bolt's line alpha) and damage numbers on screen.
        foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            string n = go.name.Replace("(Clone)", "");
            if (n.StartsWith("Number") && go.GetComponentInChildren<Text>() is Text t)
            {
                sb.AppendLine("number " + t.text + " " + V(go.transform.position));
            }
            else if (n != go.name && Array.IndexOf(Spells, n) >= 0)
            {
                var line = go.GetComponent<LineRenderer>();
                var anim = go.GetComponentInChildren<Animator>();
                sb.AppendLine("spell " + n + " " + V(go.transform.position) + " scale " + N(go.transform.localScale.x)
                    + (anim != null ? " clip " + Get(anim, "state") : "") + (line != null ? " line " + N(line.startColor.a) + " to " + V(line.GetPosition(line.positionCount - 1)) : ""));
            }
        }
        var ui = UnityEngine.Object.FindObjectOfType<UIManager>();
        if (ui != null)
        {
            sb.Append("ui");
            foreach (var f in new[] { "mainCanvasGroup", "hpBarGroup", "inkBottleGroup", "CastAreaGroup", "joyStickGroup", "dashGroup", "skipCanvasGroup" })
            {
                if (Get(ui, f) is CanvasGroup g && g != null)
                {
                    sb.Append(" " + f.Replace("CanvasGroup", "").Replace("Group", "") + " " + N(g.alpha) + (g.blocksRaycasts ? "" : "(off)"));
                }
            }
            foreach (var f in new[] { "imgFadeBlack", "imgFadeWhite" })
            {
                if (Get(ui, f) is Image i && i != null)
                {
                    sb.Append(" " + f.Substring(7).ToLower() + " " + N(i.color.a));
                }
            }
            var bar = UnityEngine.Object.FindObjectOfType<HPBarControll>();
            sb.AppendLine(bar != null ? " hpBarWidth " + N(bar.transform.localScale.x) : "");
        }
        return sb.ToString();
    }
}
