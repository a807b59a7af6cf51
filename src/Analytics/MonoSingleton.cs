using UnityEngine;

namespace Analytics
{
	/// <summary>
	/// Lazy singleton base. Instance finds an existing component of type T in the scene first and
	/// only creates a new persistent GameObject when none exists.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
	    private static T s_Instance;        // Our instance to allow this script to be called without a direct connection.
	    private static bool s_IsDestroyed;  // For preventing a new instance to be created once the application is quitting

	    public static T Instance
	    {
	        get
	        {
	            // Once the application is quitting, the getter returns null rather than
	            // recreating an instance during shutdown.
	            if (s_IsDestroyed)
	                return null;

	            if (s_Instance == null)
	            {
	                s_Instance = FindObjectOfType(typeof(T)) as T;

	                // If it is still null, create a new instance
	                if (s_Instance == null)
	                {
	                    GameObject obj = new GameObject(typeof(T).Name);

	                    DontDestroyOnLoad(obj);
	                    s_Instance = obj.AddComponent(typeof(T)) as T;
	                }
	            }

	            return s_Instance;
	        }
	    }

	    // When the instance is destroyed, forget it
	    protected virtual void OnDestroy()
	    {
	        if (s_Instance == this)
	            s_Instance = null;
	    }

	    protected virtual void OnApplicationQuit()
	    {
	        s_IsDestroyed = true;
	    }
	}
}
