// The host's part, which Unity would do: builds the scene (its data, by code), runs frames, delivers the
// pointer and prints the screen as text. The tests build their scenes with the same code.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Scrpts.Game_Level;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code with every piece wired in, then plays pointer events into it and
/// reads it back as text. Each pointer step runs frames afterwards, so Starts, Updates and delayed
/// coroutines have finished before the screen is read.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Keyed "board", "backpack" and "shop", plus "spawner" in the editor; an unknown key makes the
    /// indexer throw KeyNotFoundException.
    /// </summary>
    public readonly Dictionary<string, GameGridControler> Panels = new Dictionary<string, GameGridControler>();
    public readonly List<LevelButtonRenderer> Buttons = new List<LevelButtonRenderer>();
    public readonly Text Message;
    public readonly GameLevel GameLevel;
    /// <summary>
    /// Set by Down and cleared by Up; while it is null, Drag and Up return at once.
    /// </summary>
    ObjectUIExtension pressed;

    /// <summary>Build index 1 is the level scene; any other is the level editor, with its spawner panel.</summary>
    public GameScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        var root = new GameObject("Scene");
        // The root stays inactive while it is being built, as Unity does for inactive objects, so
        // no component wakes before the reflected private fields below are set.
        root.SetActive(false);

        Child("Main Camera", root.transform).AddComponent<Camera>().gameObject.tag = "MainCamera";
        Transform canvas = Child("Canvas", root.transform).transform;
        canvas.gameObject.tag = "Canvas";

        // Cells are 30 apart from the corner given: board cell (row 2, column 3) is at (100 + 90,
        // 900 - 60) = (190, 840), and the board spans x 100 to 700, so it never overlaps the
        // panels starting at x 800.
        Panels["board"] = Panel(canvas, PanelUIExtension.Type.GameGrid, 21, 21, 100, 900);
        Panels["backpack"] = Panel(canvas, PanelUIExtension.Type.Backpack, 4, 6, 800, 900);
        Panels["shop"] = Panel(canvas, PanelUIExtension.Type.Shop, 4, 6, 800, 700);

        Message = Child("Message", canvas).AddComponent<Text>();
        // MessageHandler writes into this Text, which Screen reads back.
        Set(Child("MessageHandler", root.transform).AddComponent<MessageHandler>(), "MessageText", Message);
        // Buttons[i] has LevelIndex i, which Click and ButtonColour rely on; button 23 sits at x
        // 100 + 690 = 790.
        for (int i = 0; i < 24; i++)
        {
            GameObject button = Child("Level " + i, canvas, new Vector3(100 + 30 * i, 100, 0));
            button.AddComponent<Image>();
            Buttons.Add(button.AddComponent<LevelButtonRenderer>());
            Buttons[i].LevelIndex = i;
        }
        // LevelButtonRenderer's Draw reads Player.Instance, so the player must exist before the
        // buttons start.
        Child("Player", root.transform).AddComponent<Player>();

        Transform holder = Child("Prefabs", root.transform).transform;
        // The holder is inactive, so the prefab templates take part in no frame; only the
        // Instantiate copies do.
        holder.gameObject.SetActive(false);
        GameObject redLaser = Laser(holder, Color.red), blueLaser = Laser(holder, Color.blue);
        // Mirrors at 0° and 90° read as '/' and '\' in Letter, and LaserSystem turns the beam the
        // same way.
        GameObject mirror = Mirror(holder, 0), mirror90 = Mirror(holder, 90), star = Star(holder);

        GameLevel = Child("GameLevel", root.transform).AddComponent<GameLevel>();
        // The names must match GameLevel's private instance fields; an unmatched name makes
        // GetField return null and SetValue throw.
        Set(GameLevel, "GridContainer", Panels["board"]);
        Set(GameLevel, "InventoryContainer", Panels["backpack"]);
        Set(GameLevel, "ShopContainer", Panels["shop"]);
        Set(GameLevel, "Prefabs", new ObjectsPrefabs
        {
            LaserPrefabs = new[] { new LaserPrefab { Prefab = redLaser, LaserColor = Color.red }, new LaserPrefab { Prefab = blueLaser, LaserColor = Color.blue } },
            MirrorPrefabs = new[] { new MirrorPrefab { Prefab = mirror, MirrorType = MirrorType.Default }, new MirrorPrefab { Prefab = mirror90, MirrorType = MirrorType.Default } },
            StarPrefab = new StarPrefab { Prefab = star },
        });

        if (buildIndex != 1)
        {
            Panels["spawner"] = Panel(canvas, PanelUIExtension.Type.EditorSpawner, 1, 5, 800, 500);
            GameObject[] prefabs = { redLaser, blueLaser, mirror, mirror90, star };
            for (int i = 0; i < prefabs.Length; i++)
            {
                Transform cell = Cell("spawner", 0, i);
                // The copy keeps the prefab's rotation, so the 90° mirror stays '\'. It is
                // parented to the cell and tagged with the spawner type.
                Object.Instantiate(prefabs[i], cell.position, prefabs[i].transform.rotation, cell).GetComponent<ObjectUIExtension>().type = PanelUIExtension.Type.EditorSpawner;
            }
        }

        // Waking here, then running several frames, lets every button Start and Draw its colour
        // before the first Screen.
        root.SetActive(true);
        Frames(8);
    }

    /// <summary>
    /// Walks container, then row, then column, matching how Panel built them.
    /// </summary>
    public Transform Cell(string panel, int row, int column) => Panels[panel].GridContainer.GetChild(row).GetChild(column);

    /// <summary>Presses the pointer on the piece in that cell, if there is one.</summary>
    public void Down(string panel, int row, int column)
    {
        Transform cell = Cell(panel, row, column);
        // An empty cell leaves everything, pressed included, as it is.
        if (cell.childCount == 0) return;
        // The pointer is placed before OnPointerDown, so the handler sees the cell's position.
        Input.mousePosition = cell.position;
        // The last child is the topmost piece when a cell holds more than one.
        pressed = cell.GetChild(cell.childCount - 1).GetComponent<ObjectUIExtension>();
        pressed.OnPointerDown(new PointerEventData());
        // A drop's broadcast waits for the end of the frame and a fixed step, and each yield is
        // resumed only in a later Engine.Frame, so a single frame would not be enough.
        Frames();
    }

    public void Drag(string panel, int row, int column)
    {
        if (pressed == null) return;
        Input.mousePosition = Cell(panel, row, column).position;
        pressed.OnDrag(new PointerEventData());
        Frames();
    }

    public void Up()
    {
        if (pressed == null) return;
        pressed.OnPointerUp(new PointerEventData());
        pressed = null;
        Frames();
    }

    public void Click(int level)
    {
        Buttons[level].OnPointerClick(new PointerEventData());
        Frames();
    }

    public void Move(string fromPanel, int fromRow, int fromColumn, string toPanel, int toRow, int toColumn)
    {
        Down(fromPanel, fromRow, fromColumn);
        // If the source cell is empty and nothing was pressed before, Drag and Up do nothing.
        Drag(toPanel, toRow, toColumn);
        Up();
    }

    /// <summary>Destroys the scene, as quitting does, so the levels and the profile are saved.</summary>
    public void Quit() => Engine.Quit();

    /// <summary>R red laser, B blue laser, / and \ mirrors, S star, . empty cell.</summary>
    public char Letter(string panel, int row, int column)
    {
        Transform cell = Cell(panel, row, column);
        if (cell.childCount == 0) return '.';
        Transform piece = cell.GetChild(cell.childCount - 1);
        if (piece.TryGetComponent(out StarRenderer _)) return 'S';
        // Any colour other than red reads as 'B'.
        if (piece.TryGetComponent(out LaserRenderer laser)) return laser.LaserSystem.LaserColor == Color.red ? 'R' : 'B';
        // Whatever is neither a star nor a laser reads as a mirror by quarter turns: 90° gives 1,
        // odd, so '\'; 180° gives 2, so '/'.
        return Mathf.RoundToInt(piece.rotation.eulerAngles.z / 90f) % 2 == 0 ? '/' : '\\';
    }

    public string ButtonColour(int level)
    {
        Color color = Buttons[level].GetComponent<Image>().color;
        // Any colour other than green or white reports "gray".
        return color == Color.green ? "green" : color == Color.white ? "white" : "gray";
    }

    /// <summary>
    /// Each panel name is followed by one line per row with a letter per cell. Then come the
    /// message and "levels: 0:gray 1:white …".
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        foreach (var panel in Panels)
        {
            screen.AppendLine(panel.Key);
            for (int row = 0; row < panel.Value.GridContainer.childCount; row++)
            {
                int columns = panel.Value.GridContainer.GetChild(row).childCount;
                screen.AppendLine(new string(Enumerable.Range(0, columns).Select(column => Letter(panel.Key, row, column)).ToArray()));
            }
        }
        screen.AppendLine("message: " + Message.text);
        screen.AppendLine("levels: " + string.Join(" ", Enumerable.Range(0, Buttons.Count).Select(i => i + ":" + ButtonColour(i))));
        return screen.ToString();
    }

    static void Frames(int count = 6)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    static GameObject Child(string name, Transform parent, Vector3 position = default)
    {
        var child = new GameObject(name);
        // The position is set after parenting and is a world position.
        child.transform.SetParent(parent);
        child.transform.position = position;
        return child;
    }

    /// <summary>Sets a serialized private field, as the scene loader would.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>A panel container, its rows and its cells, 30 pixels apart from (x, y) rightwards and down.</summary>
    static GameGridControler Panel(Transform canvas, PanelUIExtension.Type type, int rows, int columns, float x, float y)
    {
        GameGridControler panel = Child(type.ToString(), canvas).AddComponent<GameGridControler>();
        // The panel is its own container, so rows are its direct children.
        panel.GridContainer = panel.transform;
        for (int row = 0; row < rows; row++)
        {
            Transform rowTransform = Child("Row " + row, panel.transform).transform;
            for (int column = 0; column < columns; column++)
            {
                // The private "type" of each cell's PanelUIExtension carries the panel's type.
                Set(Child("Cell " + column, rowTransform, new Vector3(x + 30 * column, y - 30 * row, 0)).AddComponent<PanelUIExtension>(), "type", type);
            }
        }
        return panel;
    }

    static GameObject Piece(Transform holder, string name, float angle)
    {
        GameObject piece = Child(name, holder);
        piece.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        piece.AddComponent<Image>();
        // Every piece gets an Image and an ObjectUIExtension, which Down needs.
        piece.AddComponent<ObjectUIExtension>();
        return piece;
    }

    static GameObject Laser(Transform holder, Color color)
    {
        GameObject piece = Piece(holder, "Laser", 0);
        // The system sits on a child of the piece, giving the chain system → piece → cell → row
        // that PieceSystem and LaserSystem walk up.
        LaserSystem system = Child("LaserSystem", piece.transform).AddComponent<LaserSystem>();
        system.LaserColor = color;
        piece.AddComponent<LaserRenderer>().LaserSystem = system;
        return piece;
    }

    static GameObject Mirror(Transform holder, float angle)
    {
        GameObject piece = Piece(holder, "Mirror", angle);
        MirrorSystem system = Child("MirrorSystem", piece.transform).AddComponent<MirrorSystem>();
        system.MirrorType = MirrorType.Default;
        piece.AddComponent<MirrorRenderer>().MirrorSystem = system;
        return piece;
    }

    static GameObject Star(Transform holder)
    {
        GameObject piece = Piece(holder, "Star", 0);
        StarSystem system = Child("StarSystem", piece.transform).AddComponent<StarSystem>();
        system.type = StarType.red;
        // The star and its renderer reference each other both ways.
        system.StarRenderer = piece.AddComponent<StarRenderer>();
        system.StarRenderer.StarSystem = system;
        return piece;
    }
}
