// The start: does the Unity player's part. It builds scene 0 (the map) and scene 1 (the game) from blank placeholder
// prefabs, runs them frame by frame, and reads typed commands from standard input (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    // Every popup that GuiBase opens through PrefabLibrary.GetPopup.
    static readonly Type[] popupTypes = {
        typeof(WorldMap), typeof(DifficultySelector), typeof(WinLevelPopup), typeof(LoseLevelPopup),
        typeof(LifePopup), typeof(VipPopup), typeof(BuyScreenNew), typeof(LanguagePickerPopup), typeof(MissionPopup),
        typeof(BuySpellPopup), typeof(ConfirmPopup), typeof(RateGamePopup), typeof(SpellPopup),
        typeof(CampaignSelectionScreen), typeof(QuitMissionPopup), typeof(ReceivedGiftPopup), typeof(SendMassGiftPopup),
        typeof(SendGiftPopup), typeof(GiftNotSentTimerPopup), typeof(GiftNotSentInvitePopup),
    };
    static List<PrefabConfig> popups;

    public static void Load(int index)
    {
        Runtime.Reset();
        Runtime.LevelName = index.ToString();
        if (index == 0) BuildMap(); else BuildGame();
    }

    // Scene 0: the world map.
    public static void BuildMap()
    {
        Object("IntegrationService", typeof(IntegrationService));
        Object("AllLevels", typeof(AllLevels));
        Object("GuiBasePrefabs", typeof(GuiBasePrefabs));
        GameObject map = New("WorldMapLogic", typeof(ScreenManager), typeof(WorldMapLogic));
        map.GetComponent<WorldMapLogic>().prefabConfig = Popups();
        Fill(map.GetComponent<ScreenManager>(), false);
        map.SetActive(true);
    }

    // Scene 1: the game.
    public static void BuildGame()
    {
        AllLevels.Fill();
        Camera main = Object("Main Camera", typeof(Camera)).GetComponent<Camera>();
        main.orthographicSize = 6;
        Object("IntegrationService", typeof(IntegrationService));
        Object("SoundFxManager", typeof(SoundFxManager));
        Object("GamePrefabs", typeof(GamePrefabs));
        Object("GuiBasePrefabs", typeof(GuiBasePrefabs));
        GameGui gui = Object("GameGUI", typeof(ScreenManager), typeof(GameGui)).GetComponent<GameGui>();
        // The goal and limit panels start hidden; GameGui.SetWinCondition shows the level's own.
        foreach (Component p in new Component[] { gui.scoresPanel, gui.destroyTargetItemsPanel, gui.destroyAllJellyPanel,
            gui.destroyAllChocolatePanel, gui.collectTargetItemsPanel, gui.showTargetItemsPanel, gui.timePanel, gui.movesPanel, gui.timeMovesPanel })
            p.gameObject.SetActive(false);
        GameObject logic = New("GameLogic", typeof(GameLogic));
        GameLogic gameLogic = logic.GetComponent<GameLogic>();
        gameLogic.prefabConfig = Popups();
        gameLogic.Board = new GameObject("Board").transform;
        Fill(gameLogic, false);
        logic.SetActive(true);
    }

    static List<PrefabConfig> Popups()
    {
        if (popups == null)
        {
            popups = popupTypes.Select(t => new PrefabConfig { Prefab = Prefab(t.Name, typeof(UIPanel), t) }).ToList();
            WorldMap map = popups[0].Prefab.GetComponent<WorldMap>();
            map.Campaign1Map = Map(Campaign.FirstCampaign);
            map.Campaign2Map = Map(Campaign.SecondCampaign);
            map.Campaign3Map = Map(Campaign.ThirdCampaign);
            map.Campaign4Map = Map(Campaign.FourthCampaign);
            map.Campaign5Map = Map(Campaign.Update);
        }
        return popups;
    }

    // A campaign's map: its texture and a level button for each of its levels.
    static GameObject Map(Campaign campaign)
    {
        AllLevels.Fill();
        GameObject map = Runtime.NewTemplate(campaign + "Map");
        map.AddComponent<UIPanel>();
        Child(map, "Texture", typeof(UITexture));
        GameObject buttons = Child(map, "LevelButtons");
        foreach (LevelConfig level in CampaignSetup.Campaigns[campaign].Levels)
        {
            LevelButtonNewLoader loader = Child(buttons, "Loader", typeof(LevelButtonNewLoader)).GetComponent<LevelButtonNewLoader>();
            loader.levelIndex = level.Index;
            loader.campaign = campaign;
            loader.levelButton = Child(loader.gameObject, "Level" + level.Index, typeof(BoxCollider), typeof(UIButton), typeof(LevelButtonNew)).GetComponent<LevelButtonNew>();
        }
        return map;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        foreach (Type type in components) Fill(go.AddComponent(type), true);
        return go;
    }

    static GameObject New(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    // A scene object with its components, blank children in its serialized fields, then woken.
    static GameObject Object(string name, params Type[] components)
    {
        GameObject go = New(name, components);
        foreach (Component c in go.GetComponents<Component>()) Fill(c, false);
        go.SetActive(true);
        return go;
    }

    // A prefab: a template outside the scene, with its components and blank children.
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Runtime.NewTemplate(name);
        foreach (Type type in components) go.AddComponent(type);
        foreach (Component c in go.GetComponents<Component>()) Fill(c, true);
        return go;
    }

    // Each serialized field of a component or GameObject type that art would fill gets a blank child of that type;
    // a field named as a prefab (and everything GamePrefabs holds) gets a blank template instead.
    static void Fill(Component owner, bool inTemplate, int depth = 0)
    {
        Type type = owner.GetType();
        if ((type.Assembly != typeof(GameLogic).Assembly && type.Namespace != null) || depth > 3) return;
        foreach (FieldInfo f in Fields(type))
        {
            if (f.GetValue(owner) != null && !(f.GetValue(owner) is IList list && list.Count == 0)) continue;
            bool prefab = f.Name.ToLower().Contains("prefab") || owner is GamePrefabs;
            Type ft = f.FieldType;
            if (ft.IsArray && Blank(ft.GetElementType()))
            {
                Array a = Array.CreateInstance(ft.GetElementType(), 6);
                for (int i = 0; i < a.Length; i++) a.SetValue(Make(owner, f.Name + i, ft.GetElementType(), prefab, depth), i);
                f.SetValue(owner, a);
            }
            else if (ft == typeof(List<Color>))
            {
                f.SetValue(owner, Enumerable.Repeat(Color.white, 7).ToList());
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(AudioClip) == ft.GetGenericArguments()[0])
            {
                f.SetValue(owner, new List<AudioClip> { new AudioClip() });
            }
            else if (Blank(ft))
            {
                f.SetValue(owner, Make(owner, f.Name, ft, prefab, depth));
            }
        }
    }

    static bool Blank(Type t)
    {
        return t == typeof(GameObject) || t == typeof(AudioClip) || t == typeof(Texture2D) || t == typeof(Texture)
            || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(LevelConfig) && t != typeof(CampaignMap));
    }

    static object Make(Component owner, string name, Type t, bool prefab, int depth)
    {
        if (t == typeof(AudioClip)) return new AudioClip();
        if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D();
        GameObject go;
        if (prefab)
        {
            go = Runtime.NewTemplate(name);
            // Bombs carry their component on the prefab (Cell.AddFantikCandy fetches it).
            if (name.StartsWith("fantikPrefabs")) go.AddComponent<FantikCandy>();
            // Pieces and effects draw through a renderer child; effects are timed by their particle system.
            if (owner is GamePrefabs) { Child(go, "sprite", typeof(SpriteRenderer)); go.AddComponent<ParticleSystem>(); }
        }
        else
        {
            go = new GameObject(name);
            go.transform.parent = owner.transform;
        }
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        // Things that are dragged or tapped have a collider.
        if (t == typeof(UIDragScrollView) || t == typeof(UIButton) || t == typeof(UIToggle)) go.AddComponent<BoxCollider>();
        Component c = go.GetComponent(t) ?? go.AddComponent(t);
        Fill(c, prefab || !go.activeInHierarchy, depth + 1);
        return c;
    }

    static IEnumerable<FieldInfo> Fields(Type type)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
            }
        }
    }
}

// The typed commands.
public static class Host
{
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            switch (w[0])
            {
                case "screen": return Screen();
                case "click": return Click(line.Trim().Substring(5).Trim());
                case "swap": return Swap(int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4]));
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    Runtime.RunFor(0.1f);
                    return "pressed " + w[1];
                case "wait":
                    Runtime.RunFor(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
                    return "waited " + w[1];
                case "quit":
                    Runtime.QuitRequested = true;
                    return "bye";
            }
        }
        catch (Exception e)
        {
            return "error: " + e.Message;
        }
        return "unknown command: " + w[0];
    }

    static string Name(GameObject go)
    {
        return go.name.Replace("(Clone)", "");
    }

    static IEnumerable<KeyValuePair<string, GameObject>> Active()
    {
        var stack = new Stack<KeyValuePair<string, GameObject>>(Runtime.Roots().Reverse().Select(g => new KeyValuePair<string, GameObject>(Name(g), g)));
        while (stack.Count > 0)
        {
            var p = stack.Pop();
            if (!p.Value.activeInHierarchy) continue;
            yield return p;
            for (int i = p.Value.transform.childCount - 1; i >= 0; i--)
            {
                GameObject c = p.Value.transform.GetChild(i).gameObject;
                stack.Push(new KeyValuePair<string, GameObject>(p.Key + "/" + Name(c), c));
            }
        }
    }

    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var p in Active())
        {
            if (The.gameLogic != null && p.Key.StartsWith("GameLogic")) continue;
            var parts = new List<string>();
            UILabel label = p.Value.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) parts.Add("\"" + label.text.Replace("\n", " ") + "\"");
            UISprite sprite = p.Value.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) parts.Add("[" + sprite.spriteName + "]");
            if (p.Value.GetComponent<UIButton>() != null || p.Value.GetComponent<UIEventListener>() != null) parts.Add("(button)");
            if (parts.Count > 0) sb.AppendLine(p.Key + " " + string.Join(" ", parts));
        }
        if (The.gameLogic != null && The.gameLogic.cells != null) sb.Append(Board());
        return sb.ToString();
    }

    public static string Board()
    {
        Cell[,] cells = The.gameLogic.cells;
        var sb = new StringBuilder("board (column 0.. across, row 0.. down):\n");
        for (int r = 0; r < cells.GetLength(0); r++)
        {
            for (int c = 0; c < cells.GetLength(1); c++) sb.Append(Short(cells[r, c])).Append(' ');
            sb.AppendLine();
        }
        return sb.ToString();
    }

    // One cell: the piece (colour letter, then - | for line candies, * bomb, @ colour bomb, J joker, h harvest),
    // then its cover (c cage, j jelly, # chocolate, k collector).
    public static string Short(Cell cell)
    {
        if (cell == null || !cell.CellConfig.isAvalable) return "  ..";
        string s = "";
        CandyObject candy = cell.candy;
        if (candy != null)
        {
            string color = candy.GetColor() == ColorKind.Random ? "" : candy.GetColor().ToString().Substring(0, 1);
            if (candy is LineCandy) s = color + (Equals(typeof(LineCandy).GetField("orientation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(candy), LineCandyOrientation.Horizontal) ? "-" : "|");
            else if (candy is FantikCandy) s = color + "*";
            else if (candy is UniversalCandy) s = "@";
            else if (candy is JokerCandy) s = "J";
            else if (candy is HarvestCandy) s = color + "h";
            else s = color;
        }
        if (cell.cage) s += "c";
        if (cell.content != null) s += "j";
        if (cell.chocolate != null) s += "#";
        if (cell.collector) s += "k";
        return s.PadLeft(4);
    }

    static GameObject Find(string path)
    {
        path = path.Replace("(Clone)", "").Trim('/');
        GameObject found = null;
        foreach (var p in Active())
        {
            if (p.Key == path || p.Key.EndsWith("/" + path)) found = p.Value;
        }
        return found;
    }

    static string Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) return "no active object at " + path;
        UICamera.Notify(go, "OnClick", null);
        Runtime.RunFor(0.5f);
        return "clicked " + path;
    }

    static string Swap(int c, int r, int c2, int r2)
    {
        Cell a = The.gameLogic != null ? The.gameLogic.GetCell(c, r) : null;
        Cell b = The.gameLogic != null ? The.gameLogic.GetCell(c2, r2) : null;
        if (a == null || b == null || a.candy == null) return "no piece at " + c + " " + r;
        GameObject piece = a.candy.gameObject;
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(a.candy.transform.position));
        piece.SendMessage("OnMouseDown");
        Runtime.Frame();
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(The.gameLogic.Board.TransformPoint(b.position)));
        piece.SendMessage("OnMouseDrag");
        Runtime.Frame();
        piece.SendMessage("OnMouseUp");
        Runtime.RunFor(3f);
        return "swapped " + c + " " + r + " with " + c2 + " " + r2;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.FilePath = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");
        Runtime.LevelLoader = Scenes.Load;
        Scenes.Load(0);
        Runtime.RunFor(1f);
        string line;
        while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Run(line));
        }
        PlayerPrefs.Save();
    }
}
