/*
 * Lazy singleton. The first read of Instance looks for a T in the scene; if there is none, a T is
 * added to a new GameObject named SingleMonBehaviour. Later reads return the cached component.
 */
using UnityEngine;

public class SingleMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

    private static GameObject gObj = null;

    private static T instance = null;
    private static readonly object syslock = new object();

    public static T Instance {
        get {
            if(instance == null) {
                lock(syslock) {
                    instance = FindObjectOfType<T>();
                    if(instance == null) {
                        if(gObj == null) {
                            gObj = new GameObject("SingleMonBehaviour");
                        }
                        instance = gObj.AddComponent<T>();
                    }
                }
            }
            return instance;
        }
    }
}
