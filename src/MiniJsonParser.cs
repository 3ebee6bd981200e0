/// <summary>
/// Loads a string table from a JSON object in an archive and looks up strings by key. When a key is
/// absent, the key itself is returned.
/// </summary>
public class MiniJsonParser : IStringParser {
    private System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary< string, string>();

    public string GetString(string key) {
        string value = null;
        this.dict.TryGetValue(key, out value);
        // A missing key, or one mapped to null, returns the key unchanged.
        return value ?? key;
    }

    public void clear() {
        this.dict.Clear();
    }

    public void LoadFile(string fileName, System.Action<bool> callback) {
        Singleton<ArchiveProvider>.instance.loadArchive(fileName, LoadingPriority.Normal).onDone(info => {
            bool success = false;
            if (info.isArchiveReady) {
                var utf8str = Util.toUtf8String(info.getArchive().data);
                System.Collections.Generic.Dictionary<string, object> dic = MiniJSON.Json.Deserialize(utf8str) as System.Collections.Generic.Dictionary<string, object>;
                if (dic == null)
                    Util.LogError("could not parse strings");
                else {
                    // The loaded table replaces the old one wholesale. If the archive is not ready
                    // or parsing fails, the previous table stays and the callback gets false.
                    this.dict = Util.toDictionary<string, string>(dic);
                    success = true;
                }
            }
            Util.trigger(callback, success);
        });
    }
}
