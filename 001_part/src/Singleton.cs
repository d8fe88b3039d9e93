using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the components the game keeps one of. Instance finds the component in the scene, or
/// creates it on a new GameObject named after T, on first use; it does not wait for Awake, since
/// other objects read it from their own Awake and GameGUI hides Awake with its own. A later
/// duplicate removes itself. The object is kept across scene loads unless the subclass clears
/// dontDestroyOnLoad in its Awake or Start.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    protected bool dontDestroyOnLoad = true;

    public static T Instance
    {
        get
        {
            if (Singleton<T>.instance == null)
            {
                Singleton<T>.instance = FindObjectOfType(typeof(T)) as T;
                if (Singleton<T>.instance == null)
                {
                    Singleton<T>.instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return Singleton<T>.instance;
        }
    }

    protected virtual void Awake()
    {
        if (Singleton<T>.instance == null)
        {
            Singleton<T>.instance = this as T;
        }
        else if (Singleton<T>.instance != this)
        {
            Destroy(this);
            return;
        }
        this.StartCoroutine(this.KeepAcrossLoads());
    }

    protected virtual void Start()
    {
    }

    public virtual void OnDestroy()
    {
        if (Singleton<T>.instance == this)
        {
            Singleton<T>.instance = null;
        }
    }

    /// <summary>
    /// Waits one frame, so the flag is read after the subclass's Awake and Start have run.
    /// </summary>
    private IEnumerator KeepAcrossLoads()
    {
        yield return null;
        if (this.dontDestroyOnLoad)
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
