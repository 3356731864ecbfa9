/*
 * Base for scene singletons: Awake registers the component and calls Init, and OnDestroy calls
 * UnInit. Instance first searches the scene, inactive objects included, and otherwise makes a new
 * object named after the type.
 */
using UnityEngine;

/// <summary>
/// 场景单例：Instance 取已注册的实例，没有就找场景里的（包括未激活的），再没有就新建一个挂着 T 的物体
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>(true);
            }
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // The most recently awakened instance replaces any earlier one.
        instance = this as T;
        Init();
    }

    protected virtual void OnDestroy()
    {
        UnInit();
    }

    protected abstract void Init();

    protected abstract void UnInit();
}
