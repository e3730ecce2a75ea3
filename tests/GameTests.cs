using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene and the engine stand-in's state are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly Scene scene = new Scene();

    /// <summary>
    /// Console.Out is swapped for the same writer that Run receives, so text written either way
    /// lands in one string. The finally block restores the console even when a command throws;
    /// without it, later tests would write into this test's buffer.
    /// </summary>
    private string Play(params string[] lines)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in lines)
                scene.Run(line, output);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private CellType Cell(int x, int z) => scene.placementManager.placementGrid[x, z];

    /// <summary>
    /// Reads the first child of the structure's model at the cell and returns on that first pass,
    /// giving its name and turn. It returns null only when the model has no child, for example
    /// "RoadCorner(Clone) 90" for the corner at 2,6.
    /// </summary>
    private string Piece(int x, int z)
    {
        foreach (Transform model in scene.placementManager.GetStructureAt(new Vector3Int(x, 0, z)).model.transform)
            return $"{model.gameObject.name} {Scene.Turn(model.rotation)}";
        return null;
    }

    /// <summary>
    /// Scans x in the outer loop and z in the inner loop, so cells come out column by column. The
    /// expected arrays rely on this order, for example 0,0 0,1 0,2 before 5,5.
    /// </summary>
    private string[] Roads() =>
        Enumerable.Range(0, scene.placementManager.width).SelectMany(x =>
            Enumerable.Range(0, scene.placementManager.height).Where(z => Cell(x, z) == CellType.Road).Select(z => $"{x},{z}")).ToArray();

    [Fact]
    public void StartShowsOpeningStatsWithTheCategoryBoxHidden()
    {
        string shown = Play("show");
        // Dropping carriage returns lets the check hold whatever line ending the platform's writer
        // uses.
        Assert.Contains("Money: 100\nStudents: 0\nReputation: 0\n", shown.Replace("\r", ""));
        Assert.Contains("button btnFaculties", shown);
        Assert.DoesNotContain("btnCloseCategoryBox", shown);
    }

    [Fact]
    public void CategoryButtonsToggleOneContainerAndCloseHidesTheBox()
    {
        // but_CorpA sits in the faculties container, which is hidden at start, so clicking it is
        // expected to be refused.
        Assert.Contains("refused", Play("click but_CorpA"));
        Assert.Contains("button but_Spital", Play("click btnFaculties", "show"));
        // A second click on the same category button hides its container again.
        Assert.DoesNotContain("but_CorpA", Play("click btnFaculties", "show"));
        // Switching from decorations to dormitories shows only the dormitory buttons.
        string dorms = Play("click btnDecorations", "click btnDormitories", "show");
        Assert.Contains("button but_C4", dorms);
        Assert.DoesNotContain("but_Lantern", dorms);
        Assert.DoesNotContain("btnCloseCategoryBox", Play("click btnCloseCategoryBox", "show"));
        // After the box is closed, a category click shows it again.
        Assert.Contains("button but_C1", Play("click btnDormitories", "show"));
    }

    [Fact]
    public void CameraKeysPanTurnAndZoomTheRig()
    {
        Transform rig = scene.cameraMovement.transform;
        Play("key Q 45", "key W 20", "wait 3");
        Assert.Equal(45, Scene.Turn(rig.rotation));
        Assert.True(rig.position.x > 10 && rig.position.z > 10);

        Play("key R 20", "wait 3");
        Assert.InRange(scene.cameraMovement.cameraTransform.localPosition.z, 7, 9.5f);
        Play("scroll 3", "wait 3");
        Assert.True(scene.cameraMovement.cameraTransform.localPosition.z > 11.5f);

        // Starting from the 45 degrees left by Q, the drag of 25 with button 2 is expected to add
        // 5 degrees, giving 50.
        Play("mouse 0 0", "down 2", "mouse 25 0", "up 2", "wait 3");
        Assert.Equal(50, Scene.Turn(rig.rotation));
    }

    [Fact]
    public void LeftDragPansOnlyOutsideBuildModeAndEscapeCancelsIt()
    {
        Transform rig = scene.cameraMovement.transform;
        Play("mouse 5 5", "down", "mouse 4 5", "up", "wait 3");
        Assert.True(rig.position.x > 7.5f);

        Vector3 before = rig.position;
        // With the road tool active, the same kind of left drag must leave the rig where it was,
        // to three decimals.
        Play("click but_Road", "mouse 9 9", "down", "mouse 8 9", "up", "wait 3");
        Assert.Equal(before.x, rig.position.x, 3);

        // Escape pressed between down and the pointer move cancels the pan, so the move has no
        // effect.
        Play("key Escape", "mouse 5 5", "down", "key Escape", "mouse 4 5", "up", "wait 3");
        Assert.Equal(before.x, rig.position.x, 3);
    }

    [Fact]
    public void EscapeLeavesTheActiveTool()
    {
        // After Escape the road tool is gone, so the click lays no road.
        Play("click but_Road", "key Escape", "mouse 3 3", "down", "up");
        Assert.Empty(Roads());

        // Escape in the middle of a drag keeps the roads laid so far, 0,0 to 0,2. The tool has to
        // be chosen again before the road at 5,5 appears.
        Play("click but_Road", "mouse 0 0", "down", "mouse 0 2", "key Escape", "up", "click but_Road", "mouse 5 5", "down", "up");
        Assert.Equal(new[] { "0,0", "0,1", "0,2", "5,5" }, Roads());
    }

    [Fact]
    public void DraggingLaysRoadsAlongTheCheapestRouteWithFittingPieces()
    {
        // The route goes up column 2 and then along row 6, nine cells in all. Its ends become dead
        // ends at turns 0 and 270, and the bend at 2,6 becomes a corner at turn 90.
        Play("click but_Road", "mouse 2 2", "down", "mouse 2 6", "mouse 6 6", "up");
        Assert.Equal(new[] { "2,2", "2,3", "2,4", "2,5", "2,6", "3,6", "4,6", "5,6", "6,6" }, Roads());
        Assert.Equal("RoadDeadEnd(Clone) 0", Piece(2, 2));
        Assert.Equal("RoadStraight(Clone) 0", Piece(2, 4));
        Assert.Equal("RoadCorner(Clone) 90", Piece(2, 6));
        Assert.Equal("RoadDeadEnd(Clone) 270", Piece(6, 6));

        // The road up column 4 crosses row 6 at 4,6, which turns that cell into a four-way piece.
        Play("mouse 4 0", "down", "mouse 4 9", "up");
        Assert.Equal("Road4Way(Clone) 0", Piece(4, 6));
        Assert.Equal("RoadStraight(Clone) 0", Piece(4, 8));

        // Deleting 4,7 removes one arm of the crossing, so 4,6 becomes a three-way at turn 90.
        Play("click but_Delete", "mouse 4 7", "down", "up");
        Assert.Equal(CellType.Empty, Cell(4, 7));
        Assert.Equal("Road3Way(Clone) 90", Piece(4, 6));
    }

    [Fact]
    public void ADragThatChangesCourseKeepsOnlyItsLastRoute()
    {
        // The pointer visits 0,4 and then 3,0 before release; only the route from 0,0 to 3,0
        // stays, and 0,1 to 0,4 are dropped.
        Play("click but_Road", "mouse 0 0", "down", "mouse 0 4", "mouse 3 0", "up");
        Assert.Equal(new[] { "0,0", "1,0", "2,0", "3,0" }, Roads());
        Play("mouse 20 20", "down", "up");
        Assert.Equal(4, Roads().Length);
    }

    [Fact]
    public void RoutesGoRoundBuildingsAndEndAtTheStartWithNoRoute()
    {
        Play("click but_Road", "mouse 5 4", "down", "up",
            "click btnFaculties", "click but_CorpB", "mouse 5 5", "down", "up",
            "click but_Road", "mouse 5 8", "down", "mouse 5 3", "up");
        // CorpB placed at 5,5 covers 5,5 and 5,6, just as the next test shows it covering 5,6 and
        // 5,7. The route from 5,8 to 5,3 therefore has to step sideways through column 4 or 6.
        Assert.Equal(CellType.Faculty, Cell(5, 6));
        Assert.Equal(CellType.Road, Cell(5, 3));
        Assert.Contains(Roads(), r => r == "4,6" || r == "6,6");

        // No route leads onto the faculty cell 5,6, so only the start cell 10,10 becomes road.
        Play("mouse 10 10", "down", "mouse 5 6", "up");
        Assert.Equal(CellType.Road, Cell(10, 10));
        Assert.Equal(CellType.Empty, Cell(10, 9));
    }

    [Fact]
    public void AFacultyTakesItsPriceAndBothCellsBesideARoad()
    {
        string said = Play("click but_Road", "mouse 5 5", "down", "up",
            "click btnFaculties", "click but_CorpB", "mouse 5 6", "down", "up");
        Assert.Contains("Sound: placement", said);
        // Money starts at 100, so CorpB costs 30.
        Assert.Equal(70, scene.gameManager.moneyF, 0);
        Assert.Equal(CellType.Faculty, Cell(5, 6));
        Assert.Equal(CellType.Faculty, Cell(5, 7));
        Assert.Equal("CorpB(Clone)", Piece(5, 7).Split(' ')[0]);
    }

    [Fact]
    public void FacultiesNeedMoneyARoadAFreeCellAndTheWholeFootprintInBounds()
    {
        // Lays a road along row 13 from x 0 to 3 and opens the faculty buttons.
        Play("click but_Road", "mouse 0 13", "down", "mouse 3 13", "up", "click btnFaculties");
        Assert.Contains("Must be placed near a road", Play("click but_CorpA", "mouse 9 9", "down", "up"));
        // Cell 1,13 is the road itself.
        Assert.Contains("not EMPTY", Play("mouse 1 13", "down", "up"));
        // A footprint starting at 1,14 would reach past the grid's edge.
        Assert.Contains("out of bounds", Play("mouse 1 14", "down", "up"));
        scene.gameManager.moneyF = 40;
        // With only 40 to spend, CorpE is refused, and neither the cell nor the money changes.
        Assert.Contains("Not enough money", Play("click but_CorpE", "mouse 1 12", "down", "up"));
        Assert.Equal(CellType.Empty, Cell(1, 12));
        Assert.Equal(40, scene.gameManager.moneyF, 0);
    }

    [Fact]
    public void ADormitoryIsPlacedBesideARoad()
    {
        Play("click but_Road", "mouse 5 5", "down", "up",
            "click btnDormitories", "click but_C2", "mouse 6 5", "down", "up");
        Assert.Equal(CellType.Dormitory, Cell(6, 5));
        // The C2 dormitory costs 60, taking money from 100 to 40.
        Assert.Equal(40, scene.gameManager.moneyF, 0);
    }

    [Fact]
    public void APracticeSiteIsPlacedBesideARoad()
    {
        Play("click but_Road", "mouse 5 5", "down", "up",
            "click btnFaculties", "click but_Assist", "mouse 5 6", "down", "up");
        Assert.NotNull(scene.placementManager.GetStructureAt(new Vector3Int(5, 0, 6)).practiceType);
        // The Assist practice site costs 30.
        Assert.Equal(70, scene.gameManager.moneyF, 0);
    }

    [Fact]
    public void ADecorationNeedsNoRoad()
    {
        Play("click btnDecorations", "click but_Lantern", "mouse 0 0", "down", "up");
        Assert.Equal(CellType.Decoration, Cell(0, 0));
        // The Lantern costs 60 and is placed at 0,0 with no road anywhere.
        Assert.Equal(40, scene.gameManager.moneyF, 0);
    }

    [Fact]
    public void DeleteRemovesTheWholeStructureUnderThePointer()
    {
        Play("click but_Road", "mouse 5 5", "down", "up",
            "click btnFaculties", "click but_CorpB", "mouse 5 6", "down", "up",
            "click but_Delete", "mouse 9 9", "down", "up", "mouse 5 7", "down", "up");
        Assert.Equal(CellType.Empty, Cell(5, 6));
        Assert.Equal(CellType.Empty, Cell(5, 7));
        Assert.Equal(CellType.Road, Cell(5, 5));
        Assert.DoesNotContain(PlayerLoop.Scene, g => g.name == "CorpB(Clone)");
    }

    [Fact]
    public void IncomeAddsEachStructuresRatesEverySecond()
    {
        // Money is raised so that all three buildings can be bought along the road in row 3.
        scene.gameManager.moneyF = 1000;
        Play("click but_Road", "mouse 3 3", "down", "mouse 9 3", "up",
            "click btnFaculties", "click but_CorpE", "mouse 3 4", "down", "up", "mouse 5 4", "down", "up",
            "click btnDormitories", "click but_C3", "mouse 7 4", "down", "up");
        var (money, students, reputation) = (scene.gameManager.moneyF, scene.gameManager.studentsF, scene.gameManager.reputationF);
        string shown = Play("wait 2", "show");
        Assert.Equal(money + 8, scene.gameManager.moneyF, 3);
        Assert.Equal(students + 10, scene.gameManager.studentsF, 3);
        Assert.Equal(reputation + 10, scene.gameManager.reputationF, 3);
        // The printed money is the floor of the float balance.
        Assert.Contains($"Money: {Mathf.FloorToInt(scene.gameManager.moneyF)}", shown);
    }

    [Fact]
    public void ADecorationPreviewFollowsThePointerAndAClickPlacesIt()
    {
        GameObject prefab = scene.structureManager.Sakura.prefab;
        scene.structureManager.StartDecorationPreview(DecorationType.Sakura, prefab, 1, 1);
        string shown = Play("mouse 3 4", "show");
        Assert.Contains("Sakura(Clone) at (3, 0, 4) turn 0 alpha 0.5", shown);
        // The preview is drawn at half alpha while the prefab's own material stays at alpha 1, so
        // the preview does not tint the prefab.
        Assert.Equal(1, prefab.GetComponent<Renderer>().materials[0].color.a);

        Play("down", "up");
        Assert.Equal(CellType.Decoration, Cell(3, 4));
        // Sakura costs 30, taking money from 100 to 70.
        Assert.Equal(70, scene.gameManager.moneyF, 0);

        // A 2 by 2 footprint reaching the road at (5,5) is refused, and a click off the ground is ignored.
        Play("click but_Road", "mouse 5 5", "down", "up");
        scene.structureManager.StartDecorationPreview(DecorationType.Sakura, prefab, 2, 2);
        Play("mouse 4 4", "down", "up");
        Assert.Equal(CellType.Empty, Cell(4, 4));
        scene.structureManager.StartDecorationPreview(DecorationType.Sakura, prefab, 1, 1);
        // Moving the ground off its layer makes the click miss it.
        PlayerLoop.Scene.First(g => g.name == "Ground").layer = 0;
        Play("mouse 0 0", "down", "up");
        Assert.Equal(CellType.Empty, Cell(0, 0));
        Assert.Equal(70, scene.gameManager.moneyF, 0);
        // Restores the ground layer so the last preview can be tried on the ground again.
        PlayerLoop.Scene.First(g => g.name == "Ground").layer = LayerMask.NameToLayer("Ground");

        scene.structureManager.StartDecorationPreview(DecorationType.Sakura, prefab, 1, 1);
        // Escape before the click ends the preview, so nothing is placed and show no longer lists
        // an alpha.
        Play("mouse 6 6", "key Escape", "down", "up");
        Assert.Equal(CellType.Empty, Cell(6, 6));
        Assert.DoesNotContain("alpha", Play("show"));
    }
}
