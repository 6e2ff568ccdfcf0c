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
///   show                         scene, player, enemies, HUD alphas
/// </summary>
static class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static bool stickDown;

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
            case "show":
                Console.Write(Show());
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

    /// <summary>The `show` text: scene, player, enemies (tagged Enemy/Boss with EnemyController), HUD alphas.</summary>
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
        foreach (var tag in new[] { "Enemy", "Boss" })
        {
            foreach (var go in GameObject.FindGameObjectsWithTag(tag))
            {
                var e = go.GetComponent<EnemyController>();
                if (e != null)
                {
                    sb.AppendLine(tag.ToLower() + " " + go.name + " " + V(go.transform.position) + " hp " + N(e.hp) + " state " + e.state);
                }
            }
        }
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.transform.parent?.name.StartsWith("Number") == true))
        {
            sb.AppendLine("number " + t.text + " " + V(t.transform.position));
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
