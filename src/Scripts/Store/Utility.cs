/*
 * Gives the unit XY direction between two points with z dropped, and builds file paths under the
 * persistent data folder.
 */
using System.IO;
using UnityEngine;

public static class Utility
{
    public static Vector2 Direction(Vector3 to, Vector3 from)
    {
        return ((Vector2)(to - from)).normalized;
    }

    public static string SavedDataPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }
}
