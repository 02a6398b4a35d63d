// The engine's part of the game, on the engine stand-in: builds the scene in code, runs frames on a
// simulated clock, turns typed commands into taps, keys and button clicks, and tells what the screen
// shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one built scene and drives it. Run turns a command into a list of frames, and each entry
/// is the event handler for one Engine.Frame. Show reads the state back as text. Buttons maps each
/// command word to the button it clicks. The constructor calls Engine.Reset, which empties
/// Engine.Objects and the static fields, so building a second Game leaves the first one's objects
/// out of every later frame.
/// </summary>
public class Game
{
    /// <summary>
    /// One frame lasts 1/32 s, so "wait 1" runs 32 frames.
    /// </summary>
    public const float Step = 1 / 32f;
    /// <summary>
    /// This is the middle of the 1080 by 1920 screen. The mouse is put back here before every frame
    /// in which it is not held.
    /// </summary>
    static readonly Vector3 Center = new Vector3(540, 960, 0);
    public readonly GameManager Manager;
    public readonly SelectPanelScript Select;
    /// <summary>
    /// AddButton fills this map. A later button added under the same command replaces the earlier
    /// one.
    /// </summary>
    public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
    readonly Camera cam;
    /// <summary>
    /// This set holds the fragments that have already had their collision. It is never cleared, so
    /// each fragment object gets at most one OnCollisionEnter2D while this Game lives.
    /// </summary>
    readonly HashSet<FractureScript> touched = new HashSet<FractureScript>();

    /// <summary>
    /// The scene is built under an inactive root and woken at once, as a loaded scene; prefabs stay
    /// under an inactive holder, so only their copies run.
    /// </summary>
    public Game(string prefsFile = "PlayerPrefs.txt")
    {
        // Reset runs first so that objects, timers and statics left from an earlier game are gone
        // before the build starts. Setting FilePath drops the cached values, so the next read
        // loads the new file.
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        // The scene root starts inactive, so nothing added under it wakes until the scene is
        // switched on at the end of the constructor. Activate then walks the whole tree.
        GameObject scene = Make("Scene", null, false);
        // The holder is never switched on, so prefabs under it never get Awake, Start or Update.
        // Their Instantiate copies have no parent, so those copies are live.
        GameObject prefabs = Make("Prefabs", null, false);
        Sprite blank = new Sprite(1, 1);
        GameObject tapEffect = Make("TapEffect", prefabs);
        tapEffect.AddComponent<ParticleSystem>();
        // A single Fract tree is shared by every tool through both of its fields.
        GameObject toolFract = Fragments(Make("Fract", prefabs), blank);

        GameObject[] players = new GameObject[18];
        for (int i = 0; i < players.Length; i++)
        {
            GameObject p = players[i] = Make("Object" + i, prefabs);
            p.AddComponent<Animator>();
            p.AddComponent<AudioSource>();
            ObjectManager om = p.AddComponent<ObjectManager>();
            om.Crack = Make("Crack", p);
            om.Crack.AddComponent<SpriteRenderer>();
            om.Crack.AddComponent<AudioSource>();
            om.Fract = Fragments(Make("Fract", p, false), blank);
            om.Fract.AddComponent<AudioSource>();
            om.Main = Make("Main", p);
            om.Main2 = Make("Main2", p);
            om.objExpo = Make("expo", p, false);
            om.FlareObj = Make("flare", p, false);
            om.CrackSprs = Enumerable.Repeat(blank, 7).ToArray();
            // The crack thresholds step by 2, 3 or 4 depending on the object. For example, Object1
            // gets 0, 3, 6, 9, 12, 15, 18.
            om.Cracks = Enumerable.Range(0, 7).Select(k => k * (2 + i % 3)).ToArray();
            // Camera sizes cycle 4, 5, 6 across the objects.
            om.objCamSize = 4 + i % 3;
            om.objMinZoom = 2;
            om.objMaxZoom = 8;
            // All four flags are true except the one at i % 4. For example, Object5 has tool 1
            // closed.
            om.IsToolOpen = Enumerable.Range(0, 4).Select(t => t != i % 4).ToArray();
        }

        GameObject[] tools = new GameObject[4];
        for (int t = 0; t < tools.Length; t++)
        {
            GameObject tool = tools[t] = Make("Tool" + t, prefabs);
            tool.AddComponent<Animator>();
            tool.AddComponent<AudioSource>();
            tool.AddComponent<ParticleSystem>();
            ToolScript ts = tool.AddComponent<ToolScript>();
            ts.ToolTime = 5;
            ts.ToolKat = 3;
            ts.PartObj = Make("Sparks", tool);
            ts.PartObj.AddComponent<ParticleSystem>();
            // Both fracture fields point to the same shared Fract prefab.
            ts.IronFract = ts.LiteralFract = toolFract;
        }

        GameObject manager = Make("GameManager", scene);
        manager.AddComponent<AudioSource>();
        ReklamScript ads = manager.AddComponent<ReklamScript>();
        ads.IsReklamBanner = ads.IsReklamInterstitial = true;
        GameManager gm = Manager = manager.AddComponent<GameManager>();
        gm.Players = players;
        gm.Tools = tools;
        gm.Part = tapEffect;
        gm.objExpo = Make("Expo", prefabs);
        GameObject canvas = Make("Canvas", scene);
        gm.LoadingPanel = Make("Loading", canvas);
        gm.PanelSelect = Make("Select", canvas, false);
        gm.PanelTop = Make("Top", canvas, false);
        gm.PanelTools = Make("Tools", canvas, false);
        gm.ExitPanel = Make("Exit", canvas, false);
        gm.PanelWatch = Make("Watch", gm.PanelTop);
        gm.PanelWatch.AddComponent<Animator>();
        gm.WatchTop = Make("WatchTop", gm.PanelWatch);
        gm.ImgWatchTop = gm.WatchTop.AddComponent<Image>();
        gm.WatchBottom = Make("WatchBottom", gm.PanelWatch);
        gm.ImgWatchBottom = gm.WatchBottom.AddComponent<Image>();
        gm.btnToolMain = AddButton(Make("ToolsButton", gm.PanelTop), "tools", gm.ActToolsPanel).gameObject;
        gm.PlayerLevelSay = Make("Bar", gm.PanelTop);
        gm.PlayerLevelSay.AddComponent<Image>();
        gm.txtMeasure = Make("Measure", gm.PanelTop).AddComponent<Text>();
        AddButton(Make("Menu", gm.PanelTop), "menu", gm.ActSelectPanel);
        gm.btnTools = new Button[4];
        gm.ImgbtnTools = new Image[4];
        for (int t = 0; t < 4; t++)
        {
            // The for variable is one variable shared by every closure. Without this copy, every
            // lambda would call OpenTool(4).
            int no = t;
            gm.btnTools[t] = AddButton(Make("Tool" + t, gm.PanelTools), "tool " + t, () => gm.OpenTool(no));
            gm.ImgbtnTools[t] = gm.btnTools[t].gameObject.AddComponent<Image>();
        }
        GameObject sound = AddButton(Make("Sound", canvas), "sound", gm.ActSound).gameObject;
        gm.SoundOn = Make("SoundOn", sound);
        gm.SoundOf = Make("SoundOff", sound);
        AddButton(Make("ExitButton", canvas), "exit", gm.ActExitPanel);
        AddButton(Make("Quit", gm.ExitPanel), "quit", gm.ExitGame);
        AddButton(Make("Privacy", canvas), "privacy", gm.PrivacyLink);

        SelectPanelScript select = Select = gm.PanelSelect.AddComponent<SelectPanelScript>();
        select.objGameManager = manager;
        select.Panels = Enumerable.Range(0, 4).Select(k => Make("Page" + k, gm.PanelSelect)).ToArray();
        select.BtnNext = AddButton(Make("Next", gm.PanelSelect), "next", select.NextPanel).gameObject;
        select.BtnPrevious = AddButton(Make("Previous", gm.PanelSelect), "previous", select.PreviousPanel).gameObject;
        AddButton(Make("Play", gm.PanelSelect), "play", select.PlayGame);
        // Nine buttons on each of the first two pages, then two more on each of the last two.
        select.PlayerButtons = new GameObject[22];
        for (int n = 0; n < select.PlayerButtons.Length; n++)
        {
            int no = n;
            // Buttons 0 to 8 go to page 0 and 9 to 17 to page 1. After that, each pair moves to
            // the next page: n = 18 or 19 goes to page 2, and n = 21 goes to page 3.
            GameObject page = select.Panels[n < 18 ? n / 9 : 2 + (n - 18) / 2];
            GameObject b = select.PlayerButtons[n] = AddButton(Make("Player" + n, page), "select " + n, () => select.SelectPlayer(no)).gameObject;
            PlayerButtonScript pb = b.AddComponent<PlayerButtonScript>();
            pb.ImageLock = Make("Lock", b);
            pb.ImageCheck = Make("Check", b);
            pb.ImagePlayer = Make("Picture", b);
            pb.ImagePlayerLevel = Make("Bar", b);
            pb.ImagePlayerLevel.AddComponent<Image>();
        }

        GameObject camera = Make("Main Camera", scene);
        camera.transform.position = new Vector3(0, 0, -10);
        cam = camera.AddComponent<Camera>();
        CameraScript cs = camera.AddComponent<CameraScript>();
        cs.mouseSensitivity = 0.01f;
        cs.BackGround = Make("Background", scene);
        cs.BackGround.AddComponent<SpriteRenderer>().sprite = new Sprite(2, 2);
        // Switching the scene on wakes every component built above in one pass.
        scene.SetActive(true);
    }

    /// <summary>
    /// The new object has no components yet, so SetActive wakes nothing. A component added later
    /// gets Awake at once only if the object's whole parent chain is active.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.SetActive(active);
        g.transform.SetParent(parent?.transform);
        return g;
    }

    /// <summary>
    /// The Fract gets a collider, plus three child fragments, each with its own collider, body and
    /// FractureScript. Show reads the first child.
    /// </summary>
    static GameObject Fragments(GameObject fract, Sprite art)
    {
        fract.AddComponent<PolygonCollider2D>();
        for (int f = 0; f < 3; f++)
        {
            GameObject piece = Make("Fragment" + f, fract);
            piece.AddComponent<SpriteRenderer>().sprite = art;
            piece.AddComponent<Rigidbody2D>();
            piece.AddComponent<PolygonCollider2D>();
            piece.AddComponent<FractureScript>().JumpPower = 100;
        }
        return fract;
    }

    /// <summary>
    /// The command text is the key that Click later looks up. On a duplicate key, the last button
    /// registered wins.
    /// </summary>
    Button AddButton(GameObject g, string command, Action click)
    {
        Button b = g.AddComponent<Button>();
        b.onClick = click;
        Buttons[command] = b;
        return b;
    }

    /// <summary>
    /// Runs one command, at least one frame, and tells what the screen shows after it.
    /// </summary>
    public string Run(string command)
    {
        // Empty entries are dropped, so extra spaces do not matter. A blank line has no first word
        // and returns "" without running a frame.
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each entry is one frame's events. A null entry runs a frame with no input.
        List<Action> frames = new List<Action>();
        switch (w.FirstOrDefault())
        {
            case null:
                return "";
            case "wait":
                // Seconds are turned into frames, rounded, with at least one. For example, "wait
                // 0.5" gives 16 frames, and "wait 0.01" gives 0.32, which rounds to 0 and becomes
                // 1.
                frames.AddRange(new Action[Math.Max(1, (int)Math.Round(Number(w[1]) / Step))]);
                break;
            // A tap takes two frames: press in the first, release in the second.
            case "tap":
                frames.Add(Press);
                frames.Add(Release);
                break;
            case "hold":
                frames.Add(Press);
                break;
            case "release":
                frames.Add(Release);
                break;
            case "drag":
                // A drag takes four frames. The mouse goes down, moves by the given offset from
                // the centre, rests for a frame, and is then let go. The position survives between
                // frames because it is only reset while the mouse is not held.
                frames.Add(() => Input.MouseDown = Input.MouseHeld = true);
                frames.Add(() => Input.mousePosition = Center + new Vector3(Number(w[1]), Number(w[2]), 0));
                frames.Add(null);
                frames.Add(() => Input.MouseHeld = false);
                break;
            case "pinch":
                // A pinch takes three frames. The fingers spread by d, then hold still with zero
                // delta, then lift.
                frames.Add(() => Pinch(Number(w[1])));
                frames.Add(() => Pinch(0));
                frames.Add(() => Input.Touches = new Touch[0]);
                break;
            case "back":
                // The Escape key counts for one frame only, because Frame clears KeysDown at its
                // end.
                frames.Add(() => Input.KeysDown.Add(KeyCode.Escape));
                break;
            case "pause":
                // Only the pause is sent, with true. No resume follows.
                frames.Add(() => Engine.Broadcast("OnApplicationPause", true));
                break;
            default:
                // The words are rejoined with single spaces, so "tool  2" still matches the "tool
                // 2" key.
                frames.Add(() => Click(string.Join(" ", w)));
                break;
        }
        // If a frame quits the app, the command's remaining frames are skipped.
        foreach (Action events in frames.TakeWhile(f => !Application.IsQuit))
        {
            // Taps therefore land at the centre unless the mouse is being held.
            Input.mousePosition = Input.MouseHeld ? Input.mousePosition : Center;
            Engine.Frame(Step, events);
            // Collisions run after each frame, so fragments switched on in that frame collide in
            // that same frame.
            Collide();
        }
        return Show();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way under every locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Press()
    {
        Input.MouseDown = Input.MouseHeld = true;
        Tell("OnMouseDown");
    }

    static void Release()
    {
        Input.MouseHeld = false;
        Tell("OnMouseUp");
    }

    /// <summary>
    /// Taps land on the object in the middle of the screen.
    /// </summary>
    static void Tell(string message)
    {
        // Mouse messages go straight to the current player without a hit test. With no current
        // player, they are dropped.
        if (GameManager.CurrentPlayer != null)
        {
            GameManager.CurrentPlayer.SendMessage(message);
        }
    }

    /// <summary>
    /// Two fingers on the middle line, d pixels further apart than before this frame.
    /// </summary>
    static void Pinch(float d)
    {
        // At d = 0 the fingers are at x = 40 and x = 1040, 1000 apart. At d = 100 they are at x =
        // -10 and x = 1090, 1100 apart, and the deltas of ∓50 put their previous distance back at
        // 1000.
        Input.Touches = new[]
        {
            new Touch { position = new Vector2(40 - d / 2, 960), deltaPosition = new Vector2(-d / 2, 0) },
            new Touch { position = new Vector2(1040 + d / 2, 960), deltaPosition = new Vector2(d / 2, 0) }
        };
    }

    /// <summary>
    /// A click reaches a button only while it is shown and enabled, as the event system does.
    /// </summary>
    void Click(string command)
    {
        // A known command does nothing when its button is disabled or sits under an inactive
        // panel.
        if (Buttons.TryGetValue(command, out Button b) && b.enabled && b.gameObject.activeInHierarchy)
        {
            b.onClick();
        }
        else
        {
            // The message shows up in the next Show output, indented.
            Debug.Log(command + ": no such button shown and enabled");
        }
    }

    /// <summary>
    /// The physics' part: fragments start touching the Fract they lie in, so each solid one gets
    /// one OnCollisionEnter2D with it.
    /// </summary>
    void Collide()
    {
        // The list is copied first because SendMessage may create or destroy objects and so change
        // Engine.Objects. Only an object's first FractureScript is used.
        foreach (FractureScript f in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<FractureScript>()).Where(f => f != null).ToList())
        {
            // Fragments whose collider is a trigger are skipped. One recorded in the set is never
            // sent again, even if it turns solid later.
            if (!f.GetComponent<PolygonCollider2D>().isTrigger && touched.Add(f))
            {
                // The Fract that holds the fragment stands in as the thing it hit.
                f.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = f.transform.parent.gameObject });
            }
        }
    }

    public string Show()
    {
        GameManager gm = Manager;
        StringBuilder s = new StringBuilder();
        // Log lines are printed once, indented, and then cleared so the next Show does not repeat
        // them.
        foreach (string line in Debug.Lines)
        {
            s.AppendLine("  " + line);
        }
        Debug.Lines.Clear();
        // Panels are listed in this fixed order, by their own active flag, whatever their parents'
        // state.
        s.AppendLine("panels: " + string.Join(" ", new[] { gm.LoadingPanel, gm.PanelSelect, gm.PanelTop, gm.PanelTools, gm.ExitPanel }.Where(p => p.activeSelf).Select(p => p.name)));
        if (gm.PanelSelect.activeSelf)
        {
            // The page index is that of the first active page, or -1 if none is active. For
            // example, a button may show as "Player3 locked" or as "Player4 checked bar 0.5".
            s.AppendLine("page " + Array.FindIndex(Select.Panels, p => p.activeSelf) + ": " + string.Join(", ", Select.PlayerButtons.Where(b => b.activeInHierarchy)
                .Select(b => b.GetComponent<PlayerButtonScript>())
                .Select(b => b.gameObject.name + (b.ImageLock.activeSelf ? " locked" : (b.ImageCheck.activeSelf ? " checked" : "") + " bar " + F(b.ImagePlayerLevel.transform.localScale.x)))));
        }
        if (gm.PanelTop.activeSelf)
        {
            // Either the tools button shows, or the two sand glass halves are given by their
            // vertical scales.
            s.AppendLine(gm.txtMeasure.text + " bar " + F(gm.PlayerLevelSay.transform.localScale.x)
                + (gm.btnToolMain.activeSelf ? ", tools button" : ", sand glass top " + F(gm.WatchTop.transform.localScale.y) + " bottom " + F(gm.WatchBottom.transform.localScale.y)));
        }
        if (gm.PanelTools.activeSelf)
        {
            s.AppendLine("tools: " + string.Join(", ", gm.btnTools.Select((b, t) => t + (b.enabled ? " on" : " off"))));
        }
        if (GameManager.CurrentPlayer != null)
        {
            ObjectManager om = GameManager.CurrentPlayer.GetComponent<ObjectManager>();
            // The first child is the first fragment that Fragments made. Its scale and trigger
            // flag stand for the whole broken object.
            Transform piece = om.Fract.transform.GetChild(0);
            s.AppendLine(GameManager.CurrentPlayer.name + (om.Fract.activeSelf
                ? " broke, fragments at scale " + F(piece.localScale.x) + (piece.GetComponent<PolygonCollider2D>().isTrigger ? " as triggers" : "")
                : " crack stage " + GameManager.CrackStatus) + (GameManager.STtool != null ? ", " + GameManager.STtool.name + " in use" : ""));
        }
        Vector3 at = cam.transform.position;
        Color c = cam.backgroundColor;
        s.AppendLine("sound " + (GameManager.IsSound ? "on" : "off") + ", camera size " + F(cam.orthographicSize) + " at " + F(at.x) + "," + F(at.y)
            + ", colour " + F(c.r) + "," + F(c.g) + "," + F(c.b));
        return s.ToString();
    }

    /// <summary>
    /// This prints at most two decimals and drops trailing zeros: 2 gives "2", 0.5 gives "0.5" and
    /// 1/3 gives "0.33".
    /// </summary>
    static string F(float x) => x.ToString("0.##", CultureInfo.InvariantCulture);
}
