// The host's part of the game, which the engine's scene files and prefabs do in the real build: it builds
// each scene and prefab in code (art is blank, a stone is an Image), runs as Android, runs the frames and
// takes typed commands. Tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using cn.bmob.api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab and scene once, then plays the game by turning typed commands into frames
/// and UI events. The shared state is the pair of stone prefabs, black and white, which Build makes
/// and every board that Board sets up reuses.
/// </summary>
public static class Host
{
    /// <summary>
    /// Game time per frame for wait: wait 0.12 runs Ceiling(0.12 / 0.05) = 3 frames of 0.05 s, so
    /// waits are rounded up to whole steps.
    /// </summary>
    const float Step = 0.05f;
    /// <summary>
    /// Both are null until Build runs, and Start checks black to build only on its first call.
    /// </summary>
    static GameObject black, white;

    /// <summary>
    /// Runs until end of input, the line quit, or the game quitting. A command whose text cannot be
    /// parsed, such as a bad number or an unknown key name, prints cannot do and the loop goes on;
    /// any other exception ends the program.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine("Commands: show, click NAME, drop N [M|-], type NAME TEXT, key Escape, wait SECONDS, quit");
        string line;
        // Application.quitting is tested before ReadLine, so after the game quits the loop does
        // not wait for another line.
        while (!Application.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.Write(Do(line));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("cannot do: " + line);
            }
        }
        // This is reached on end of input or quit as well, but prints only when the game itself
        // quit.
        if (Application.quitting)
        {
            Console.WriteLine("The game quit.");
        }
    }

    // Starts the game afresh at Zero_Scene, with the PlayerPrefs as they are.
    public static void Start()
    {
        // Prefabs and scene builders are registered once per process; later calls only reset the
        // scene state and reload.
        if (!black)
        {
            Build();
        }
        SceneManager.Clear();
        Application.platform = RuntimePlatform.Android;
        // Each Start gets a new empty temporary folder, so files that an earlier Start wrote there
        // are not seen. The platform is set before the first level loads, so that level's scripts
        // already see Android.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
        Application.LoadLevel("Zero_Scene");
        Settle();
    }

    // Runs one command and answers what it prints.
    public static string Do(string line)
    {
        // Only the first space splits, so the argument keeps its own spaces: "type LevelName My
        // Level" gives words ["type", "LevelName My Level"].
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "show":
                return Show();
            case "click":
                GameObject target = Clickable(rest);
                if (!target)
                {
                    return "nothing to click named " + rest + "\n";
                }
                // The target found by Clickable already has a click handler, so ExecuteHierarchy
                // handles the click on the target itself.
                ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, new PointerEventData(), (h, e) => h.OnPointerClick(e));
                break;
            case "drop":
                // "drop N" presses and releases on cell N; "drop N M" drags from cell N to cell M;
                // "drop N -" drags onto the Canvas, off the board.
                string[] cells = rest.Split(' ');
                // The last match is the topmost board. The answer panels' boards are plain objects
                // with the script on the panel, so this filter skips them.
                GameObject board = Live().LastOrDefault(go => go.name == "Board" && go.GetComponent<IPointerDownHandler>() != null);
                if (!board)
                {
                    return "no board here\n";
                }
                // Cells are the board's children in index order, so N is the child index 0 to 24.
                // A number that does not parse throws FormatException, which Main reports as
                // cannot do.
                GameObject from = board.transform.GetChild(int.Parse(cells[0])).gameObject;
                GameObject to = cells.Length < 2 ? from : cells[1] == "-" ? GameObject.Find("Canvas") : board.transform.GetChild(int.Parse(cells[1])).gameObject;
                // The press goes to the pressed cell with that cell as the pointer's hit. Drag and
                // release also go to the pressed cell, but carry the target as the hit: "drop 3 7"
                // releases on Cell3 with Cell7 under the pointer.
                Pointer<IPointerDownHandler>(from, from, (h, e) => h.OnPointerDown(e));
                if (cells.Length > 1)
                {
                    Pointer<IDragHandler>(from, to, (h, e) => h.OnDrag(e));
                }
                Pointer<IPointerUpHandler>(from, to, (h, e) => h.OnPointerUp(e));
                break;
            case "type":
                string[] field = rest.Split(' ', 2);
                // The last field with that name, that is, the topmost, is chosen. Its text is set
                // in one assignment, not typed key by key, and "type NAME" with no text empties
                // it.
                InputField input = Live().Select(go => go.GetComponent<InputField>()).LastOrDefault(f => f && f.gameObject.name == field[0]);
                if (!input)
                {
                    return "no input field named " + field[0] + "\n";
                }
                input.text = field.Length > 1 ? field[1] : "";
                break;
            case "key":
                // The name must match a KeyCode member exactly, case included; otherwise
                // Enum.Parse throws ArgumentException, which Main reports as cannot do.
                Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                break;
            case "wait":
                // The number is read with the invariant culture, so "0.5" works in any locale, and
                // the frames stop early if the game quits.
                for (int i = 0; i < Math.Ceiling(double.Parse(rest, CultureInfo.InvariantCulture) / Step) && !Application.quitting; i++)
                {
                    SceneManager.RunFrame(Step);
                }
                break;
            // An empty or all-space line returns at once, with no frames run.
            case "":
                return "";
            default:
                return "unknown command: " + words[0] + "\n";
        }
        // Every command that changed something is followed by zero-time frames, so its effects,
        // such as a level load or a cloud answer, show before the next command.
        Settle();
        return "";
    }

    // Lets scene loads and the cloud's answers come in without game time passing.
    static void Settle()
    {
        // Frames run with zero delta time, so game time does not move. BmobUnity answers a request
        // on a later frame, so a reply and the steps it starts arrive here, as long as the chain
        // needs fewer than ten frames.
        for (int i = 0; i < 10 && !Application.quitting; i++)
        {
            SceneManager.RunFrame(0f);
        }
    }

    /// <summary>
    /// The event goes to pressed, or to its first ancestor that handles it, while
    /// pointerCurrentRaycast names hit, so a handler that asks what is under the pointer sees hit.
    /// </summary>
    static void Pointer<T>(GameObject pressed, GameObject hit, Action<T, PointerEventData> call)
    {
        PointerEventData data = new PointerEventData();
        data.pointerCurrentRaycast.gameObject = hit;
        ExecuteEvents.ExecuteHierarchy(pressed, data, call);
    }

    /// <summary>
    /// Depth-first, each object before its children and children in child order; this is the order
    /// that Live relies on for "later is on top".
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject below in Tree(go.transform.GetChild(i).gameObject))
            {
                yield return below;
            }
        }
    }

    // The scene's live objects, parents before children; what comes later lies on top.
    static List<GameObject> Live()
    {
        return SceneManager.GetRootGameObjects().SelectMany(Tree).ToList();
    }

    /// <summary>
    /// Texts of the direct children that have a Text component, in child order; a Btn named Go
    /// gives ["Go"].
    /// </summary>
    static List<string> Labels(GameObject go)
    {
        return Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).GetComponent<Text>())
            .Where(t => t).Select(t => t.text).ToList();
    }

    // By name, else by the label it shows first, else by any label; the topmost one.
    static GameObject Clickable(string name)
    {
        // Three passes, each keeping the last, topmost match: object name, then first label, then
        // any label. A level row's first label is its number, so clicking by a level name shown in
        // Text_LevelName is found only by the third pass.
        List<GameObject> clickable = Live().FindAll(go => go.GetComponent<IPointerClickHandler>() != null);
        return clickable.LastOrDefault(go => go.name == name) ?? clickable.LastOrDefault(go => Labels(go).FirstOrDefault() == name)
            ?? clickable.LastOrDefault(go => Labels(go).Contains(name));
    }

    public static string Show()
    {
        // The music counts as playing only if a BGM clone exists and its AS_BGM source is playing;
        // with no clone the line says stopped.
        GameObject music = GameObject.Find("prefab_BGM(Clone)");
        StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName);
        text.Append(" | music " + (music && music.transform.FindChild("AS_BGM").GetComponent<AudioSource>().isPlaying ? "playing" : "stopped"));
        text.AppendLine(" | banner ad " + (AndroidActivity.current.bannerShown ? "shown" : "hidden"));
        Walk(GameObject.Find("Canvas"), "", text);
        return text.ToString();
    }

    /// <summary>
    /// Writes one line per child that Describe reports. It does not descend into the Board, since
    /// Describe draws its cells, or into Selectables, whose labels are already in their line.
    /// Children of a (Clone) object are indented two more spaces, so loaded panels show their
    /// contents nested.
    /// </summary>
    static void Walk(GameObject parent, string indent, StringBuilder text)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            GameObject go = parent.transform.GetChild(i).gameObject;
            string line = Describe(go, indent);
            if (line != null)
            {
                text.AppendLine(indent + line);
            }
            if (go.name != "Board" && !go.GetComponent<Selectable>())
            {
                Walk(go, go.name.EndsWith("(Clone)") ? indent + "  " : indent, text);
            }
        }
    }

    static string Colour(Graphic g)
    {
        // Only exact green and exact red are named; any other colour, or a missing graphic, adds
        // nothing.
        return !g ? "" : g.color == Color.green ? " (green)" : g.color == Color.red ? " (red)" : "";
    }

    static string Describe(GameObject go, string indent)
    {
        if (go.name == "Board")
        {
            // Five rows of five, each row on a new line indented two spaces past the board. An
            // empty cell is '.', a cell whose first child has a black Image is X, and any other
            // first child is O: a black stone in Cell7 puts X in row 1, column 2.
            return "Board (X black, O white)" + string.Concat(Enumerable.Range(0, 25).Select(i => (i % 5 == 0 ? "\n" + indent + "  " : "")
                + (go.transform.GetChild(i).childCount == 0 ? "." : go.transform.GetChild(i).GetChild(0).GetComponent<Image>().color == Color.black ? "X" : "O")));
        }
        Selectable s = go.GetComponent<Selectable>();
        string state = s && !s.interactable ? " (disabled)" : "";
        // Toggle and InputField derive from Selectable, so they are tested before the plain
        // Selectable case, which would otherwise describe them as buttons.
        if (go.GetComponent<Toggle>() is Toggle t)
        {
            return "toggle " + go.name + (t.isOn ? " on" : " off") + state;
        }
        if (go.GetComponent<InputField>() is InputField f)
        {
            // The placeholder's colour is shown when it is green or red.
            return "input " + go.name + " \"" + f.text + "\"" + Colour(f.transform.FindChild("Placeholder").GetComponent<Text>());
        }
        if (s)
        {
            return "button " + go.name + " \"" + string.Join(" | ", Labels(go)) + "\"" + Colour(go.GetComponent<Image>()) + state;
        }
        if (go.GetComponent<Text>() is Text label)
        {
            return go.name + ": \"" + label.text + "\"" + Colour(label);
        }
        // Other objects print only when they are clones, as panels; plain containers print
        // nothing, but Walk still lists their children.
        return go.name.EndsWith("(Clone)") ? "panel " + go.name : null;
    }

    // Builders of objects.
    static GameObject Obj(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent)
        {
            // With false the child keeps its local values, not its world position. A null parent
            // leaves the object at the root.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Its label shows the button's own name; labelName lets Board give the stone count buttons
    /// labels named Text_Black and Text_White.
    /// </summary>
    static Button Btn(string name, GameObject parent, string labelName = "Text")
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Label(labelName, button.gameObject, name);
        return button;
    }

    static Toggle Tgl(string name, GameObject parent, ToggleGroup group = null)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        toggle.group = group;
        Label("Label", toggle.gameObject, name);
        return toggle;
    }

    /// <summary>
    /// The Placeholder child shows the field's name, and the Text child starts empty.
    /// </summary>
    static InputField Field(string name, GameObject parent)
    {
        InputField field = Add<InputField>(name, parent);
        Label("Text", field.gameObject, "");
        Label("Placeholder", field.gameObject, name);
        return field;
    }

    static GameObject Prefab(string path, GameObject go)
    {
        // The object is registered under path, which is how the game's loads by path find it.
        Resources.Add(path, go);
        return go;
    }

    // A panel loaded from Resources: an Image at its root.
    static GameObject Panel(string name)
    {
        // Registered under "UI/" plus the name, e.g. "UI/prefab_Success".
        GameObject panel = new GameObject(name);
        panel.AddComponent<Image>();
        return Prefab("UI/" + name, panel);
    }

    static GameObject Stone(string name, Color color)
    {
        Image stone = new GameObject(name).AddComponent<Image>();
        stone.color = color;
        return Prefab(name, stone.gameObject);
    }

    static void Set(object script, string field, object value)
    {
        // The field must be a public instance field of the script's class; otherwise GetField
        // gives null and SetValue throws a NullReferenceException.
        script.GetType().GetField(field).SetValue(script, value);
    }

    // A board's script with its 25 cells in index order and its stones; goal labels and the stone
    // count buttons where the script has them.
    static T Board<T>(GameObject holder, GameObject parent, GameObject canvas) where T : MonoBehaviour, new()
    {
        // With no holder, the script sits on a new object named Board under parent, and the cells
        // hang from it. With a holder, the script goes on the holder, and the cells hang from a
        // separate plain Board object, which has no pointer handlers.
        T script = holder ? holder.AddComponent<T>() : Add<T>("Board", parent);
        GameObject board = holder ? Obj("Board", parent) : script.gameObject;
        // Cells Cell0 to Cell24 are made in index order, so child N is cell N, as drop expects.
        Set(script, "go_Position", Enumerable.Range(0, 25).Select(i => Obj("Cell" + i, board)).ToArray());
        Set(script, "go_Black", black);
        Set(script, "go_White", white);
        if (canvas)
        {
            // Four kinds times five give 20 labels on the canvas, named BlackRowGoal0 through
            // WhiteColGoal4. A null canvas skips them, as the answer panels do.
            foreach (string kind in new[] { "BlackRow", "BlackCol", "WhiteRow", "WhiteCol" })
            {
                Set(script, "text_" + kind + "Goal", Enumerable.Range(0, 5).Select(i => Label(kind + "Goal" + i, canvas, "")).ToArray());
            }
        }
        // The stone count buttons are added only to scripts that declare a button_Black field.
        if (typeof(T).GetField("button_Black") != null)
        {
            Set(script, "button_Black", Btn("Black", canvas, "Text_Black"));
            Set(script, "button_White", Btn("White", canvas, "Text_White"));
        }
        return script;
    }

    // The play panel, which the answer replaces: the board and the buttons under it.
    static T PlayPanel<T, TButtons>(GameObject canvas) where T : MonoBehaviour, new() where TButtons : MonoBehaviour, new()
    {
        // The board, its goal labels, the four buttons and the Time label all sit under
        // Panel_Background, so one panel holds the whole play view.
        GameObject panel = Obj("Panel_Background", canvas);
        T board = Board<T>(null, panel, panel);
        TButtons buttons = panel.AddComponent<TButtons>();
        foreach (string name in new[] { "Back", "Cancel", "Clear", "Answer" })
        {
            Set(buttons, "button_" + name, Btn(name, panel));
        }
        Set(buttons, "t_Time", Label("Time", panel, ""));
        return board;
    }

    // What every scene has: the Canvas, the music and the stone sound.
    static GameObject Canvas(GameObject bgm)
    {
        // Every scene starts with two roots, Sound and Canvas. The BGMPlay script is given the BGM
        // prefab, not an instance of it.
        GameObject sound = Obj("Sound", null);
        sound.AddComponent<BGMPlay>().go_PrefabBGM = bgm;
        sound.AddComponent<Audio>().as_SourcePutChess = Add<AudioSource>("AS_PutChess", sound);
        return Obj("Canvas", null);
    }

    static GameObject LevelButton(string name, bool opens)
    {
        GameObject button = Btn(name, null).gameObject;
        // The locked button gets no Button_Level script; the other two get one that shows its
        // number in the button's Text label.
        if (opens)
        {
            button.AddComponent<Button_Level>().t_Level = button.transform.FindChild("Text").GetComponent<Text>();
        }
        return Prefab(name, button);
    }

    /// <summary>
    /// Prefabs are made once, here. Each scene's lambda runs when its level loads and builds fresh
    /// objects that refer to those prefabs.
    /// </summary>
    static void Build()
    {
        black = Stone("prefab_Black", Color.black);
        white = Stone("prefab_White", Color.white);
        GameObject deleteMark = Stone("prefab_Delete", Color.red);
        GameObject locked = LevelButton("prefab_Lock", false), open = LevelButton("prefab_UnLock", true), current = LevelButton("prefab_UnLocking", true);

        GameObject bgm = Prefab("prefab_BGM", new GameObject("prefab_BGM"));
        bgm.AddComponent<PrefabBGM>();
        Add<AudioSource>("AS_BGM", bgm);

        GameObject row = Prefab("prefab_CustomizeLevel", new GameObject("prefab_CustomizeLevel"));
        row.AddComponent<Image>();
        row.AddComponent<Button>();
        Button_CustomizeLevel rowScript = row.AddComponent<Button_CustomizeLevel>();
        rowScript.text_Num = Label("Text_Num", row, "");
        rowScript.text_LevelName = Label("Text_LevelName", row, "");
        rowScript.text_AuthorName = Label("Text_AuthorName", row, "");
        rowScript.text_StartCount = Label("Text_StartCount", row, "");
        rowScript.text_Per = Label("Text_Per", row, "");

        Label("Text_Tips", Panel("prefab_TipText"), "");
        Panel("prefab_Loading");
        GameObject panel = Panel("prefab_HowToPlay");
        panel.AddComponent<SingleButton>().button_CloseHTP = Btn("Close", panel);
        panel = Panel("prefab_Support");
        SingleButton buttons = panel.AddComponent<SingleButton>();
        buttons.button_Support = Btn("Support", panel);
        buttons.button_CloseSupport = Btn("Close", panel);
        panel = Panel("prefab_Success");
        buttons = panel.AddComponent<SingleButton>();
        buttons.buttton_Continue = Btn("Continue", panel);
        buttons.button_Replay = Btn("Replay", panel);
        panel = Panel("prefab_Fail");
        panel.AddComponent<SingleButton>().button_Replay = Btn("Replay", panel);
        panel = Panel("prefab_Answer");
        // The answer board's script sits on the panel, and the cells hang under a plain Board
        // child; no goal labels are made.
        Board<SingleAnswer5>(panel, panel, null);
        panel.AddComponent<SingleButton>().button_ReAnswer = Btn("ReAnswer", panel);
        panel = Panel("prefab_CustomizeSuccess");
        panel.AddComponent<CustomizeButton>().button_Replay = Btn("Replay", panel);
        panel = Panel("prefab_CustomizeFail");
        panel.AddComponent<CustomizeButton>().button_Replay = Btn("Replay", panel);
        panel = Panel("prefab_CustomizeAnswer");
        Board<CustomizeAnswer>(panel, panel, null);
        panel.AddComponent<CustomizeButton>().button_ReAnswer = Btn("ReAnswer", panel);
        panel = Panel("prefab_Submit");
        panel.AddComponent<BmobUnity>();
        BmobUpload upload = panel.AddComponent<BmobUpload>();
        upload.inputfield_LevelName = Field("LevelName", panel);
        upload.inputfield_AuthorName = Field("AuthorName", panel);
        upload.button_Cancel = Btn("Cancel", panel);
        upload.button_Submit = Btn("Submit", panel);

        SceneManager.Register("Zero_Scene", () => Canvas(bgm).AddComponent<Zero_Scene>());
        SceneManager.Register("Start_Scene", () =>
        {
            GameObject canvas = Canvas(bgm);
            Start_Scene start = canvas.AddComponent<Start_Scene>();
            start.button_Go = Btn("Go", canvas);
            start.button_Edit = Btn("Edit", canvas);
            start.button_How = Btn("How", canvas);
            start.button_Support = Btn("Support", canvas);
            start.button_Exit = Btn("Exit", canvas);
            start.toggle_BGM = Tgl("BGM", canvas);
            start.toggle_SoundEffect = Tgl("SoundEffect", canvas);
        });
        SceneManager.Register("Level_Choose_Scene", () =>
        {
            GameObject canvas = Canvas(bgm);
            LevelChooseInit levels = Add<LevelChooseInit>("LevelGrid", canvas);
            // Fifty slots, Slot1 to Slot50, children of LevelGrid in order.
            levels.go_LevelGrid = Enumerable.Range(1, 50).Select(i => Obj("Slot" + i, levels.gameObject)).ToArray();
            levels.go_Lock = locked;
            levels.go_UnLock = open;
            levels.go_UnLocking = current;
            levels.button_Back = Btn("Back", canvas);
            levels.button_Switch = Btn("Switch", canvas);
        });
        SceneManager.Register("Play5_Scene", () =>
        {
            SinglePlay5 play = PlayPanel<SinglePlay5, SingleButton>(Canvas(bgm));
            // The level label sits in Panel_Background, beside the board, not on the Canvas.
            play.text_Level = Label("Text_Level", play.transform.parent.gameObject, "");
        });
        SceneManager.Register("InitPosition", () =>
        {
            GameObject canvas = Canvas(bgm);
            InitPosition edit = Board<InitPosition>(null, canvas, canvas);
            edit.go_Delete = deleteMark;
            // The Black, White and Delete toggles share one group, so turning one on turns the
            // others off.
            ToggleGroup group = canvas.AddComponent<ToggleGroup>();
            edit.toggle_Black = Tgl("Black", canvas, group);
            edit.toggle_White = Tgl("White", canvas, group);
            edit.toogle_Delete = Tgl("Delete", canvas, group);
            CreateButton create = canvas.AddComponent<CreateButton>();
            create.button_Back = Btn("Back", canvas);
            create.buttton_Continue = Btn("Continue", canvas);
        });
        SceneManager.Register("MakeResult", () =>
        {
            GameObject canvas = Canvas(bgm);
            Board<MakeResult>(null, canvas, canvas);
            CreateButton create = canvas.AddComponent<CreateButton>();
            create.button_Cancel = Btn("Cancel", canvas);
            create.button_Clear = Btn("Clear", canvas);
            create.button_BackCreate = Btn("BackCreate", canvas);
            create.button_Submit = Btn("Submit", canvas);
        });
        SceneManager.Register("Customize_Level_Scene", () =>
        {
            GameObject canvas = Canvas(bgm);
            Customize_Level_Scene list = canvas.AddComponent<Customize_Level_Scene>();
            canvas.AddComponent<BmobUnity>();
            list.button_Switch = Btn("Switch", canvas);
            list.if_SearchInfo = Field("SearchInfo", canvas);
            list.button_SearchAuthor = Btn("Search", canvas);
            list.glg_LevelGrid = Add<GridLayoutGroup>("LevelGrid", canvas);
            list.go_CustomizeLevel = row;
        });
        SceneManager.Register("CustomizePlay5", () =>
        {
            PlayPanel<CustomizePlay5, CustomizeButton>(Canvas(bgm)).gameObject.AddComponent<BmobUnity>();
        });
    }
}
