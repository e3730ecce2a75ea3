/*
 * The map's cells: a width by height array of CellType, all Empty at first. A Point's X is the
 * grid's x and its Y the world z. Routes may enter Empty and Road cells, agents Road cells only;
 * entering a road that is already laid costs less than laying one on an empty cell.
 */
using System;
using System.Collections.Generic;

public class Grid
{
    private readonly CellType[,] grid;

    public int Width { get; }
    public int Height { get; }

    public Grid(int width, int height)
    {
        Width = width;
        Height = height;
        grid = new CellType[width, height];
    }

    public CellType this[int x, int y]
    {
        get => grid[x, y];
        set => grid[x, y] = value;
    }

    public bool IsInBounds(int x, int y)
    {
        return x >= 0 && x < Width && y >= 0 && y < Height;
    }

    public List<Point> GetAdjacentCells(Point cell, bool isAgent)
    {
        return GetAdjacentCellsWhere(cell, type => type == CellType.Road || (!isAgent && type == CellType.Empty));
    }

    public List<Point> GetAdjacentCellsOfType(Point cell, CellType type)
    {
        return GetAdjacentCellsWhere(cell, t => t == type);
    }

    private List<Point> GetAdjacentCellsWhere(Point cell, Predicate<CellType> allowed)
    {
        var cells = new List<Point>();
        foreach (var (dx, dy) in new[] { (-1, 0), (0, 1), (1, 0), (0, -1) })
        {
            int x = cell.X + dx;
            int y = cell.Y + dy;
            if (IsInBounds(x, y) && allowed(grid[x, y]))
            {
                cells.Add(new Point(x, y));
            }
        }
        return cells;
    }

    public float GetCostOfEnteringCell(Point cell)
    {
        return grid[cell.X, cell.Y] == CellType.Road ? 1 : 2;
    }
}
