/// <summary>
/// Returns a string for a key and exposes a clear method.
/// </summary>
public interface IStringParser
{
    string GetString(string key);
    void clear();
}
