using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the one T of the scene now loaded.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A manager of a scene that was unloaded compares equal to null, so every new scene
            // finds its own.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    Debug.LogError(typeof(T) + " is not in the scene.");
                }
            }
            return instance;
        }
    }
}
