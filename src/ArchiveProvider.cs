#define ENABLE_LOG

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class ArchiveProvider : Singleton<ArchiveProvider>
{
  /// <summary>
  /// UTF-8 without a byte-order mark, used when writing the local manifest so the file begins
  /// directly with JSON text.
  /// </summary>
  private System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
  /// <summary>
  /// Matches the literal 10 used by the constructor, update and releaseAll, so the slot count must
  /// change in all of these together.
  /// </summary>
  private const int totalLoadingUnits = 10;
  private ArchiveProvider.LoadingUnit[] loadingUnits;
  /// <summary>
  /// Kept ordered by enqueue: non-Low requests by priority, and Low requests at the tail.
  /// </summary>
  private List<ArchiveProvider.LoadingInfo> loadingQueue;
  /// <summary>
  /// Counted by numLoadingRequest together with the main queue.
  /// </summary>
  private List<ArchiveProvider.LoadingInfo> retryQueue;
  /// <summary>
  /// Lower-cased key to the SHA-1 hex of the copy on disk, persisted to manifest.json under the
  /// persistent root.
  /// </summary>
  private Dictionary<string, string> localHash;
  /// <summary>
  /// Lower-cased keys, so lookups match the lower-cased keys built by loadArchive; one map for
  /// plain files and one for bundles.
  /// </summary>
  private Dictionary<string, string> serverHash;
  private Dictionary<string, string> serverBundleHash;
  private string contentServer;
  private string serverMasterHash;
  private string localHashFilePath;
  /// <summary>
  /// Number of slots whose info is set; only startUnit increments it and only finishUnit decrements
  /// it.
  /// </summary>
  private int numWorkingUnits;
  /// <summary>
  /// Set whenever localHash changes; flushLocalHash writes the file only while this is true.
  /// </summary>
  private bool needToFlush;

  /// <summary>
  /// Creates the persistent root if it is missing, so manifest.json and downloaded files can be
  /// written under it.
  /// </summary>
  public ArchiveProvider()
  {
    this.loadingQueue = new List<ArchiveProvider.LoadingInfo>();
    this.retryQueue = new List<ArchiveProvider.LoadingInfo>();
    this.loadingUnits = new ArchiveProvider.LoadingUnit[10];
    for (int index = 0; index < 10; ++index)
    {
      ArchiveProvider.LoadingUnit loadingUnit = new ArchiveProvider.LoadingUnit();
      loadingUnit.downloader = null;
      loadingUnit.info = null;
      this.loadingUnits[index] = loadingUnit;
    }
    this.numWorkingUnits = 0;
    this.localHash = new Dictionary<string, string>();
    this.serverHash = new Dictionary<string, string>();
    this.serverBundleHash = new Dictionary<string, string>();
    this.needToFlush = false;
    string localRootPath = ArchiveProvider.localRootPath;
    if (!Directory.Exists(localRootPath))
      Directory.CreateDirectory(localRootPath);
    this.localHashFilePath = Path.Combine(localRootPath, "manifest.json");
    // On logout, pending local-hash changes are saved and then all three hash maps are emptied.
    ServerProxy.onLogout += new System.Action(this.clearFileHash);
  }

  public static string bundleDir
  {
    get
    {
      return "Bundle_Android/";
    }
  }

  public static string bundleExt
  {
    get
    {
      return ".bdl";
    }
  }

  /// <summary>
  /// Busy slots plus queued requests; update writes the local manifest only when this reaches zero.
  /// </summary>
  public int numLoadingRequest
  {
    get
    {
      return this.numWorkingUnits + this.loadingQueue.Count + this.retryQueue.Count;
    }
  }

  /// <summary>
  /// Returns SHA-1 as 40 lowercase hex characters, two per byte (byte 0x0a gives "0a"). Hashes are
  /// compared elsewhere with exact string equality, so manifest values must use the same lowercase
  /// form to match.
  /// </summary>
  public static string computeHash(byte[] data)
  {
    HashAlgorithm hashAlgorithm = new SHA1Managed();
    byte[] hash = hashAlgorithm.ComputeHash(data);
    StringBuilder stringBuilder = new StringBuilder();
    foreach (byte b in hash)
      stringBuilder.Append(b.ToString("x2"));
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Returns null instead of throwing when the file is absent.
  /// </summary>
  public static string computeFileHash(string path)
  {
    if (File.Exists(path))
      return ArchiveProvider.computeHash(File.ReadAllBytes(path));
    return null;
  }

  public static string localRootPath
  {
    get
    {
      return Application.persistentDataPath;
    }
  }

  public void setContentServer(string host)
  {
    if (host == null)
      host = string.Empty;
    this.contentServer = host.Replace('\\', '/');
    if (!this.contentServer.EndsWith("/"))
      this.contentServer += "/";
    Debug.Log("content server : " + this.contentServer);
  }

  /// <summary>
  /// The callback receives true only if both the plain and the bundle manifests were downloaded and
  /// parsed.
  /// </summary>
  public void loadServerHash(System.Action<bool> callback = null)
  {
    App.startCoroutine(this.loadServerHashAsync(callback));
  }

  /// <summary>
  /// The two manifests are fetched one after the other, and a failure on the first does not stop
  /// the second. Entries are merged into the existing maps, so keys missing from a new manifest
  /// keep their old values until clearFileHash.
  /// </summary>
  private IEnumerator loadServerHashAsync(System.Action<bool> callback)
  {
    bool success = true;
    using (HttpClient http = HttpClient.startDownload(this.contentServer, "manifest.json", null))
    {
      while (!http.isDone)
        yield return null;
      Result result = http.getLastError();
      if (result == Result.NO_ERROR)
      {
        // The body is passed through AlmeRexUtil.decode before being read as UTF-8 JSON; it must
        // be an object, and any non-string value is stored as null by the as cast.
        byte[] data = AlmeRexUtil.decode(http.bytes);
        string stringData = Util.toUtf8String(data);
        Dictionary<string, object> hash = MiniJSON.Json.Deserialize(stringData) as Dictionary<string, object>;
        if (hash == null)
        {
          Util.LogWarning("could not parse common server hash");
          success = false;
        }
        else
        {
          foreach (KeyValuePair<string, object> pair in hash)
            this.serverHash[pair.Key.ToLower()] = pair.Value as string;
          Util.Log("server hash loaded");
        }
      }
      else
      {
        Util.LogWarning("could not load common server hash");
        success = false;
      }
    }
    // The bundle manifest sits inside bundleDir on the server.
    using (HttpClient http2 = HttpClient.startDownload(this.contentServer, ArchiveProvider.bundleDir + "manifest.json", null))
    {
      while (!http2.isDone)
        yield return null;
      Result result = http2.getLastError();
      if (result == Result.NO_ERROR)
      {
        byte[] data = AlmeRexUtil.decode(http2.bytes);
        string stringData = Util.toUtf8String(data);
        Dictionary<string, object> hash = MiniJSON.Json.Deserialize(stringData) as Dictionary<string, object>;
        if (hash == null)
        {
          Util.LogWarning("could not parse bundle server hash");
          success = false;
        }
        else
        {
          foreach (KeyValuePair<string, object> pair in hash)
            this.serverBundleHash[pair.Key.ToLower()] = pair.Value as string;
          Util.Log("bundle server hash loaded");
        }
      }
      else
      {
        Util.LogWarning("could not load bundle server hash");
        success = false;
      }
    }
    if (callback != null)
      callback(success);
  }

  /// <summary>
  /// Does nothing when the file does not exist yet. Entries are merged into localHash, and read or
  /// parse failures are logged rather than thrown.
  /// </summary>
  public void loadLocalHash()
  {
    if (!File.Exists(this.localHashFilePath))
      return;
    try
    {
      string stringData = Util.toUtf8String(File.ReadAllBytes(this.localHashFilePath));
      if (stringData == null)
      {
        Util.LogWarning("could not load local hash");
      }
      else
      {
        Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(stringData) as Dictionary<string, object>;
        if (dictionary == null)
        {
          Util.LogWarning("could parse local hash");
        }
        else
        {
          foreach (KeyValuePair<string, object> keyValuePair in dictionary)
            this.localHash[keyValuePair.Key.ToLower()] = keyValuePair.Value as string;
          Util.Log("local hash loaded");
        }
      }
    }
    catch (Exception ex)
    {
      Util.LogError("load local hash failed, exception : " + ex.ToString());
    }
  }

  /// <summary>
  /// Flushes first so pending hash changes reach disk before the in-memory maps are emptied; the
  /// manifest file itself is kept.
  /// </summary>
  public void clearFileHash()
  {
    this.flushLocalHash();
    this.localHash.Clear();
    this.serverHash.Clear();
    this.serverBundleHash.Clear();
  }

  /// <summary>
  /// Must be called regularly. Each call advances every slot by one step, then saves the local
  /// manifest once nothing is busy or queued.
  /// </summary>
  public void update()
  {
    for (int index = 0; index < 10; ++index)
      this.updateLoadingUnits(this.loadingUnits[index]);
    if (this.numLoadingRequest != 0)
      return;
    this.flushLocalHash();
  }

  /// <summary>
  /// The path serves as both key and server path, and the local copy keeps the same relative path
  /// under the persistent root.
  /// </summary>
  public ArchiveProvider.LoadingInfo loadArchive(string path, [Optional, DefaultParameterValue(LoadingPriority.Normal)] LoadingPriority priority)
  {
    string localPath = Path.Combine(ArchiveProvider.localRootPath, path);
    return this.loadArchive(path, path, localPath, false, priority);
  }

  /// <summary>
  /// If a non-canceled request with the same lower-cased key is in a slot or in the queue, that
  /// LoadingInfo is returned and the priority argument is ignored. Only the key is lower-cased;
  /// both paths keep their case but get forward slashes.
  /// </summary>
  public ArchiveProvider.LoadingInfo loadArchive(string key, string serverPath, string localPath, bool isBundle, [Optional, DefaultParameterValue(LoadingPriority.Normal)] LoadingPriority priority)
  {
    key = key.ToLower();
    ArchiveProvider.LoadingInfo inLoadingInfo = this.getInLoadingInfo(key);
    if (inLoadingInfo != null)
      return inLoadingInfo;
    serverPath = serverPath.Replace("\\", "/");
    localPath = localPath.Replace("\\", "/");
    inLoadingInfo = new ArchiveProvider.LoadingInfo(key, serverPath, localPath, isBundle, priority);
    this.enqueue(inLoadingInfo);
    return inLoadingInfo;
  }

  /// <summary>
  /// "UI/Main.prefab" becomes key "ui/main.bdl", server path "Bundle_Android/ui/main.bdl" and local
  /// path "&lt;root&gt;/Bundle/ui/main.bdl".
  /// </summary>
  public ArchiveProvider.LoadingInfo loadAssetbundle(string path, LoadingPriority priority)
  {
    string str1 = Path.ChangeExtension(path.ToLower(), ArchiveProvider.bundleExt);
    string str2 = ArchiveProvider.bundleDir + str1;
    string localPath = Path.Combine(Path.Combine(ArchiveProvider.localRootPath, "Bundle"), str1);
    return this.loadArchive(str1, str2, localPath, true, priority);
  }

  /// <summary>
  /// Compares the key exactly, so callers pass it already lower-cased; slots are searched before
  /// the queue.
  /// </summary>
  public ArchiveProvider.LoadingInfo getInLoadingInfo(string path)
  {
    foreach (ArchiveProvider.LoadingUnit loadingUnit in this.loadingUnits)
    {
      ArchiveProvider.LoadingInfo info = loadingUnit.info;
      if (info != null && !info.isCanceled && info.key == path)
        return info;
    }
    foreach (ArchiveProvider.LoadingInfo loadingInfo in this.loadingQueue)
    {
      if (loadingInfo != null && !loadingInfo.isCanceled && loadingInfo.key == path)
        return loadingInfo;
    }
    return null;
  }

  /// <summary>
  /// With force, queued requests are dropped without firing their done events, and every busy slot
  /// not marked forceWaitComplete is finished. Without force, a queued request is kept only if it
  /// is not canceled and has no local file, and the rest are canceled with their done events fired.
  /// A busy slot that is downloading with forceWaitComplete is also appended to the queue and left
  /// running; every other busy slot is finished.
  /// </summary>
  public void releaseAll(bool force)
  {
    if (force)
    {
      this.loadingQueue.Clear();
      for (int index = 0; index < 10; ++index)
      {
        ArchiveProvider.LoadingUnit unit = this.loadingUnits[index];
        ArchiveProvider.LoadingInfo info = unit.info;
        if (info != null && !info.forceWaitComplete)
          this.finishUnit(ref unit);
      }
    }
    else
    {
      ArchiveProvider.LoadingInfo[] array = this.loadingQueue.ToArray();
      this.loadingQueue.Clear();
      for (int index = 0; index < array.Length; ++index)
      {
        ArchiveProvider.LoadingInfo loadingInfo = array[index];
        if (!loadingInfo.isCanceled && !File.Exists(loadingInfo.localPath))
        {
          this.loadingQueue.Add(loadingInfo);
        }
        else
        {
          loadingInfo.cancel();
          loadingInfo.fireDoneEvent();
        }
      }
      for (int index = 0; index < 10; ++index)
      {
        ArchiveProvider.LoadingUnit unit = this.loadingUnits[index];
        ArchiveProvider.LoadingInfo loadingInfo = unit.info;
        if (loadingInfo != null)
        {
          if (loadingInfo.isDownloading && loadingInfo.forceWaitComplete)
            this.loadingQueue.Add(loadingInfo);
          else
            this.finishUnit(ref unit);
        }
      }
    }
  }

  /// <summary>
  /// Precondition: the slot must be free, otherwise it throws.
  /// </summary>
  private void startUnit(ref ArchiveProvider.LoadingUnit unit, ArchiveProvider.LoadingInfo info)
  {
    if (unit.info != null)
      throw new InvalidOperationException();
    ++this.numWorkingUnits;
    unit.info = info;
  }

  /// <summary>
  /// The done event fires before the slot is cleared, then any downloader is cancelled and
  /// disposed. Throws if the slot is already free.
  /// </summary>
  private void finishUnit(ref ArchiveProvider.LoadingUnit unit)
  {
    if (unit.info == null)
      throw new InvalidOperationException();
    unit.info.fireDoneEvent();
    unit.info = null;
    if (unit.downloader != null)
    {
      unit.downloader.cancel();
      unit.downloader.Dispose();
      unit.downloader = null;
    }
    --this.numWorkingUnits;
  }

  /// <summary>
  /// When the server manifest lists the key, its hash is appended as a query string, so
  /// "data/a.bin" with hash h is requested as "data/a.bin?h". Downloads time out after 180 seconds,
  /// and the start-loading handlers fire on every attempt.
  /// </summary>
  private HttpClient startDownload(ref ArchiveProvider.LoadingUnit unit)
  {
    ArchiveProvider.LoadingInfo info = unit.info;
    string hash;
    string path;
    if (this.getServerHash(info.isBundle).TryGetValue(info.key, out hash))
      path = info.serverPath + "?" + hash;
    else
      path = info.serverPath;
    HttpClient httpClient = unit.downloader = HttpClient.startDownload(this.contentServer, path, null);
    httpClient.timeoutSeconds = 180f;
    info.setDownloading(true);
    info.fireStartLoadingEvent(httpClient);
    return httpClient;
  }

  /// <summary>
  /// A slot is handled in one of three states. A free slot takes the next queued request. A slot
  /// reading a local copy (downloader set, not downloading) checks that read. A slot downloading
  /// from the network checks its download. A slot in any other state is finished.
  /// </summary>
  private void updateLoadingUnits(ArchiveProvider.LoadingUnit unit)
  {
    ArchiveProvider.LoadingInfo info = unit.info;
    if (info == null)
    {
      // Disposes any downloader left behind before the slot is reused.
      if (unit.downloader != null)
      {
        unit.downloader.Dispose();
        unit.downloader = null;
      }
      ArchiveProvider.LoadingInfo next = this.dequeue();
      // A canceled request returned by dequeue is dropped here without its done event firing.
      if (next == null || next.isCanceled)
        return;
      this.startUnit(ref unit, next);
      // A local copy is used only when it exists and its recorded hash is not older than the
      // server's; otherwise Low requests end without any download, since they are served only from
      // the local copy.
      if (File.Exists(next.localPath) && !this.isLocalHashExpired(next.isBundle, next.key))
      {
        unit.downloader = HttpClient.startDownload("file://", next.localPath, null);
        next.fireStartLoadingEvent(unit.downloader);
      }
      else if (next.priority == LoadingPriority.Low)
      {
        this.finishUnit(ref unit);
      }
      else
      {
        this.startDownload(ref unit);
      }
    }
    else if (!info.isDownloading && unit.downloader != null)
    {
      HttpClient downloader = unit.downloader;
      if (downloader.isCanceled)
      {
        info.cancel();
        this.finishUnit(ref unit);
        return;
      }
      else if (!downloader.isDone)
        return;
      // A local read that fails or fails isFileHashValid falls through to a network download, or
      // to finishing the slot for Low priority.
      if (downloader.getLastError() == Result.NO_ERROR)
      {
        byte[] bytes = downloader.bytes;
        if (bytes != null && this.isFileHashValid(info.isBundle, info.key, bytes))
        {
          info.getArchive().rawData = bytes;
          this.finishUnit(ref unit);
          return;
        }
      }
      else
      {
        unit.downloader = null;
        downloader.Dispose();
      }
      if (info.priority == LoadingPriority.Low)
      {
        this.finishUnit(ref unit);
        return;
      }
      this.startDownload(ref unit);
    }
    else if (!info.isCanceled && info.isDownloading)
    {
      HttpClient downloader = unit.downloader;
      if (downloader == null)
        throw new InvalidOperationException();
      if (downloader.isCanceled)
      {
        info.setDownloading(false);
        info.cancel();
        this.finishUnit(ref unit);
      }
      else
      {
        if (!downloader.isDone)
          return;
        bool succeeded = false;
        Result lastError = downloader.getLastError();
        if (lastError == Result.NO_ERROR)
        {
          byte[] bytes = downloader.bytes;
          // Success requires the downloaded hash to match the server manifest. A failure to write
          // the archive to disk is only logged, so the request still counts as succeeded.
          if (this.isDownloadHashValid(unit.info.isBundle, unit.info.key, bytes))
          {
            Archive archive = unit.info.getArchive();
            archive.rawData = bytes;
            succeeded = true;
            try
            {
              archive.flush();
            }
            catch (Exception ex)
            {
              Util.LogError("could not flush archive data, exception: " + ex.Message);
            }
          }
          else
            Util.Log("invalid download : " + info.serverPath);
        }
        else
          Util.LogWarning(info.serverPath + " download error : " + downloader.error);
        unit.downloader = null;
        unit.info.setDownloading(false);
        downloader.Dispose();
        // With the default retryNum of 3, a file gets at most four network attempts.
        if (!succeeded && info.retryNum > 0)
        {
          Util.LogWarning("retry download : " + info.serverPath);
          --info.retryNum;
          this.startDownload(ref unit);
        }
        else
          this.finishUnit(ref unit);
      }
    }
    else
      this.finishUnit(ref unit);
  }

  /// <summary>
  /// Low requests always go to the tail. Any other request goes before the first entry whose
  /// priority compares lower, so equal priorities keep arrival order: with queued values [3,2,0], a
  /// new 2 is inserted at index 2.
  /// </summary>
  private void enqueue(ArchiveProvider.LoadingInfo info)
  {
    if (info.priority == LoadingPriority.Low)
    {
      this.loadingQueue.Add(info);
    }
    else
    {
      for (int index = 0; index < this.loadingQueue.Count; ++index)
      {
        if (info.priority > this.loadingQueue[index].priority)
        {
          this.loadingQueue.Insert(index, info);
          return;
        }
      }
      this.loadingQueue.Add(info);
    }
  }

  /// <summary>
  /// Only the head is examined. Canceled heads are always removed so they cannot block the queue,
  /// and a Low head starts only while at most two slots are busy. Otherwise null is returned and
  /// the head stays; enqueue keeps Low requests at the tail, so no higher-priority request waits
  /// behind it.
  /// </summary>
  private ArchiveProvider.LoadingInfo dequeue()
  {
    if (this.loadingQueue.Count == 0)
      return null;
    ArchiveProvider.LoadingInfo loadingInfo = this.loadingQueue[0];
    if (loadingInfo.isCanceled || loadingInfo.priority != LoadingPriority.Low || this.numWorkingUnits <= 2)
    {
      this.loadingQueue.RemoveAt(0);
      return loadingInfo;
    }
    return null;
  }

  /// <summary>
  /// The flag is cleared in finally, so a failed write is not attempted again until localHash
  /// changes.
  /// </summary>
  private void flushLocalHash()
  {
    if (!this.needToFlush)
      return;
    try
    {
      string s = MiniJSON.Json.Serialize(this.localHash);
      File.WriteAllText(this.localHashFilePath, s, this.encoding);
    }
    catch (Exception ex)
    {
      Util.LogError("flush local hash failed, execption : " + ex.ToString());
    }
    finally
    {
      this.needToFlush = false;
    }
  }

  /// <summary>
  /// A key absent from the server manifest counts as fresh. A listed key is expired when there is
  /// no local entry or the local entry differs.
  /// </summary>
  private bool isLocalHashExpired(bool isBundle, string path)
  {
    string y;
    if (!this.getServerHash(isBundle).TryGetValue(path, out y))
      return false;
    string x;
    if (this.localHash.TryGetValue(path, out x))
      return !y.Equals(x);
    return true;
  }

  /// <summary>
  /// Used for local copies. A recorded local hash must match exactly, and the server is not
  /// consulted. Without a local entry the server hash decides, and any content is accepted if the
  /// server does not list the key; accepted hashes are recorded for flushing.
  /// </summary>
  private bool isFileHashValid(bool isBundle, string key, byte[] data)
  {
    string s = ArchiveProvider.computeHash(data);
    string str;
    if (this.localHash.TryGetValue(key, out str))
      return str == s;
    if (!this.getServerHash(isBundle).TryGetValue(key, out str))
      str = s;
    if (str == s)
    {
      this.localHash.Add(key, s);
      this.needToFlush = true;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Used for network downloads, where only the server hash decides validity and an unlisted key is
  /// accepted. The local entry is set to the computed hash in every case, including a mismatch with
  /// the server.
  /// </summary>
  private bool isDownloadHashValid(bool isBundle, string key, byte[] data)
  {
    string s = ArchiveProvider.computeHash(data);
    string str;
    bool matchesServer = true;
    if (this.getServerHash(isBundle).TryGetValue(key, out str))
      matchesServer = str == s;
    if (this.localHash.TryGetValue(key, out str))
    {
      if (str == s)
        return matchesServer;
      this.localHash[key] = s;
      this.needToFlush = true;
      return matchesServer;
    }
    this.localHash.Add(key, s);
    this.needToFlush = true;
    return matchesServer;
  }

  private Dictionary<string, string> getServerHash(bool isBundle)
  {
    if (!isBundle)
      return this.serverHash;
    return this.serverBundleHash;
  }

  /// <summary>
  /// Marks a key when its local hash is missing or differs, storing whether it is a bundle; for a
  /// key present in both maps, the bundle pass runs second and its value wins.
  /// </summary>
  private void getInvalidArchives(bool isBundle, ref Dictionary<string, bool> results)
  {
    Dictionary<string, string> serverHash = this.getServerHash(isBundle);
    foreach (KeyValuePair<string, string> keyValuePair in serverHash)
    {
      string x;
      if (!this.localHash.TryGetValue(keyValuePair.Key, out x) || !x.Equals(keyValuePair.Value))
        results[keyValuePair.Key] = isBundle;
    }
  }

  private Dictionary<string, bool> getNeedDownloadList()
  {
    Dictionary<string, bool> results = new Dictionary<string, bool>();
    this.getInvalidArchives(false, ref results);
    this.getInvalidArchives(true, ref results);
    return results;
  }

  /// <summary>
  /// Returns null when everything is current, which also avoids dividing by zero. The start
  /// fraction counts files that are already valid: with 40 server entries and 10 to fetch it is
  /// 0.75.
  /// </summary>
  public ArchiveProvider.DownloadProgress downloadAllArchives()
  {
    Dictionary<string, bool> needDownloadList = this.getNeedDownloadList();
    if (needDownloadList.Count == 0)
      return null;
    ArchiveProvider.DownloadProgress progress = new ArchiveProvider.DownloadProgress();
    int serverFileCount = this.serverHash.Count + this.serverBundleHash.Count;
    float startProgress = (float) (serverFileCount - needDownloadList.Count) / serverFileCount;
    progress.updateProgress(startProgress);
    this.downloadArchives(needDownloadList, startProgress, progress);
    return progress;
  }

  /// <summary>
  /// Wildcards are converted by Util.wildcardToRegex and matched without regard to case.
  /// </summary>
  public ArchiveProvider.DownloadProgress downloadArchives(string[] wildcards)
  {
    Regex[] regexes = new Regex[wildcards.Length];
    for (int index = 0; index < wildcards.Length; ++index)
      regexes[index] = new Regex(Util.wildcardToRegex(wildcards[index]), RegexOptions.IgnoreCase);
    return this.downloadArchives(regexes);
  }

  /// <summary>
  /// Picks stale keys matching at least one pattern; the break stops testing further patterns once
  /// a key is added. Progress starts at 0 here.
  /// </summary>
  public ArchiveProvider.DownloadProgress downloadArchives(Regex[] regexes)
  {
    Dictionary<string, bool> downloadList = new Dictionary<string, bool>();
    foreach (KeyValuePair<string, string> keyValuePair in this.serverHash)
    {
      for (int index = 0; index < regexes.Length; ++index)
      {
        if (regexes[index].IsMatch(keyValuePair.Key))
        {
          string a;
          if (!this.localHash.TryGetValue(keyValuePair.Key, out a) || !a.Equals(keyValuePair.Value))
          {
            downloadList[keyValuePair.Key] = false;
            break;
          }
        }
      }
    }
    foreach (KeyValuePair<string, string> keyValuePair in this.serverBundleHash)
    {
      for (int index = 0; index < regexes.Length; ++index)
      {
        if (regexes[index].IsMatch(keyValuePair.Key))
        {
          string a;
          if (!this.localHash.TryGetValue(keyValuePair.Key, out a) || !a.Equals(keyValuePair.Value))
          {
            downloadList[keyValuePair.Key] = true;
            break;
          }
        }
      }
    }
    if (downloadList.Count == 0)
      return null;
    ArchiveProvider.DownloadProgress progress = new ArchiveProvider.DownloadProgress();
    this.downloadArchives(downloadList, 0.0f, progress);
    return progress;
  }

  /// <summary>
  /// Copies the keys into an array so the chain can walk them by index.
  /// </summary>
  private void downloadArchives(Dictionary<string, bool> downloadList, float startProgress, ArchiveProvider.DownloadProgress progress)
  {
    string[] files = Util.toArray<string>((ICollection<string>) downloadList.Keys);
    this.downloadArchives(downloadList, files, 0, startProgress, progress);
  }

  /// <summary>
  /// Starts one file at a time, and its done callback starts the next. onCancelled is replaced at
  /// each step, so cancelling the progress cancels only the current request.
  /// </summary>
  private void downloadArchives(Dictionary<string, bool> downloadList, string[] files, int index, float startProgress, ArchiveProvider.DownloadProgress progress)
  {
    string path = files[index];
    bool isBundle = downloadList[path];
    ArchiveProvider.LoadingInfo loadingInfo = isBundle ? this.loadAssetbundle(path, LoadingPriority.Normal) : this.loadArchive(path, LoadingPriority.Normal);
    loadingInfo.onDone(info => this.onDownloadArchveDone(info, downloadList, files, index, startProgress, progress));
    progress.onCancelled = loadingInfo.cancel;
  }

  /// <summary>
  /// A canceled request ends the chain silently. A failed one is reported through notifyError, and
  /// passing true to its callback restarts the same index. Progress after file i is (1 - start) * i
  /// / count + start, so with start 0.75 and 10 files, finishing the fourth gives 0.85.
  /// </summary>
  private void onDownloadArchveDone(ArchiveProvider.LoadingInfo info, Dictionary<string, bool> downloadList, string[] files, int index, float startProgress, ArchiveProvider.DownloadProgress progress)
  {
    if (info.isCanceled)
      return;
    if (!info.isArchiveReady)
    {
      progress.notifyError(retry =>
      {
        if (!retry)
          return;
        this.downloadArchives(downloadList, files, index, startProgress, progress);
      });
    }
    else
    {
      if (progress.cancelled)
        return;
      ++index;
      if (index >= files.Length)
      {
        progress.updateProgress(1f);
      }
      else
      {
        progress.updateProgress((1f - startProgress) * ((float) index / (float) files.Length) + startProgress);
        this.downloadArchives(downloadList, files, index, startProgress, progress);
      }
    }
  }

  /// <summary>
  /// One download slot; a null info means the slot is free.
  /// </summary>
  private class LoadingUnit
  {
    public HttpClient downloader;
    public ArchiveProvider.LoadingInfo info;
  }

  /// <summary>
  /// One request, shared by every caller that asks for the same key while it is live.
  /// </summary>
  public class LoadingInfo
  {
    /// <summary>
    /// Extra network attempts allowed after a failed download.
    /// </summary>
    public int retryNum = 3;
    public object obj;
    private string hashKey;
    private string path;
    private LoadingPriority loadingPriority;
    private Archive archive;
    private bool downloading;
    private bool canceled;

    /// <summary>
    /// Shares the same Archive object and copies identity and priority, while downloading, canceled
    /// and done handlers are reset; start handlers, retryNum and forceWaitComplete keep their
    /// defaults.
    /// </summary>
    public LoadingInfo(ArchiveProvider.LoadingInfo rhs)
    {
      this.hashKey = rhs.hashKey;
      this.path = rhs.path;
      this.loadingPriority = rhs.priority;
      this.archive = rhs.archive;
      this.isBundle = rhs.isBundle;
      this.downloading = false;
      this.canceled = false;
      this.doneEvent = null;
    }

    public LoadingInfo(string key, string serverPath, string localPath, bool isBundle, LoadingPriority priority)
    {
      this.hashKey = key;
      this.path = serverPath;
      this.loadingPriority = priority;
      this.archive = new Archive(localPath);
      this.isBundle = isBundle;
      this.downloading = false;
      this.canceled = false;
      this.doneEvent = null;
    }

    public event System.Action<ArchiveProvider.LoadingInfo, HttpClient> startLoadingEvent;

    public event System.Action<ArchiveProvider.LoadingInfo> doneEvent;

    public string key
    {
      get
      {
        return this.hashKey;
      }
    }

    public string serverPath
    {
      get
      {
        return this.path;
      }
    }

    public string localPath
    {
      get
      {
        return this.archive.path;
      }
    }

    public LoadingPriority priority
    {
      get
      {
        return this.loadingPriority;
      }
    }

    public bool isArchiveReady
    {
      get
      {
        return this.archive.isReady;
      }
    }

    public bool isDownloading
    {
      get
      {
        return this.downloading;
      }
    }

    public bool isCanceled
    {
      get
      {
        return this.canceled;
      }
    }

    public bool isBundle { get; private set; }

    public bool forceWaitComplete { get; set; }

    public Archive getArchive()
    {
      return this.archive;
    }

    public void setDownloading(bool downloading = true)
    {
      this.downloading = downloading;
    }

    public void cancel()
    {
      this.canceled = true;
    }

    /// <summary>
    /// Returns this for chaining. Handlers run at most once per firing, because fireDoneEvent
    /// clears the list after invoking it.
    /// </summary>
    public ArchiveProvider.LoadingInfo onDone(System.Action<ArchiveProvider.LoadingInfo> callback)
    {
      this.doneEvent += callback;
      return this;
    }

    public ArchiveProvider.LoadingInfo onStartLoading(System.Action<ArchiveProvider.LoadingInfo, HttpClient> callback)
    {
      this.startLoadingEvent += callback;
      return this;
    }

    internal void fireDoneEvent()
    {
      if (this.doneEvent == null)
        return;
      this.doneEvent(this);
      this.doneEvent = null;
    }

    /// <summary>
    /// Start handlers are not cleared, so they fire again for a local read followed by a download
    /// and for each retry.
    /// </summary>
    internal void fireStartLoadingEvent(HttpClient http)
    {
      if (this.startLoadingEvent == null)
        return;
      this.startLoadingEvent(this, http);
    }
  }

  /// <summary>
  /// Progress runs from 0 to 1, and the callback fields are set by the caller.
  /// </summary>
  public class DownloadProgress
  {
    public System.Action<float> onProgress;
    public System.Action<System.Action<bool>> onError;
    public System.Action onCancelled;

    public DownloadProgress()
    {
      this.progress = 0.0f;
      this.cancelled = false;
    }

    public float progress { get; private set; }

    public bool cancelled { get; private set; }

    public void updateProgress(float progress)
    {
      this.progress = progress;
      if (this.onProgress == null)
        return;
      this.onProgress(progress);
    }

    /// <summary>
    /// The callback passed to onError takes true to retry; with no onError handler the error is
    /// dropped and the download chain stops.
    /// </summary>
    public void notifyError(System.Action<bool> callback)
    {
      if (this.onError == null)
        return;
      this.onError(callback);
    }

    /// <summary>
    /// Repeated calls do nothing; onCancelled is set by downloadArchives to cancel the current
    /// request.
    /// </summary>
    public void cancel()
    {
      if (this.cancelled)
        return;
      this.cancelled = true;
      if (this.onCancelled == null)
        return;
      this.onCancelled();
    }
  }
}
