/*
 * Lays roads by click and drag. The first PlaceRoad of a drag starts it on an Empty or Road cell,
 * laying a road at once on an Empty one. Each later call on another cell takes back the roads the
 * drag laid after its start and lays a road on every Empty cell of the cheapest route from the
 * start to that cell. FinishPlacingRoad ends the drag and its roads stay. Each road shows the piece
 * that fits its road neighbours, turned in steps of 90 degrees so its open sides face them.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadManager : MonoBehaviour
{
    public PlacementManager placementManager;

    /// <summary>
    /// Unturned, a dead end opens to +Z, a straight piece to +Z and -Z, a corner to +Z and +X, a
    /// three-way to +Z, +X and -Z, a four-way to every side.
    /// </summary>
    public GameObject deadEnd, roadStraight, corner, threeWay, fourWay;

    private readonly List<Vector3Int> dragRoads = new List<Vector3Int>();
    private bool placementMode = false;
    private Vector3Int startPosition;
    private Vector3Int lastPosition;

    public void PlaceRoad(Vector3Int position)
    {
        // A press starts a new drag, also when Escape dropped the release of the last one.
        if (!placementMode || Input.GetMouseButtonDown(0))
        {
            FinishPlacingRoad();
            if (!placementManager.CheckIfPositionInBound(position))
                return;
            if (placementManager.CheckIfPositionIsFree(position))
                PlaceRoadAt(position);
            else if (placementManager.placementGrid[position.x, position.z] != CellType.Road)
                return;
            placementMode = true;
            startPosition = lastPosition = position;
            FixDragRoads();
            return;
        }
        if (position == lastPosition)
            return;
        lastPosition = position;

        foreach (Vector3Int road in dragRoads.ToArray())
        {
            if (road != startPosition)
            {
                dragRoads.Remove(road);
                placementManager.DeleteObjectOnTheMap(road);
            }
        }
        var path = GridSearch.AStarSearch(placementManager.placementGrid,
            new Point(startPosition.x, startPosition.z), new Point(position.x, position.z));
        foreach (Point point in path)
        {
            var cell = new Vector3Int(point.X, 0, point.Y);
            if (placementManager.CheckIfPositionIsFree(cell))
                PlaceRoadAt(cell);
        }
        FixDragRoads();
    }

    public void FinishPlacingRoad()
    {
        placementMode = false;
        dragRoads.Clear();
    }

    private void PlaceRoadAt(Vector3Int position)
    {
        placementManager.PlaceObjectOnTheMap(position, deadEnd, CellType.Road, 1, 1);
        dragRoads.Add(position);
    }

    private void FixDragRoads()
    {
        foreach (Vector3Int road in dragRoads)
            FixRoadsAround(road);
    }

    /// <summary>
    /// Gives the road on position, if any, and the roads beside it the piece for their neighbours.
    /// </summary>
    public void FixRoadsAround(Vector3Int position)
    {
        FixRoadAt(position);
        foreach (Vector3Int neighbour in placementManager.GetNeighboursOfTypeFor(position, CellType.Road))
            FixRoadAt(neighbour);
    }

    private void FixRoadAt(Vector3Int position)
    {
        if (placementManager.placementGrid[position.x, position.z] != CellType.Road)
            return;
        // One bit a side, clockwise seen from above: +Z, +X, -Z, -X.
        int sides = 0;
        foreach (Vector3Int neighbour in placementManager.GetNeighboursOfTypeFor(position, CellType.Road))
        {
            Vector3Int d = neighbour - position;
            sides |= d.z == 1 ? 1 : d.x == 1 ? 2 : d.z == -1 ? 4 : 8;
        }
        int count = (sides & 1) + (sides >> 1 & 1) + (sides >> 2 & 1) + (sides >> 3 & 1);
        (GameObject piece, int open) = count switch
        {
            4 => (fourWay, 15),
            3 => (threeWay, 7),
            2 when sides == 5 || sides == 10 => (roadStraight, 5),
            2 => (corner, 3),
            1 => (deadEnd, 1),
            _ => (deadEnd, 0)
        };
        int turns = 0;
        while (turns < 3 && ((open << turns | open >> (4 - turns)) & 15) != sides)
            turns++;
        placementManager.GetStructureAt(position).model.SwapModel(piece, Quaternion.Euler(Vector3.up * (90 * turns)));
    }
}
