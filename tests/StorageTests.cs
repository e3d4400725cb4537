using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Scrpts.Game_Level;
using UnityEngine;
using Xunit;

// The engine's scene, the game's static events and the save folder are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test saves into a folder of its own and destroys what it built.</summary>
public abstract class SaveFolderTest : IDisposable
{
    protected SaveFolderTest()
    {
        // A fresh temporary folder per test, so no save files carry over between tests.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("scrpts").FullName;
    }

    public virtual void Dispose()
    {
        // Quit comes first because it destroys the player, which saves on destroy. Deleting the
        // folder first would let that save recreate files in it.
        Engine.Quit();
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected static CellData Mirror(int column, int row) => new CellData
    {
        ObjectType = ObjectType.Mirror,
        Editable = true,
        MirrorObject = new MirrorData { Position = new Vector2Int(column, row), Rotation = new Vector3(0, 0, 90) },
    };
}

public class StorageTests : SaveFolderTest
{
    [Fact]
    public void AllLevelsAreSavedAndReadBack()
    {
        GameLevelData[] data = GameLevelHandler.ReadData();
        // Position is (column, row): row 4, column 7 gives (7, 4).
        data[15].gridData.Rows[4].Cells[7] = Mirror(7, 4);
        data[23].shopData.Rows[3].Cells[5] = Mirror(5, 3);

        data.SaveData();
        GameLevelData[] read = GameLevelHandler.ReadData();

        Assert.True(File.Exists(DataHandler.GetPath("Grid", "GridLevelData_15.json")));
        Assert.Equal(90, read[15].gridData.Rows[4].Cells[7].MirrorObject.Rotation.z);
        Assert.Equal(ObjectType.Mirror, read[23].shopData.Rows[3].Cells[5].ObjectType);
        // Level 14 stays empty: each level has its own file.
        Assert.Equal(ObjectType.None, read[14].gridData.Rows[4].Cells[7].ObjectType);
    }

    [Fact]
    public async Task AsyncStorageKeepsBoardAndBackpackAndLeavesTheShop()
    {
        GameLevelData[] data = GameLevelHandler.ReadData();
        data[15].gridData.Rows[4].Cells[7] = Mirror(7, 4);
        data[23].inventoryData.Rows[1].Cells[2] = Mirror(2, 1);
        data[23].shopData.Rows[0].Cells[0] = Mirror(0, 0);

        // SaveDataAsync can't be awaited: read until the last backpack file is whole.
        data.SaveDataAsync();
        GameLevelData[] read = null;
        // At most 200 tries of 50 ms, about 10 s. A half-written file throws JsonException and is
        // read again.
        for (int i = 0; i < 200 && read?[23].inventoryData.Rows[1].Cells[2].ObjectType != ObjectType.Mirror; i++)
        {
            await Task.Delay(50);
            try { read = await GameLevelHandler.ReadDataAsync(); }
            catch (JsonException) { }
        }
        // The board files were all written before the backpack's: read them again, whole.
        read = await GameLevelHandler.ReadDataAsync();

        Assert.Equal(ObjectType.Mirror, read[23].inventoryData.Rows[1].Cells[2].ObjectType);
        Assert.Equal(ObjectType.Mirror, read[15].gridData.Rows[4].Cells[7].ObjectType);
        // The async save skips the shop: its folder is never made, and the shop mirror reads back
        // as None.
        Assert.False(Directory.Exists(DataHandler.GetFolderPath("Shop")));
        Assert.Equal(ObjectType.None, read[23].shopData.Rows[0].Cells[0].ObjectType);
    }

    [Fact]
    public void ProfileIsSavedOnDestroyAndReadByTheNextPlayer()
    {
        Player player = new GameObject().AddComponent<Player>();
        Assert.Equal(100u, Player.GetBalance());
        Assert.True(Player.ChangeBalance(-30));
        player.Data.UnlockedLevels.Add(1);
        player.Data.CompletedLevels.Add(0);
        player.Data.LastLevel = 1;
        // Quit destroys the player, which saves its data for the next player.
        Engine.Quit();

        PlayerData data = new GameObject().AddComponent<Player>().Data;

        Assert.Equal(70u, data.Balance);
        // Level 0 is unlocked from the start, so 1 joins it.
        Assert.Equal(new[] { 0, 1 }, data.UnlockedLevels);
        Assert.Equal(new[] { 0 }, data.CompletedLevels);
        Assert.Equal(1, data.LastLevel);
    }

    [Fact]
    public void ASecondPlayerDestroysItselfWithoutSaving()
    {
        Player first = new GameObject().AddComponent<Player>();
        new GameObject().AddComponent<Player>();
        // The duplicate destroys itself, which takes effect at the end of this frame.
        Engine.Frame();

        Assert.Same(first, Assert.Single(UnityEngine.Object.FindObjectsOfType<Player>()));
        Assert.Same(first, Player.Instance);
        // No save folder: the destroyed duplicate saved nothing, and the first player is still
        // alive.
        Assert.False(Directory.Exists(DataHandler.GetFolderPath("Player")));
    }

    [Fact]
    public void BalanceChangeBelowZeroIsRefused()
    {
        new GameObject().AddComponent<Player>();

        // 100 - 101 would go below zero, and the balance is unsigned.
        Assert.False(Player.ChangeBalance(-101));
        Assert.Equal(100u, Player.GetBalance());
        // A balance of exactly zero is allowed.
        Assert.True(Player.ChangeBalance(-100));
        Assert.Equal(0u, Player.GetBalance());
    }
}
