/// <summary>
/// Holds one shared instance of T, created by the static constructor; createInstance replaces it
/// with a new one.
/// </summary>
public class Singleton<T> where T : class, new() {
    private static T singleton;

    static Singleton() {
        if (Singleton<T>.singleton == null)
            Singleton<T>.createInstance();
    }

    public static T instance {
        get {
            return Singleton<T>.singleton;
        }
    }

    public static void createInstance() {
        Singleton<T>.singleton = new T();
    }
}
