/*
 * Gives lazy access to one component of type T. The first Instance read searches the scene for a T
 * and, if none exists, creates a GameObject carrying one that survives scene loads. Once a
 * Singleton<T> component is destroyed, Instance for that T returns null.
 */
using UnityEngine;

/// <summary>
/// Singleton Pattern -> Thread Safe Singleton https://en.wikipedia.org/wiki/Singleton_pattern#Thread-safe_Singleton
/// </summary>
public class Singleton<T> : MonoBehaviour where T: MonoBehaviour
{
    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {
            if (applicationIsQuitting) { return null; }

            lock(_lock)
            {
                if(_instance==null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With more than one T in the scene it returns the first one found without
                    // creating another; _instance is already set, so later reads skip the search.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject go = new GameObject();
                        _instance = go.AddComponent<T>();
                        go.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(go);
                    }
                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }
}
