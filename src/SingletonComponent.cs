/*
 * Gives each component type T one shared static instance. Awake registers the object's own T
 * component. The Instance getter falls back to searching the loaded objects with FindObjectOfType
 * when nothing is registered, and logs a warning when it still finds nothing.
 */
using UnityEngine;

public class SingletonComponent<T> : MonoBehaviour where T : Object
{
    /// <summary>
    /// A static field in a generic class exists once per closed type, so each T keeps its own
    /// instance.
    /// </summary>
    static T instance;

    public static T Instance
    {
        get
        {
            // Unity reports a destroyed object as equal to null, so after destruction the next
            // access searches again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            if (instance == null)
            {
                Debug.LogWarningFormat("[SingletonComponent] Returning null instance for component of type {0}.", typeof(T));
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        SetInstance();
    }

    public static bool Exists()
    {
        // Unlike Instance, this never searches, so it is false until something has registered or
        // looked up an instance.
        return (instance != null);
    }

    public bool SetInstance()
    {
        // A second object of the same type leaves the first registration in place and reports
        // false.
        if (instance != null && instance != gameObject.GetComponent<T>())
        {
            Debug.LogWarning("[SingletonComponent] Instance already set for type " + typeof(T));
            return false;
        }
        instance = gameObject.GetComponent<T>();
        return true;
    }
}
