/// <summary>
/// One shared object of T, made on first use. X.Instance and Singleton&lt;X&gt;.Instance are the same.
/// </summary>
public class Singleton<T> where T : new()
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
