/*
 * Builds a grid of MapTile components from every object tagged Terrain, placing each in a 2D array
 * by its x and z position measured from the lowest tile, in steps of tileSize. It writes each
 * tile's grid coordinates back into the tile, and the indexer then returns tiles by those
 * coordinates, giving null outside the grid or in gaps. Misaligned or overlapping tiles are only
 * logged, not rejected.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : Singleton<MapManager>
{
    public int Width { get; private set; }
    public int Height { get; private set; }

    public float tileSize = 1f;
    public bool enforceHightZero = false;

    private MapTile[,] _map;

    protected MapManager() { } // guarantee this will be always a singleton only - can't use the constructor!

    void Awake()
    {
        _map = new MapTile[0, 0];
        LoadMapFromScene();
    }

    public bool Exists(int x, int y)
    {
        // Not in bounds
        if (x < 0 || y < 0 || x >= Width || y >= Height)
        {
            // Checking bounds first keeps the array access below from throwing for coordinates off
            // the grid.
            return false;
        }

        // If there is no map tile 
        if (_map[x, y] == null)
        {
            return false;
        }

        return true;
    }
    
    // The index opperator, so you can access the map like _map[x, y]
    public MapTile this[int x, int y]
    {
        get {
            if (Exists(x, y))
            {
                return _map[x, y];
            }
            else
            {
                return null;
            }
        }
    }

    public void LoadMapFromScene()
    {
        // Make a list because these are quick
        List<MapTile> list = new List<MapTile>();

        // Populate List with MapTiles
        foreach (GameObject tileObject in GameObject.FindGameObjectsWithTag("Terrain"))
        {
            MapTile mt = tileObject.GetComponent<MapTile>();
            if (mt)
            {
                list.Add(mt);
            }
        }

        // Error handling
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 pos = list[i].transform.position;
            // A tile counts as misaligned when its x or z is not a whole multiple of tileSize;
            // with tileSize 1, x = 2.5 is reported. The remainder test is exact, so tiny float
            // drift is reported too.
            if (Mathf.Abs(pos.x % tileSize) > 0)
            {
                Debug.Log("Tile Misalignment at " + pos);
            }
            if (Mathf.Abs(pos.z % tileSize) > 0)
            {
                Debug.Log("Tile Misalignment at " + pos);
            }
            if (enforceHightZero && Mathf.Abs(pos.y) > 0)
            {
                Debug.Log("Tile Misalignment at " + pos);
            }
        }
        List<Vector2> usedPositions = new List<Vector2>();
        for (int i = 0; i < list.Count; i++)
        {
            Vector2 pos2d = new Vector2(list[i].transform.position.x, list[i].transform.position.z);
            // Tiles are compared by x and z only, so two tiles at the same spot but different
            // heights count as overlapping.
            if (usedPositions.Contains(pos2d))
            {
                Debug.Log("Tile Overlap Detected at " + pos2d);
            }
            else
            {
                usedPositions.Add(pos2d);
            }
        }


        float left = float.MaxValue;
        float bottom = float.MaxValue;
        float right = float.MinValue;
        float top = float.MinValue;
        for (int i = 0; i < list.Count; i++)
        {
            left = Mathf.Min(left, list[i].transform.position.x);
            right = Mathf.Max(right, list[i].transform.position.x);
            bottom = Mathf.Min(bottom, list[i].transform.position.z);
            top = Mathf.Max(top, list[i].transform.position.z);
        }
        // Width counts tile slots between the extremes inclusively; tiles at x = 0 and x = 4 with
        // tileSize 1 give Width 5.
        Width = Mathf.RoundToInt(((right - left) / tileSize) + 1);
        Height = Mathf.RoundToInt(((top - bottom) / tileSize) + 1);

        // initalize array 
        _map = new MapTile[Width, Height];

        // populate array
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 pos = list[i].transform.position;
            // Rounding puts slightly off-grid tiles into the nearest slot; a tile at x = 2.4 with
            // left = 0 goes to column 2.
            int x = Mathf.RoundToInt((pos.x - left) / tileSize);
            int y = Mathf.RoundToInt((pos.z - bottom) / tileSize);

            // Tiles that share a slot overwrite each other, so the one later in the list wins; the
            // x and y written back are what MapTile uses to find its neighbours.
            _map[x, y] = list[i];
            list[i].x = x;
            list[i].y = y;
        }
    }

    public MapTile GetNearestNode(Vector3 pos)
    {
        // With no tiles in the array there is nothing to compare, so null is returned.
        if (_map.Length < 1) // Empty boys
        {
            return null;
        }
        MapTile closestNode = null;
        float distance = float.MaxValue;

        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                if (_map[x, y] == null)
                {
                    continue;
                }
                
                // This is a linear scan over every slot that skips gaps; because the comparison is
                // strict, when distances are equal the first tile found (scanning rows of
                // increasing y) is kept.
                if (Vector3.Distance(_map[x, y].transform.position, pos) < distance)
                {
                    closestNode = _map[x, y];
                    distance = Vector3.Distance(_map[x, y].transform.position, pos);
                }
            }
        }

        return closestNode;
    }
}
