/*
 * Exercises the upgrade-building scene: an 8×8 grid whose cells start locked except a 3×3 starter
 * block, unlocks priced in points through a popup, and inventory holders that spawn puzzle pieces
 * to drag, turn and drop onto free cells, with points, inventory and grid state saved per folder.
 * Mouse input goes through host lines: a left press with a click on a holder spawns a piece under
 * the cursor, each right press turns it, and the left release drops it or sends it back. It also
 * tests TalmeTec helpers directly: GridBase through the small PlainGrid subclass, the array,
 * vector and inventory-type conversions, the object pool, and PointSystem's change event.
 */
using System;
using System.IO;
using System.Linq;
using TalmeTec.GridSystem;
using TalmeTec.GridSystem.Enum;
using TalmeTec.GridSystem.MainGrid;
using TalmeTec.GridSystem.Puzzle;
using TalmeTec.Inventory;
using TalmeTec.ObjectPoolUtils;
using TalmeTec.Points;
using TalmeTec.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;

public class MonsterMakerTests
{
    class PlainGrid : GridBase
    {
        /// <summary>
        /// Built locked; the text test below shows cell (1, 2) placed at local (10, 20, 0), so each
        /// cell sits at ten times its coordinates.
        /// </summary>
        public PlainGrid() : base(2, 3, 10, GridState.Locked) { }
        /// <summary>
        /// Reads the material colour of a placed cell from the protected placed-objects array.
        /// </summary>
        public Color Tile(int x, int y) => _placedObjectsArray[x, y].GetComponent<Renderer>().material.color;
    }

    static GridManager Grid => Game.Find<GridManager>();
    /// <summary>
    /// First throws InvalidOperationException if no cell has that row and column.
    /// </summary>
    static GridElementInteraction Cell(int i, int j) => Game.FindAll<GridElementInteraction>().First(t => t.Row == i && t.Col == j);
    static Image Lock(int i, int j) => Cell(i, j).transform.Find("Lock").GetComponent<Image>();
    static string Text(string name) => Game.Named(name).GetComponent<TMP_Text>().text;
    static bool Shown(string name) => Game.Named(name) != null;
    static int Count(InventoryType t) => InventorySystem.Instance.getItemCount(t);
    /// <summary>
    /// The non-dynamic spawn returns null when the tag has no free object; the dynamic spawn
    /// creates a new one.
    /// </summary>
    static GameObject Take(ObjectPool p, string t, bool grow = false) => grow ? p.SpawnFromPoolDynamic(t, Vector3.one, Quaternion.identity) : p.SpawnFromPoolNonDynamic(t, Vector3.one, Quaternion.identity);
    static PuzzleBase[] Pieces => Game.FindAll<PuzzleBase>().Where(p => p.gameObject.activeInHierarchy).ToArray();

    static void Click(string what) => Game.Run("click " + what, "wait 0.02");

    /// <summary>
    /// True at p and false at p + 1 pins the point total at exactly p.
    /// </summary>
    static void PointsAre(int p) => Assert.Equal((true, false), (PointSystem.Instance.CheckIsSufficientPoint(p), PointSystem.Instance.CheckIsSufficientPoint(p + 1)));

    /** Spawns from the Nth shown holder at (x, y), turns it and drops it there */
    static void Drop(int holder, float x, float y, int turns = 0)
    {
        // Holders are counted among those shown, so hiding one shifts the indices of the holders
        // after it; the 0.06 s wait lets the spawned piece follow the cursor before any turn.
        Game.Run($"value <Mouse>/position {x} {y}", "press <Mouse>/leftButton", "click InventoryHolder(Clone) " + holder, "wait 0.06");
        for (int i = 0; i < turns; i++) Game.Run("press <Mouse>/rightButton", "wait 0.02", "release <Mouse>/rightButton", "wait 0.02");
        Game.Run("release <Mouse>/leftButton", "wait 0.06");
    }

    static void StatesAre(GridState state, params (int, int)[] cells)
    {
        foreach (var (i, j) in cells) Assert.Equal(state, Grid.getTargetGridState(i, j));
    }

    [Fact]
    public void NewGridIsLockedButStarterRegion()
    {
        Game.Load("MonsterMakerScene");
        for (int i = 0; i < 8; i++)
            for (int j = 0; j < 8; j++)
            {
                // The open starter block covers rows and columns 2 to 4.
                bool open = i >= 2 && i <= 4 && j >= 2 && j <= 4;
                StatesAre(open ? GridState.Empty : GridState.Locked, (i, j));
                Assert.Equal(open ? Color.white : Color.red, Cell(i, j).GetComponent<Image>().color);
                Assert.Equal(!open, Lock(i, j).gameObject.activeSelf);
            }
        // A lock is red only when the cell is orthogonally next to an open one; (1, 1) touches the
        // block only diagonally, so its lock stays white.
        Assert.Equal((Color.red, Color.white), (Lock(1, 2).color, Lock(1, 1).color));
        Game.NoExceptions();
    }

    [Fact]
    public void UnlockingACellSpendsItsCostAndTheNextCostsMore()
    {
        Game.Load("MonsterMakerScene");
        // Tiles are numbered row by row, so Tile 10 is cell (1, 2): 1 × 8 + 2.
        Click("Tile(Clone) 10");
        Assert.Equal("10", Text("CostText"));
        Assert.False(Shown("ErrorMessage"));
        Click("ConfirmButton");
        Assert.False(Shown("UnlockPopup"));
        // The first unlock costs 10 of the starting 100 points, and the next costs 20.
        PointsAre(90);
        StatesAre(GridState.Empty, (1, 2));
        // Once (1, 2) is open, (0, 2) becomes a neighbour of an open cell and its lock turns red.
        Assert.Equal(Color.red, Lock(0, 2).color);

        Click("Tile(Clone) 2");
        Assert.Equal("20", Text("CostText"));
        Click("CancelButton");
        Assert.False(Shown("UnlockPopup"));
        StatesAre(GridState.Locked, (0, 2));

        // Cell (0, 0) has no open neighbour, so no popup appears and only the log message is
        // written.
        Click("Tile(Clone) 0");
        Assert.False(Shown("UnlockPopup"));
        Assert.Contains("Log: Target Cell can;t be unlocked", Game.logs);
        Game.NoExceptions();
    }

    [Fact]
    public void InventoryHoldersShowCountsHideAtZeroAndSpawnPieces()
    {
        Game.Load("MonsterMakerScene");
        var holders = Game.FindAll<PuzzleSpawnerHolderVisual>();
        // Holders come in InventoryType order, and each starts with a count of 1.
        Assert.Equal(Enum.GetValues<InventoryType>().Select(t => (t, "1")), holders.Select(h => (h.PuzzleType, h.CountText.text)));
        InventorySystem.Instance.ModifyInventory(InventoryType.Melee, 0);
        InventorySystem.Instance.ModifyInventory(InventoryType.Health, 3);
        Game.Run("wait 0.02");
        Assert.Equal((false, "3"), (holders[0].gameObject.activeSelf, holders[3].CountText.text));

        // With the Melee holder hidden, the third shown holder is Health.
        Click("InventoryHolder(Clone) 2");
        Assert.Equal(InventoryType.Health, Assert.Single(Pieces).InventoryType);
        Game.NoExceptions();
    }

    [Fact]
    public void DraggedPiecePreviewsTurnsPlacesAndLifts()
    {
        Game.Load("MonsterMakerScene");
        // At (700, 700) the piece is off the grid, so its preview tiles are red (r 1, g 0).
        Game.Run("value <Mouse>/position 700 700", "press <Mouse>/leftButton", "click InventoryHolder(Clone) 2", "wait 0.06");
        var piece = Assert.Single(Pieces);
        var previews = piece.GetComponentsInChildren<Image>().Where(i => i.name == "PreviewTile(Clone)").ToArray();
        Assert.All(previews, p => Assert.Equal((1f, 0f), (p.color.r, p.color.g)));
        Game.Run("value <Mouse>/position 200 300", "press <Mouse>/rightButton", "wait 0.04");
        Assert.All(previews, p => Assert.Equal((0f, 1f), (p.color.r, p.color.g)));
        // After one turn at (200, 300), the green previews cover (2, 3), (2, 2) and (3, 2).
        Assert.Equal(new[] { (2, 3), (2, 2), (3, 2) }, previews.Select(p => Grid.GridSystemUI.WorldToGridPosition(p.transform.position)).Select(v => (v.x, v.y)));

        Game.Run("release <Mouse>/leftButton", "wait 0.04");
        StatesAre(GridState.Placed, (2, 3), (2, 2), (3, 2));
        Assert.Equal((true, 0), (piece.IsPlacedOnGrid, Count(InventoryType.Projectile)));

        // Pressing on a preview tile of a placed piece lifts it: its cells empty and the item goes
        // back to the inventory.
        Game.Run("press <Mouse>/leftButton", "click PreviewTile(Clone) 0", "wait 0.04");
        StatesAre(GridState.Empty, (2, 3), (2, 2), (3, 2));
        Assert.Equal(1, Count(InventoryType.Projectile));
        Assert.Empty(Grid.CurrentPuzzleOnGrid);
        // Releasing at (900, 100), off the grid, removes the piece, since no active piece is left.
        Game.Run("value <Mouse>/position 900 100", "wait 0.02", "release <Mouse>/leftButton", "wait 0.04");
        Assert.Empty(Pieces);
        Game.NoExceptions();
    }

    [Fact]
    public void SavesComeBackAfterRestartUntilReset()
    {
        string folder = Game.Load("MonsterMakerScene");
        Game.Run("click Tile(Clone) 10", "click ConfirmButton");
        Drop(2, 200, 300, 1);
        Game.Load("MonsterMakerScene", folder);
        PointsAre(90);
        Assert.Equal(0, Count(InventoryType.Projectile));
        StatesAre(GridState.Empty, (1, 2), (4, 4));
        StatesAre(GridState.Placed, (2, 3), (2, 2), (3, 2));
        var piece = Assert.Single(Grid.CurrentPuzzleOnGrid);
        // The piece comes back facing Right after its one turn, at the drop position.
        Assert.Equal((InventoryType.Projectile, PuzzleDirection.Right, true), (piece.InventoryType, piece.PuzzleDirection, piece.IsPlacedOnGrid));
        Assert.Equal(new Vector3(200, 300, 0), piece.transform.position);
        // The next unlock still costs 20, so the unlock count is saved as well.
        Click("Tile(Clone) 2");
        Assert.Equal("20", Text("CostText"));

        // The reset deletes the saved json files, and the next load restores 100 points, one of
        // each item, the locked cell and the cost of 10.
        InventorySystem.Instance.ResetToStarterInventory();
        Assert.Empty(Directory.GetFiles(folder, "*.json"));
        Game.Load("MonsterMakerScene", folder);
        PointsAre(100);
        Assert.All(Enum.GetValues<InventoryType>(), t => Assert.Equal(1, Count(t)));
        StatesAre(GridState.Locked, (1, 2));
        Click("Tile(Clone) 10");
        Assert.Equal("10", Text("CostText"));
        Game.NoExceptions();
    }

    [Fact]
    public void WheelScrollsInventoryClampedAndWeaponCardShowsSprite()
    {
        Game.Load("MonsterMakerScene");
        var scroll = Game.Find<ScrollRect>();
        Game.Run("value <Mouse>/scroll 0 -120", "wait 0.1");
        // 120 wheel units scroll down a tenth of the range, from 1 to 0.9.
        Assert.Equal(0.9f, scroll.verticalNormalizedPosition, 4);
        Game.Run("value <Mouse>/scroll 0 -1200", "wait 0.04");
        // -1200 would reach -0.1, and the position is clamped at 0.
        Assert.Equal(0f, scroll.verticalNormalizedPosition);
        Game.Run("value <Mouse>/scroll 0 240", "wait 0.02");
        // 240 units then move up two tenths, from 0 to 0.2.
        Assert.Equal(0.2f, scroll.verticalNormalizedPosition, 4);

        var card = new GameObject("Card").AddComponent<WeaponCard>();
        var image = new GameObject("WeaponImage").AddComponent<Image>();
        var fitter = card.gameObject.AddComponent<AspectRatioFitter>();
        // Engine.Set fills the card's private fields that the scene would otherwise provide.
        Engine.Set(card, "weaponImage", image);
        Engine.Set(card, "ratioFitter", fitter);
        card.UpdateInventoryCard(WeaponType.Raycast);
        // Raycast shows RaycastSprite with an aspect ratio of 3; Default hides the image.
        Assert.Equal(("RaycastSprite", 3f, true), (image.sprite.name, fitter.aspectRatio, image.gameObject.activeSelf));
        card.UpdateInventoryCard(WeaponType.Default);
        Assert.False(image.gameObject.activeSelf);
    }

    [Fact]
    public void PlacedWeaponsFillTheDestructionLoadoutInOrder()
    {
        string folder = Game.Load("MonsterMakerScene");
        // In a fresh inventory, holder 1 is Raycast and holder 0 is Melee.
        Drop(1, 200, 200);
        Drop(0, 300, 200);
        Game.Load("DestructionScene", folder, 0.2f);
        // The two placed weapons fill the first two slots, Raycast then Melee; the other slots
        // hold Default.
        Assert.Equal(new[] { WeaponType.Raycast, WeaponType.Melee, WeaponType.Default, WeaponType.Default },
            Enum.GetValues<PlayerLoadout.WeaponSlotId>().Select(PlayerLoadout.getWeapon));
        Assert.IsType<RaycastWeapon>(Game.Named("WeaponSlot1").GetComponentInChildren<BaseWeapon>());
        Game.NoExceptions();
    }

    [Fact]
    public void GridBaseColourTextAndAddPointNotice()
    {
        Game.Load("MonsterMakerScene");
        var cell = Engine.Prefab("Cell");
        cell.AddComponent<MeshRenderer>();
        var grid = new PlainGrid();
        var parent = new GameObject("Board").transform;
        grid.PlaceBaseGridPrefab(parent, cell);
        grid.SetTargetCellGameObjectColor(1, 2, Color.blue);
        Assert.Equal(Color.blue, grid.Tile(1, 2));
        grid.DisplayTextGrid(parent);
        var text = parent.GetComponentsInChildren<TextMesh>().Last();
        // The last text belongs to cell (1, 2) and reads x, y and state, placed at ten times its
        // coordinates.
        Assert.Equal(("1,2,Locked", new Vector3(10, 20, 0)), (text.text, text.transform.localPosition));
        grid.SetTargetCell(1, 2, GridState.Empty);
        // Unlocking the cell changes its text to "0" and its tile colour to white.
        Assert.Equal(("0", Color.white), (text.text, grid.Tile(1, 2)));

        int told = -1;
        PointSystem.Instance.OnPointsChangedEvent += p => told = p;
        PointSystem.Instance.ActiveAutoSave(false);
        PointSystem.Instance.AddPoint(-30);
        // Taking 30 from the starting 100 reports the new total of 70 through
        // OnPointsChangedEvent.
        Assert.Equal(70, told);
    }

    [Fact]
    public void UtilsConvertShapesVectorsAndInventoryTypes()
    {
        int[,] shape = { { 1, 0, 1 }, { 0, 1, 0 }, { 1, 1, 1 } };
        Assert.Equal(shape, UtilsArray.ConvertBackFromHashArray2D(UtilsArray.ConvertToHashArray2D(shape), 3, 3));
        // Rows split on ';' and columns on ','. "x" becomes 0, and values beyond the 2×2 size (the
        // 9 and the row "7") are dropped.
        Assert.Equal(new[,] { { 1, 0 }, { 0, 1 } }, UtilsArray.StringTo2DArray<int>("1,x,9;0,1;7", 2, 2));
        Assert.Equal(new Vector2(3, -4), UtilsClass.ConvertFloatArrayToVector2(new Vector2(3, -4).ConvertVector2ToFloatArray()));

        foreach (InventoryType t in Enum.GetValues<InventoryType>())
        {
            // InventoryType values below Health are weapons and the rest are upgrades; converting
            // to the wrong kind throws InvalidCastException.
            bool weapon = t < InventoryType.Health;
            Assert.Equal((weapon, !weapon), (t.isWeaponType(), t.isUpgradeType()));
            if (weapon) Assert.Equal(t, t.toWeaponType().toInventoryType());
            else Assert.Equal(t, t.toUpgradeType().toInventoryType());
        }
        Assert.Throws<InvalidCastException>(() => InventoryType.Health.toWeaponType());
        Assert.Throws<InvalidCastException>(() => InventoryType.Raycast.toUpgradeType());
    }

    [Fact]
    public void ObjectPoolGrowsRecyclesReturnsOnceAndBuildsPresets()
    {
        Game.Load("MonsterMakerScene");
        var thing = Engine.Prefab("Thing");
        var pool = new GameObject("Pool").AddComponent<ObjectPool>();
        pool.CreateNewObjectToPool("a", 1, thing);
        var first = Take(pool, "a");
        Assert.Equal((true, Vector3.one), (first.activeSelf, first.transform.position));
        // The pool holds a single "a", so a second non-dynamic spawn gets nothing.
        Assert.Null(Take(pool, "a"));
        var grown = Take(pool, "a", true);
        Assert.NotSame(first, grown);
        pool.maintainOrder = true;
        // With maintainOrder set, the non-dynamic spawn hands back first again.
        Assert.Same(first, Take(pool, "a"));
        pool.ReturnToPool("a", grown);
        // Returning the same object twice does not queue it twice: grown comes back once, then
        // first.
        pool.ReturnToPool("a", grown);
        Assert.Same(grown, Take(pool, "a"));
        Assert.Same(first, Take(pool, "a"));
        // An unknown tag returns null even when the pool may grow.
        Assert.Null(Take(pool, "b", true));

        var creator = new GameObject("Creator").AddComponent<ObjectPoolCreator>();
        creator.CreateObjectPool();
        var made = Assert.Single(creator.ObjectPoolsInstance);
        creator.AddItemToPool(made, "c", 2, thing);
        creator.AddItemToPool(made, "d", 1, thing);
        creator.RemoveItemFromPool(made, "d");
        Game.Run("wait 0.02");
        // Removing "d" leaves only the two "c" objects once a frame has run.
        Assert.Equal(2, made.transform.childCount);
        Assert.Null(Take(made, "d"));
    }

    [Fact]
    public void UnlockNeedsEnoughPointsAndAnOpenOrPlacedNeighbour()
    {
        Game.Load("MonsterMakerScene");
        PointSystem.Instance.ModifyPoint(9);
        Click("Tile(Clone) 10");
        // With 9 points the unlock costs 10, so Confirm is not interactable, the error text shows,
        // and clicking it changes nothing.
        Assert.False(Game.Named("ConfirmButton").GetComponent<Button>().interactable);
        Assert.Equal("Not enough points", Text("ErrorMessage"));
        Click("ConfirmButton");
        StatesAre(GridState.Locked, (1, 2));
        PointsAre(9);

        PointSystem.Instance.ModifyPoint(10);
        Game.Run("click Tile(Clone) 10", "click ConfirmButton");
        PointsAre(0);
        // The fourth shown holder (Health) dropped at (100, 200) fills the newly opened (1, 2),
        // and a placed neighbour lets (0, 2) be unlocked.
        Drop(3, 100, 200);
        StatesAre(GridState.Placed, (1, 2));
        Assert.True(Grid.IsTargetCellUnlockable(0, 2));
        Game.NoExceptions();
    }

    [Fact]
    public void PiecesDropOnlyOnFreeCellsUnderTheirTurnedTiles()
    {
        Game.Load("MonsterMakerScene");
        // Two turns at (400, 400) cover (4, 4), (3, 4) and (3, 3).
        Drop(2, 400, 400, 2);
        StatesAre(GridState.Placed, (4, 4), (3, 4), (3, 3));
        Drop(1, 400, 200, 3);
        StatesAre(GridState.Placed, (2, 2), (3, 2), (4, 2));
        // The drops at (200, 400) and (400, 300) fail, and (900, 100) is off the grid; each failed
        // piece goes back, leaving the two placed pieces and one Melee item.
        Drop(0, 200, 400);
        Drop(0, 400, 300);
        Drop(0, 900, 100);
        Assert.Equal(2, Pieces.Length);
        StatesAre(GridState.Empty, (2, 4), (4, 3));
        Assert.Equal(1, Count(InventoryType.Melee));
        Drop(0, 200, 300);
        StatesAre(GridState.Placed, (2, 3), (2, 4));
        Assert.Equal(0, Count(InventoryType.Melee));
        // The piece image spans its tiles, one cell each.
        var melee = Pieces.Single(p => p.InventoryType == InventoryType.Melee);
        // Adjacent tile centres lie 100 apart, so the image spans the tile range plus one 100-unit
        // cell on each axis.
        var tiles = melee.GetComponentsInChildren<Image>().Where(i => i.name == "PreviewTile(Clone)").Select(i => i.transform.position).ToArray();
        Assert.Equal(new Vector2(tiles.Max(t => t.x) - tiles.Min(t => t.x) + 100, tiles.Max(t => t.y) - tiles.Min(t => t.y) + 100), melee.PuzzleImage.GetComponent<RectTransform>().sizeDelta);
        Game.NoExceptions();
    }
}
