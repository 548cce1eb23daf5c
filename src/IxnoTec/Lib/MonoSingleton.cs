/*
 * Gives each MonoBehaviour type T one shared instance that survives scene loads. Instance finds an
 * existing object; otherwise it adds T to an object named GameSystem, or to a new object named
 * after T.
 */
using UnityEngine;

namespace IxnoTec.Lib
{
    public abstract class MonoSingleton<T> : MonoBehaviour
        where T : Component
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // Possible to attach to MonoBehaviour-object from hierarchy
                    if (_instance == null)
                    {
                        GameObject obj = GameObject.Find("GameSystem");
                        if (!obj)
                            obj = new GameObject(typeof(T).Name);

                        _instance = obj.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }

        public virtual void Awake()
        {
            // A second copy destroys its whole GameObject at once, so any other components on that
            // object are destroyed with it.
            if (Instance && this != Instance)
            {
                DestroyImmediate(gameObject);
                return;
            }
            DontDestroyOnLoad(transform.gameObject);
        }
    }
}
