//普通类的单例，第一次使用时创建
public class DortanorInstanceEasy<T> where T : new()
{
    private static T instance;

    //返回唯一的实例
    public static T Instance
    {
        get
        {
            // Created on the first read; every later read returns that same object.
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
