using System.Linq;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using Xunit;

/// <summary>Scenes as the example builds them; a level is laid out in the editor (scene 2) and played in scene 1.</summary>
public class SceneTests : SaveFolderTest
{
    GameScene scene;

    GameScene Load(int buildIndex)
    {
        // The previous scene is quit before the next is built, so two scenes never share the
        // engine.
        scene?.Quit();
        return scene = new GameScene(buildIndex);
    }

    /// <summary>
    /// Level 0: a red laser at (5, 2) whose beam misses the red star at (8, 6), a blue laser at (8, 2) whose
    /// beam reaches it, a '\' mirror in the backpack.
    /// </summary>
    GameScene DesignLevel0()
    {
        // Scene 2 is the editor: every piece comes from the spawner panel at no cost.
        Load(2);
        scene.Move("spawner", 0, 0, "board", 5, 2);
        scene.Move("spawner", 0, 4, "board", 8, 6);
        scene.Move("spawner", 0, 1, "board", 8, 2);
        scene.Move("spawner", 0, 3, "backpack", 0, 0);
        // Scene 1 plays the level just designed. The designer's pieces are fixed there.
        return Load(1);
    }

    CellData Stored(GameLevelData[] levels, string panel, int row, int column) => panel switch
    {
        "board" => levels[0].gridData.Rows[row].Cells[column],
        "backpack" => levels[0].inventoryData.Rows[row].Cells[column],
        _ => levels[0].shopData.Rows[row].Cells[column],
    };

    [Fact]
    public void AStoredLevelLoadsEachPieceFromItsPrefabIntoItsCell()
    {
        Load(2);
        scene.Move("spawner", 0, 1, "board", 2, 3);
        // Cell (20, 20) shows that the board reaches at least 21 cells each way.
        scene.Move("spawner", 0, 2, "board", 20, 20);
        scene.Move("spawner", 0, 4, "shop", 3, 5);
        Load(1);
        AssertLoaded();

        // Selecting the loaded level again rebuilds the panels the same.
        scene.Click(0);
        AssertLoaded();

        void AssertLoaded()
        {
            Assert.Equal('B', scene.Letter("board", 2, 3));
            Assert.Equal('/', scene.Letter("board", 20, 20));
            Assert.Equal('S', scene.Letter("shop", 3, 5));
            // Exactly three pieces: reselecting must not leave the earlier copies behind.
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ObjectUIExtension>().Length);
        }
    }

    [Fact]
    public void AMovedPieceRewritesBothCellsAndTheFiles()
    {
        DesignLevel0();
        scene.Move("backpack", 0, 0, "board", 4, 4);

        Assert.Equal('\\', scene.Letter("board", 4, 4));
        AssertMirrorMovedToBoard(scene.GameLevel.GameLevelDatas);
        scene.Quit();
        AssertMirrorMovedToBoard(GameLevelHandler.ReadData());

        void AssertMirrorMovedToBoard(GameLevelData[] data)
        {
            Assert.Equal(ObjectType.None, Stored(data, "backpack", 0, 0).ObjectType);
            CellData cell = Stored(data, "board", 4, 4);
            Assert.Equal(ObjectType.Mirror, cell.ObjectType);
            Assert.Equal(new UnityEngine.Vector2Int(4, 4), cell.MirrorObject.Position);
            // A '\' mirror is stored with a z rotation of 90.
            Assert.Equal(90, cell.MirrorObject.Rotation.z);
            Assert.True(cell.Editable);
        }
    }

    [Fact]
    public void TheShopSellsForTenCoinsRefundsAndRefusesWithTooLittleMoney()
    {
        Load(2);
        scene.Move("spawner", 0, 2, "shop", 1, 2);
        scene.Move("spawner", 0, 3, "backpack", 0, 0);
        // Placing pieces in the editor costs nothing: the starting balance of 100 stays.
        Assert.Equal(100u, Player.GetBalance());
        Load(1);

        // The shop refuses a backpack piece: it goes back and stays stored, and it is no shop piece later.
        scene.Move("backpack", 0, 0, "shop", 0, 0);
        Assert.Equal(ObjectType.Mirror, Stored(scene.GameLevel.GameLevelDatas, "backpack", 0, 0).ObjectType);
        // A backpack piece moves to the board for free and empties its cell.
        scene.Move("backpack", 0, 0, "board", 4, 4);
        Assert.Equal(100u, Player.GetBalance());
        Assert.Equal('.', scene.Letter("backpack", 0, 0));

        // Buying costs 10 (100 - 10 = 90). The shop cell keeps its piece, so it can be bought
        // again.
        scene.Move("shop", 1, 2, "board", 3, 3);
        Assert.Equal(90u, Player.GetBalance());
        Assert.Equal('/', scene.Letter("board", 3, 3));
        Assert.Equal('/', scene.Letter("shop", 1, 2));

        // Dropping the bought piece onto the shop refunds 10 and clears the board cell. The shop
        // cell still holds one piece, not two.
        scene.Move("board", 3, 3, "shop", 0, 0);
        Assert.Equal(100u, Player.GetBalance());
        Assert.Equal('.', scene.Letter("board", 3, 3));
        Assert.Equal(ObjectType.None, Stored(scene.GameLevel.GameLevelDatas, "board", 3, 3).ObjectType);
        Assert.Equal(1, scene.Cell("shop", 1, 2).childCount);

        // 9 is one coin short of the price of 10, so the buy is refused and shows the message.
        Player.Instance.Data.Balance = 9;
        scene.Move("shop", 1, 2, "board", 3, 3);
        Assert.Equal("Nie Masz Wystarczająco Pieniędzy", scene.Message.text);
        Assert.Equal(9u, Player.GetBalance());
        Assert.Equal('.', scene.Letter("board", 3, 3));
        Assert.Equal('/', scene.Letter("shop", 1, 2));
    }

    [Fact]
    public void TheBeamByAMirrorCompletesTheLevelUntilTheMirrorLeaves()
    {
        DesignLevel0();
        Assert.Empty(Player.Instance.Data.CompletedLevels);

        // With the mirror at (5, 6), the red beam from (5, 2) turns and reaches the star at (8,
        // 6).
        scene.Move("backpack", 0, 0, "board", 5, 6);
        Assert.Equal(new[] { 0 }, Player.Instance.Data.CompletedLevels);
        Assert.Equal(new[] { 0, 1 }, Player.Instance.Data.UnlockedLevels);
        // Green marks a completed level, white an unlocked one, and gray a locked one.
        Assert.Equal(new[] { "green", "white", "gray" }, new[] { 0, 1, 2 }.Select(scene.ButtonColour));

        scene.Move("board", 5, 6, "backpack", 0, 0);
        Assert.Empty(Player.Instance.Data.CompletedLevels);
        Assert.Equal("white", scene.ButtonColour(0));

        // A completion saved earlier stays when the beam leaves the star.
        scene.Move("backpack", 0, 0, "board", 5, 6);
        Load(1);
        scene.Move("board", 5, 6, "backpack", 0, 0);
        Assert.Equal(new[] { 0 }, Player.Instance.Data.CompletedLevels);
    }

    [Fact]
    public void ADesignersBoardPieceStaysPutInScene1AndMovesInTheEditor()
    {
        DesignLevel0();
        // In scene 1 a designer's piece is not editable, so the move is refused.
        scene.Move("board", 5, 2, "board", 6, 6);
        Assert.Equal('R', scene.Letter("board", 5, 2));
        Assert.Equal('.', scene.Letter("board", 6, 6));

        Load(2);
        scene.Move("board", 5, 2, "board", 6, 6);
        Assert.Equal('R', scene.Letter("board", 6, 6));
        // A piece placed in the editor is stored as not editable.
        Assert.False(Stored(scene.GameLevel.GameLevelDatas, "board", 6, 6).Editable);
        Assert.Equal(100u, Player.GetBalance());
    }

    [Fact]
    public void PanelsAcceptPiecesByTheirDropRules()
    {
        var types = new[] { PanelUIExtension.Type.GameGrid, PanelUIExtension.Type.Shop, PanelUIExtension.Type.Backpack, PanelUIExtension.Type.EditorSpawner, PanelUIExtension.Type.None };
        Load(2);
        // One character per entry of types, in order: '+' where the cell accepts pieces from that
        // panel type.
        string accepted(string panel) => new string(types.Select(type => scene.Cell(panel, 0, 0).GetComponent<PanelUIExtension>().CanDropObject(type) ? '+' : '.').ToArray());

        // Pieces from the board, shop, backpack and spawner go onto a board or backpack cell; only spawner pieces onto the shop.
        Assert.Equal("++++.", accepted("board"));
        Assert.Equal("++++.", accepted("backpack"));
        Assert.Equal("...+.", accepted("shop"));
        // Nothing may be dropped onto the spawner.
        Assert.Equal(".....", accepted("spawner"));
    }

    [Fact]
    public void InScene1OnlyAnUnlockedLevelIsSelected()
    {
        Load(1);
        // Level 2 starts locked, so the selection stays on level 0.
        scene.Click(2);
        Assert.Equal(0, scene.GameLevel.GameLevelIndex);

        Player.Instance.Data.UnlockedLevels.Add(2);
        scene.Click(2);
        Assert.Equal(2, scene.GameLevel.GameLevelIndex);
        Assert.Equal(2, Player.Instance.Data.LastLevel);
    }

    [Fact]
    public void StartSelectsTheLastPlayedLevel()
    {
        // The last level must also be unlocked, or it would not be selected.
        PlayerHandler.SaveData(new PlayerData { LastLevel = 3, UnlockedLevels = { 3 } });
        Load(1);

        Assert.Equal(3, scene.GameLevel.GameLevelIndex);
    }
}
