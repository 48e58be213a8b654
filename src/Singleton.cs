/*
 * Gives lazy, lock-guarded static access to the one loaded object of type T, found by searching
 * loaded objects on first use and cached afterwards.
 */
using UnityEngine;

/// <summary>
/// Attempt to create the singleton pattern.
/// </summary>
public class Singleton<T>
    : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Top shelf access to singleton.
    /// </summary>
    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                // Unity's null comparison also treats a destroyed instance as null, so it is
                // searched for again.
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    // With more than one T loaded, an error is logged but the first one found is
                    // still cached and returned.
                    int foundInstances = FindObjectsOfType(typeof(T)).Length;

                    if (foundInstances > 1)
                    {
                        Debug.LogError("[Singleton] Found two copies of type " + typeof(T) + "in the world");
                        return _instance;
                    }

                    // A failed search leaves the cache null, so every later access searches again.
                    if (_instance == null)
                        Debug.LogError("[Singleton] Could not find singleton of type " + typeof(T) + "to use");
                    
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// The singleton reference.
    /// </summary>
    private static T _instance;
    private static object _lock = new object();
}
