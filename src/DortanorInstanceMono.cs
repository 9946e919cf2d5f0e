/*
 * Keeps one component of type T, made on first read on a new game object named after T; OnDestroy
 * clears it so the next read builds a fresh one.
 */
using UnityEngine;

//挂在游戏对象上的单例组件，第一次使用时创建
public class DortanorInstanceMono<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    private static T instance;

    //返回唯一的实例，没有时新建一个游戏对象挂上它
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    //销毁时忘掉实例，下次使用时重新创建
    protected virtual void OnDestroy()
    {
        instance = null;
    }
}
