using System.IO;

/// <summary>
/// One downloaded file: the bytes as the content server sent them, kept at a local path. The
/// readers of tables, texts and bundles take data, which the native bridge decodes; banners take
/// the raw bytes.
/// </summary>
public class Archive
{
    private byte[] raw;
    private byte[] decoded;

    public Archive(string localPath)
    {
        path = localPath;
    }

    public string path { get; private set; }

    public byte[] rawData {
        get { return raw; }
        set {
            raw = value;
            decoded = null;
        }
    }

    public byte[] data {
        get {
            if (decoded == null && raw != null) {
                decoded = AlmeRexUtil.decode(raw);
            }
            return decoded;
        }
    }

    public bool isReady { get { return raw != null; } }

    /// <summary>
    /// Writes the raw bytes to the local path, so the next start can reuse them.
    /// </summary>
    public void flush()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, raw);
    }
}
