/*
 * Keeps one instantiated highlight object per map tile in a static dictionary, creating each as a
 * child of its tile, and destroys them all together in RemoveHighlights.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Highlighter
{
    private static Dictionary<MapTile, GameObject> highlights = new Dictionary<MapTile, GameObject>();

    public static void CreateHighlights(List<MapTile> tiles)
    {
        if (highlights == null)
        {
            highlights = new Dictionary<MapTile, GameObject>();
        }

        foreach (MapTile t in tiles)
        {
            // Avoid duplicating highlights
            if (highlights.ContainsKey(t))
            {
                // A tile that is already highlighted is skipped, so repeated calls with
                // overlapping lists add only the new tiles.
                continue;
            }

            // Create highlight
            GameObject highlight = MonoBehaviour.Instantiate(GameplayManager.Instance.highlightPrefab, t.transform);
            highlights.Add(t, highlight);
        }
    }

    public static void RemoveHighlights()
    {
        if (highlights == null)
        {
            highlights = new Dictionary<MapTile, GameObject>();
        }
        foreach (KeyValuePair<MapTile, GameObject> pair in highlights)
        {
            MonoBehaviour.Destroy(pair.Value);
        }
        // Clearing after destroying lets the same tiles be highlighted again later.
        highlights.Clear();
    }
}
