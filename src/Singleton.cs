/*
 * Gives each MonoBehaviour type T one shared static instance. On first read, Instance looks for an
 * existing T in the loaded scenes. If none is found, it creates a new GameObject named after the
 * type and adds a T to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    /// <summary>
    /// Singleton design pattern
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            // Unity's overloaded == reports a destroyed component as null, so a destroyed instance
            // is looked up or created again.
            if(Singleton<T>.instance == null)
            {
                Singleton<T>.instance = (T)FindObjectOfType(typeof(T));
                if(Singleton<T>.instance == null)
                {
                    var obj = new GameObject(typeof(T).ToString());
                    Singleton<T>.instance = obj.AddComponent<T>();
                }                
            }
            return Singleton<T>.instance;
        }        
    }   
}
