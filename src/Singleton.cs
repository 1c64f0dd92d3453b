using UnityEngine;

/// <summary>
/// Scene singleton: the instance is found in the scene on first use, and found again once the kept
/// one has been destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}
