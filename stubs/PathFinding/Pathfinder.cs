// Stand-in for the grid path-finding library that the texture parsers call (global Terrain, Cell,
// IntVector2, Pathfinder). No registry serves it; this is a small working replacement: a square grid
// of free and wall cells and a breadth-first path search over it.
using System.Collections.Generic;

public enum Cell
{
    Free,
    Wall
}

public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

/// <summary>
/// A square grid whose side is 2^power + 1 cells: every pixel of a texture of side 2^power fits, also
/// when a caller shifts pixels by one cell to keep a border row and column (TextureDataParser).
/// </summary>
public class Terrain
{
    private readonly Cell[,] _cells;

    public Terrain(int power)
    {
        Size = (1 << power) + 1;
        _cells = new Cell[Size, Size];
    }

    public int Size { get; }

    public void SetCell(int x, int y, Cell cell)
    {
        _cells[x, y] = cell;
    }

    public bool IsFree(int x, int y)
    {
        return x >= 0 && y >= 0 && x < Size && y < Size && _cells[x, y] == Cell.Free;
    }
}

public static class Pathfinder
{
    private static readonly int[] StraightX = { 1, -1, 0, 0 };
    private static readonly int[] StraightY = { 0, 0, 1, -1 };
    private static readonly int[] AllX = { 1, -1, 0, 0, 1, 1, -1, -1 };
    private static readonly int[] AllY = { 0, 0, 1, -1, 1, -1, 1, -1 };

    /// <summary>
    /// The cells from start to end through free cells, or null when none connects them. A direct
    /// search moves only along rows and columns; otherwise diagonal steps are allowed too.
    /// </summary>
    public static List<IntVector2> FindPath(IntVector2 start, IntVector2 end, Terrain terrain, bool direct)
    {
        if (!terrain.IsFree(start.x, start.y) || !terrain.IsFree(end.x, end.y))
        {
            return null;
        }
        int[] dx = direct ? StraightX : AllX;
        int[] dy = direct ? StraightY : AllY;
        var cameFrom = new Dictionary<long, long>();
        var queue = new Queue<IntVector2>();
        long Key(int x, int y) => (long)x * terrain.Size + y;
        cameFrom[Key(start.x, start.y)] = -1;
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            IntVector2 cell = queue.Dequeue();
            if (cell.x == end.x && cell.y == end.y)
            {
                var path = new List<IntVector2>();
                for (long key = Key(cell.x, cell.y); key != -1; key = cameFrom[key])
                {
                    path.Add(new IntVector2((int)(key / terrain.Size), (int)(key % terrain.Size)));
                }
                path.Reverse();
                return path;
            }
            for (int i = 0; i < dx.Length; i++)
            {
                int x = cell.x + dx[i];
                int y = cell.y + dy[i];
                if (terrain.IsFree(x, y) && !cameFrom.ContainsKey(Key(x, y)))
                {
                    cameFrom[Key(x, y)] = Key(cell.x, cell.y);
                    queue.Enqueue(new IntVector2(x, y));
                }
            }
        }
        return null;
    }
}
