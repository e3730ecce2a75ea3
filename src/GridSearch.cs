/*
 * Finds a cheapest route between two grid cells with A* search, using entry costs from the grid
 * plus Manhattan distance to the goal as the estimate. AStarSearch keeps an open list, maps of
 * cost so far, estimated total and parent, and picks each next cell with GetClosestVertex. On
 * reaching the goal it calls GeneratePath, which walks the parent map back to the start.
 */
using System;
using System.Collections.Generic;

public class GridSearch
{
    public struct SearchResult
    {
        public List<Point> Path { get; set; }
    }

    /// <summary>
    /// Returns the cells from goal back to start, both included, or an empty list if the open list
    /// empties first; isAgent is passed on to the grid's neighbour lookup.
    /// </summary>
    public static List<Point> AStarSearch(Grid grid, Point startPosition, Point endPosition, bool isAgent = false)
    {
        var path = new List<Point>();//Arata celula cu celula path-ul urmat in harta 
        // Frontiera
        var open =  new List<Point>();
        // Costurile pe drumul pana la nod
        var gScore = new Dictionary<Point, float>();

        var fScore = new Dictionary<Point, float>();
        var parentMap = new Dictionary<Point, Point>();

        open.Add(startPosition);
        fScore.Add(startPosition, 0);

        gScore.Add(startPosition, 0);
        parentMap.Add(startPosition, null);

        while(open.Count > 0)
        {
            var q = GetClosestVertex(open, fScore);

            open.Remove(q);

            if (q.Equals(endPosition))
            {
                // reconstruim
                return GeneratePath(parentMap, q);
            }

            var neighbours = grid.GetAdjacentCells(q, isAgent);

            foreach(var n in neighbours)
            {
                var tentativeGScore = gScore[q] + grid.GetCostOfEnteringCell(n);
                // A neighbour is added to the open list only when it is new or this route is
                // cheaper, and its parent then becomes q.
                if (!gScore.ContainsKey(n) || tentativeGScore < gScore[n])
                {

                    gScore[n] = tentativeGScore;
                    open.Add(n);
                    fScore[n] = tentativeGScore + ManhattanDistance(endPosition, n);
                    parentMap[n] = q;

                }
            }
            
        }
        return path;
    }

    private static Point GetClosestVertex(List<Point> list, Dictionary<Point,float> distanceMap)
    {
        var bestSoFar = list[0];
        foreach(var pos in list)
        {
            if (distanceMap[pos] < distanceMap[bestSoFar])
            {
                bestSoFar = pos;
            }
        }
        return bestSoFar;
    }

    private static float ManhattanDistance(Point endPos, Point point)
    {
        return Math.Abs(endPos.X - point.X) + Math.Abs(endPos.Y - point.Y);
    }


    public static List<Point> GeneratePath(Dictionary<Point, Point> parentMap, Point endState)
    {
        var path = new List<Point>();

        // The start's parent is null, so the walk ends right after adding the start.
        for(var p = endState; p != null && parentMap.ContainsKey(p); p = parentMap[p])
        {
           path.Add(p);
        }

        return path;
    }
}
