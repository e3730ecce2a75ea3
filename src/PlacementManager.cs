/*
 * Owns the grid and the placed structures. Each structure is one StructureInstance whose model is
 * a new GameObject at its position; every cell of its footprint holds its cell type and that same
 * instance, so deleting any of its cells removes all of them, and counting instances counts each
 * structure once. When a road is deleted the road manager gives the roads beside it their piece.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlacementManager : MonoBehaviour
{
    public int width, height;
    public RoadManager roadManager;

    internal Grid placementGrid;
    /// <summary>
    /// Keyed by every footprint cell, not only the corner, so a lookup at any cell of a structure
    /// finds it; all cells of one structure share the same value.
    /// </summary>
    private readonly Dictionary<Vector3Int, StructureInstance> structures = new Dictionary<Vector3Int, StructureInstance>();
    /// <summary>
    /// Starts at 0 and grows by one per placement; deleting a structure does not give its ID back.
    /// </summary>
    private int nextID;

    private void Start()
    {
        // The grid exists only once Start has run, so width and height must be set before then,
        // and calls made earlier find placementGrid null.
        placementGrid = new Grid(width, height);
    }

    internal bool CheckIfPositionInBound(Vector3Int position)
    {
        // World x maps to grid x and world z to grid y; position.y is ignored.
        return placementGrid.IsInBounds(position.x, position.z);
    }

    internal bool CheckIfPositionIsFree(Vector3Int position)
    {
        // The position must already be in bounds, since the array is indexed directly and throws
        // IndexOutOfRangeException outside it.
        return placementGrid[position.x, position.z] == CellType.Empty;
    }

    internal List<Vector3Int> GetNeighboursOfTypeFor(Vector3Int position, CellType type)
    {
        // Points come back as world cells with y set to 0.
        return placementGrid.GetAdjacentCellsOfType(new Point(position.x, position.z), type)
            .Select(p => new Vector3Int(p.X, 0, p.Y)).ToList();
    }

    internal StructureInstance GetStructureAt(Vector3Int position)
    {
        return structures.TryGetValue(position, out StructureInstance structure) ? structure : null;
    }

    /// <summary>
    /// Position is the footprint's lowest x and z corner; width runs along x and height along z.
    /// For example (3,0,5) with width 2 and height 1 fills (3,0,5) and (4,0,5). Every footprint
    /// cell must lie inside the grid.
    /// </summary>
    internal void PlaceObjectOnTheMap(Vector3Int position, GameObject prefab, CellType type, int width, int height,
        FacultyType? facTypePassed = null, DormitoryType? dormitTypePassed = null,
        PracticeType? pracTypePassed = null, DecorationType? decorTypePassed = null)
    {
        GameObject newStructure = new GameObject("Structure");
        newStructure.transform.position = position;
        StructureModel model = newStructure.AddComponent<StructureModel>();
        model.CreateModel(prefab);

        var instance = new StructureInstance
        {
            ID = nextID++,
            model = model,
            facultyType = facTypePassed,
            dormitoryType = dormitTypePassed,
            practiceType = pracTypePassed,
            decorationType = decorTypePassed
        };
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                Vector3Int cell = position + new Vector3Int(x, 0, z);
                placementGrid[cell.x, cell.z] = type;
                structures[cell] = instance;
            }
        }
    }

    internal void DeleteObjectOnTheMap(Vector3Int position)
    {
        StructureInstance structure = GetStructureAt(position);
        if (structure == null)
        {
            return;
        }
        // Read before the loop, because the loop sets every cell of the structure to Empty.
        bool road = placementGrid[position.x, position.z] == CellType.Road;
        // ToList copies the keys first, since removing entries while still enumerating the
        // dictionary would throw.
        foreach (Vector3Int cell in structures.Where(s => s.Value == structure).Select(s => s.Key).ToList())
        {
            structures.Remove(cell);
            placementGrid[cell.x, cell.z] = CellType.Empty;
        }
        Destroy(structure.model.gameObject);
        if (road)
        {
            // Runs after the cells are emptied, so the neighbours no longer count this cell as a
            // road; the emptied cell itself is skipped by FixRoadAt.
            roadManager.FixRoadsAround(position);
        }
    }

    public (Dictionary<FacultyType, int> faculties, Dictionary<DormitoryType, int> dorms, Dictionary<PracticeType, int> practices) GetStructureCounts()
    {
        var faculties = new Dictionary<FacultyType, int>();
        var dorms = new Dictionary<DormitoryType, int>();
        var practices = new Dictionary<PracticeType, int>();
        // Decoration types are not counted.
        foreach (StructureInstance structure in structures.Values.Distinct())
        {
            if (structure.facultyType is FacultyType faculty)
            {
                // GetValueOrDefault gives 0 on a type's first sighting, so the count starts at 1.
                faculties[faculty] = faculties.GetValueOrDefault(faculty) + 1;
            }
            if (structure.dormitoryType is DormitoryType dorm)
            {
                dorms[dorm] = dorms.GetValueOrDefault(dorm) + 1;
            }
            if (structure.practiceType is PracticeType practice)
            {
                practices[practice] = practices.GetValueOrDefault(practice) + 1;
            }
        }
        return (faculties, dorms, practices);
    }
}
