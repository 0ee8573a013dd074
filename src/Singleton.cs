/*
 * Provides two lazy global access patterns. Singleton<T> holds one shared T: it builds one with
 * new() for reference types, and for Unity objects it finds one in the scene.
 * SingletonBehaviour<T> records itself in Awake and otherwise falls back to a scene search.
 */
using UnityEngine;

namespace President {
  public class Singleton<T> where T : new() {
    // A scene component (a global Singleton<T> named from inside President) is not made: it is
    // the one in the scene.
    private static readonly bool s_inScene = typeof(Object).IsAssignableFrom(typeof(T));
    private static T s_instance;

    static Singleton() {
      // Value types start as default(T), and Unity objects start null until Instance looks them
      // up.
      s_instance = default(T) == null && !s_inScene ? new T() : default(T);
    }
    public static T Instance {
      get {
        // Unity's overloaded null check also catches a destroyed object, so a destroyed instance
        // is looked up again.
        if (s_inScene && s_instance as Object == null) {
          s_instance = (T)(object)Object.FindObjectOfType(typeof(T));
        }
        return s_instance;
      }
    }
    public static T I {
      get {
        return Instance;
      }
    }

    public static void Reset() {
      // Discards the held instance in the same way the static constructor sets it up, so reference
      // types get a fresh new T.
      s_instance = default(T) == null && !s_inScene ? new T() : default(T);
    }
  }

  public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance;

    public static bool hasInstance {
      get {
        return instance != null;
      }
    }

    public static T Instance {
      get {
        if(instance == null) {
          instance = FindObjectOfType(typeof(T)) as T;
        }
        return instance;
      }
    }

    void Awake() {
      // Each Awake overwrites the stored instance, so the most recently awakened component wins.
      instance = this as T;
    }

  }
}
