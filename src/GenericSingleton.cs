/*
 * Base class that publishes the latest awakened component of type T in a static field. A subclass
 * that sets singletonNonOneSceneEvent before calling base.Awake becomes persistent: only the first
 * instance is kept across scene loads and runs that event once, while later duplicates are
 * destroyed.
 */
using UnityEngine;

public class GenericSingleton<T> : MonoBehaviour where T : Component
{
    protected delegate void singletonNonOneSceneDelegate();
    protected singletonNonOneSceneDelegate singletonNonOneSceneEvent;
    public static T instance;

    protected virtual void Awake()
    {
        if (singletonNonOneSceneEvent != null)
        {
            if (instance == null)
            {
                DontDestroyOnLoad(gameObject);
                singletonNonOneSceneEvent();
            }
            else
            {
                DestroyImmediate(gameObject);
                return;
            }
        }

        instance = GetComponent<T>();
    }

    protected virtual void OnDestroy()
    {
        // Only the published instance clears the static reference, so destroying a duplicate
        // leaves the live one in place.
        if (instance == GetComponent<T>())
        {
            if (singletonNonOneSceneEvent != null)
                singletonNonOneSceneEvent = null;

            instance = null;
        }
    }
}
