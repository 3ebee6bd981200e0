/*
 * Caches loaded Unity objects under normalized paths and fills that cache by loading asset bundles
 * and streamed audio through ArchiveProvider. A load looks in the cache first. On a miss,
 * loadBundle registers one LoadingBundleInfo per path, so concurrent requests share a single load.
 * It then creates the bundle from the archive bytes, waits for it in a cancelable coroutine, loads
 * every asset, notifies subscribers and caches each asset. Requests that find content already
 * present get their callback at the end of the frame. releaseAll drops cached entries, unloads
 * kept bundles, cancels pending bundle routines and releases pending audio streams.
 */
#define ENABLE_LOG
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetManager : Singleton<AssetManager>
{
	/// <summary>
	/// Shared per-path record of one bundle load. content stays null until notifyBundleLoaded runs,
	/// which is how callers decide whether to subscribe or to answer at the end of the frame.
	/// </summary>
	public class LoadingBundleInfo
	{
		public string		path;
		public AssetBundle	assetBundle;
		/// <summary>
		/// Once any caller asks for it, the record stays registered with its bundle after loading,
		/// instead of being removed and unloaded.
		/// </summary>
		public bool			doNotUnload;
		public BundleContent	content	 	{get; private set;}

		public event System.Action<Object,Object[]>	onBundleLoaded;

		public LoadingBundleInfo()
		{
		}

		/// <summary>
		/// Every failure path in loadBundle calls this with null arguments, so subscribers treat a
		/// null asset array as failure.
		/// </summary>
		public void notifyBundleLoaded(Object mainAsset, Object[] assets)
		{
			if(content == null)
				content = new BundleContent();

			content.mainAsset	= mainAsset;
			content.assets		= assets;

			if(onBundleLoaded!=null)
				onBundleLoaded(mainAsset, assets);
		}
	}


	public class BundleContent
	{
		public Object		mainAsset;
		public Object[]		assets;
	}

	/// <summary>
	/// Tracks one streamed audio clip while it buffers. released marks that releaseAll has already
	/// answered its subscribers.
	/// </summary>
	private class LoadingAudioStreamInfo
	{
		public string		path;
		public AudioClip	clip;
		public bool			released	{get; private set;}

		public LoadingAudioStreamInfo()
		{
			released = false;
		}

		public event System.Action<AudioClip>	onAudioLoaded;

		/// <summary>
		/// Answers subscribers with the clip only when it can already play, otherwise with null.
		/// The completion handler in loadAudioStream then returns early because released is set.
		/// </summary>
		public void release()
		{
			released	= true;

			if(clip != null && clip.isReadyToPlay)
				notifyAudioLoaded(clip);
			else
				notifyAudioLoaded(null);
		}

		/// <summary>
		/// Handlers are cleared after firing, so each subscriber is called at most once even if
		/// both release and normal completion run.
		/// </summary>
		public void notifyAudioLoaded(AudioClip clip)
		{
			if(onAudioLoaded != null)
			{
				onAudioLoaded(clip);
				onAudioLoaded	= null;
			}
		}
	}

	/// <summary>
	/// One cached object. Entries with isStatic set survive releaseAll(false).
	/// </summary>
	private class AssetInfo
	{
		public Object	asset;
		public string	path;
		public bool		isStatic;

		public AssetInfo(string path, Object obj, bool isStatic)
		{
			this.path		= path;
			this.asset		= obj;
			this.isStatic	= isStatic;
		}
	}


	public static readonly string manifestSuffix = "_manifest";
	/// <summary>
	/// Keyed by lowercased path with forward slashes. The value is a list because one bundle path
	/// yields several named objects.
	/// </summary>
	private Dictionary<string,List<AssetInfo>>		assets;
	/// <summary>
	/// Bundles still loading, plus finished ones kept because doNotUnload was set.
	/// </summary>
	private Dictionary<string,LoadingBundleInfo>	loadingBundles;
	private Dictionary<string,LoadingAudioStreamInfo>	loadingAudioStreams;
	/// <summary>
	/// Bundle wait routines still running. Each removes itself when it leaves, and releaseAll
	/// cancels the rest.
	/// </summary>
	private List<CancelableCoroutine>				loadingRoutines;


	public AssetManager() : base()
	{
		assets				= new Dictionary<string, List<AssetInfo>>();
		loadingBundles		= new Dictionary<string, LoadingBundleInfo>();
		loadingAudioStreams	= new Dictionary<string, LoadingAudioStreamInfo>();
		loadingRoutines		= new List<CancelableCoroutine>();
	}

	/// <summary>
	/// Load the specified asset bundle. 
	/// 
	/// Path should be: "assets/[{platform}/]{name}.{extension}"
	/// 
	/// </summary>
	/// <param name="path">Path.</param>
	public static void loadBundle(string path, LoadingPriority priority, bool doNotUnload, Action<bool> callback)
	{
		// The callback receives true when the bundle produced an asset array and false on any
		// failure.
		var loadingInfo = instance.loadBundle(path, priority, doNotUnload);

		var content = loadingInfo.content;

		if(content == null)
		{
			loadingInfo.onBundleLoaded += delegate(Object mainAsset, Object[] assets) {
				Util.trigger(callback, assets != null);
			};
		}
		else
		{
			// This action must be done in next LateUpdate cycle to make sure every asset retains unchanged during this LateUpdate cycle
			App.startCoroutine( Util.runAtEndOfFrame(delegate() {
				Util.trigger(callback, content.assets != null);
			})); 
		}
	}

	/// <summary>
	/// Unload all asset bundles that are not referenced by anything. 
	/// </summary>
	public static void unloadBundles()
	{
		var count	= instance.loadingBundles.Count;
		if(count < 0)
			return;

		// Bundles that were created are unloaded with false, which keeps objects already loaded
		// from them alive. Entries without a bundle are still loading and are carried over into
		// the new dictionary.
		var newBundles	= new Dictionary<string, LoadingBundleInfo>(count);
		foreach(var entry in instance.loadingBundles)
		{
			var info	= entry.Value;
			var bundle	= info.assetBundle;

			if(bundle != null)
				bundle.Unload(false);
			else
				newBundles.Add(entry.Key, info);
		}

		instance.loadingBundles	= newBundles;
	}

	/// <summary>
	/// Gets an asset whose path is "assets/[{platform}/]{path}".
	/// </summary>
	/// <returns>The asset.</returns>
	/// <param name="path">Path.</param>
	public static T getAsset<T>(string path)
		where T : UnityEngine.Object
	{
		var name	= Path.GetFileNameWithoutExtension(path);
		return getAsset<T>(path, name);
	}

	public static T getAsset<T>(string path, string name)
		where T : UnityEngine.Object
	{
		return instance.getAsset(typeof(T), path, name) as T;
	}

	public static T loadAsset<T>(string path, bool isStatic = false, LoadingPriority priority = LoadingPriority.Normal, Action<Object> callback = null)
		where T : UnityEngine.Object
	{
		var name	= Path.GetFileNameWithoutExtension(path);
		return instance.loadAsset(typeof(T), path, name, isStatic, priority, callback) as UnityEngine.Object as T;
	}

	public static T loadAsset<T>(string path, string name, bool isStatic = false, LoadingPriority priority = LoadingPriority.Normal, Action<Object> callback = null)
		where T : UnityEngine.Object
	{
		return instance.loadAsset(typeof(T), path, name, isStatic, priority, callback) as UnityEngine.Object as T;
	}

	public static void loadAudioStream(string path, bool isStatic = false, LoadingPriority priority = LoadingPriority.Normal, Action<AudioClip> callback = null)
	{
		// typically sound effect should not use streaming
		path					= path.ToLower();
		// A cached clip is answered synchronously and no stream is started.
		AudioClip cachedClip	= getAsset<AudioClip>(path);
		if(null != cachedClip)
		{
			if(callback != null)
				callback(cachedClip);

			return;
		}

		// A stream already pending for this path is shared rather than started again.
		var loadingInfo = instance.getLoadingAudioStream(path);

		if(loadingInfo == null)
		{
			loadingInfo					= new LoadingAudioStreamInfo();
			loadingInfo.path			= path;

			instance.addLoadingAudioStream(loadingInfo);

			ArchiveProvider.instance.loadAssetbundle(path, priority).onStartLoading(delegate(ArchiveProvider.LoadingInfo archiveInfo, HttpClient loader) {

				var isDownloading		= archiveInfo.isDownloading;
				if(isDownloading)
					archiveInfo.forceWaitComplete = true;

				// waitAudioReady stops once the clip can play, the loader finishes or releaseAll
				// has released the record. The handler below then decides whether the load is
				// over.
				var routine	= App.startCancelableCoroutine(waitAudioReady(loadingInfo, loader), delegate(bool cancelled) {

					if(loadingInfo.released)
						return;

					// The clip is taken out of the record before deciding, so a later request for
					// this path finds no ready clip in it and subscribes instead.
					var clip				= loadingInfo.clip;
					loadingInfo.clip		= null;

					// The load counts as finished when the wait was cancelled, the clip can play,
					// the archive was downloading, or the archive is ready. The record is then
					// unregistered, and subscribers get the clip, cached under the path, or null.
					// In any other case the record stays registered and its subscribers keep
					// waiting.
					if(cancelled || clip.isReadyToPlay || isDownloading || archiveInfo.isArchiveReady)
					{
						instance.removeLoadingAudioStream(path);

						if(clip.isReadyToPlay)
						{
							instance.addAsset(path, clip, isStatic);
							loadingInfo.notifyAudioLoaded(clip);
						}
						else
							loadingInfo.notifyAudioLoaded(null);
					}
				});

				archiveInfo.onDone(delegate(ArchiveProvider.LoadingInfo info) 
					{
						if(!info.isArchiveReady)
							routine.cancel();
					});
			}).retryNum	= 0; 
		}
		else
		{
			// A pending stream whose clip can already play is answered at once. Otherwise the
			// callback joins the subscribers notified on completion or release.
			var clip			= loadingInfo.clip;
			if(clip != null && clip.isReadyToPlay)
			{
				if(callback != null)
					callback(clip);

				return;
			}
		}

		loadingInfo.onAudioLoaded	+= callback;

	}

	private LoadingAudioStreamInfo getLoadingAudioStream(string path)
	{
		LoadingAudioStreamInfo info;
		if(loadingAudioStreams.TryGetValue(path, out info))
			return info;

		return null;
	}

	private void addLoadingAudioStream(LoadingAudioStreamInfo info)
	{
		loadingAudioStreams.Add(info.path, info);
	}
	
	private void removeLoadingAudioStream(string path)
	{
		loadingAudioStreams.Remove(path);
	}

	private static IEnumerator waitAudioReady(LoadingAudioStreamInfo streamInfo, HttpClient loader)
	{
		// The clip is stored on the record before waiting, so release() can hand a playable clip
		// to subscribers if releaseAll interrupts the stream.
		var clip			= loader.getAudioClipStream(false, UnityEngine.AudioType.MPEG); 
		streamInfo.clip		= clip;

		// Named after the file, so getAsset's name match finds it once it is cached.
		clip.name			= Path.GetFileNameWithoutExtension(streamInfo.path);

		while(!clip.isReadyToPlay && !loader.isDone && !streamInfo.released )
			yield return null;
	}

	/// <summary>
	/// Unloads the asset.
	/// </summary>
	/// <param name="path">Path.</param>
	public static void unloadAsset(string path)
	{
		instance.unloadAssetImpl(path);	
	}

	/// <summary>
	/// Components are never cached, and GameObjects are cached only as root objects. Any other
	/// non-null object qualifies.
	/// </summary>
	private static bool isCachableObject(Object obj)
	{
		if(obj == null)
			return false;	// can not combine following two conditions, because Object == null is compared in C++, while System.Object == null is compared in mono

		if(obj is Component)
			return false;

		var go		= obj as GameObject;
		if(go != null)
		{
			return go.transform.parent == null;		// transform with parent can not be cached
		}

		return true;
	}

	/// <summary>
	/// With force, every entry is dropped, static ones included. Otherwise only isStatic entries
	/// stay, and paths left with no entries are removed.
	/// </summary>
	public void releaseAll(bool force)
	{
		// ignore those marked as static
		if(force)
		{
			foreach(var entry in assets)
			{
				entry.Value.ForEach(delegate(AssetInfo info) 
					{info.asset	= null;});
			}

			assets.Clear();
		}
		else
		{
			var newAssets			= new Dictionary<string, List<AssetInfo>>();
			foreach(var entry in assets)
			{
				var infoList	= entry.Value;
				// The index advances only when an entry is kept, because RemoveAt shifts the next
				// entry into position i.
				for(var i=0; i<infoList.Count; )
				{
					var info		= infoList[i];
					if(info.isStatic)
						++i;
					else
					{
						info.asset	= null;
						infoList.RemoveAt(i);
					}
				}


				if(infoList.Count > 0)
					newAssets.Add(entry.Key, infoList);
			}

			assets	= newAssets;
		}


		unloadBundles();

		// Iterating a copy keeps the loop independent of the onLeave handlers that remove routines
		// from loadingRoutines.
		var tmpRoutines		= loadingRoutines.ToArray();
		loadingRoutines.Clear();
		foreach(var routine in tmpRoutines)
			routine.cancel();

		// Records are released after the dictionary is cleared. Each subscriber is answered with a
		// playable clip or null, and any later completion handler returns early.
		var tmpAudioStreams	= Util.toArray( loadingAudioStreams.Values);
		loadingAudioStreams.Clear();
		foreach(var info in tmpAudioStreams)
		{
			info.release();
		}
	}

	/// <summary>
	/// Returns the first entry under the normalized path whose name matches ignoring case and whose
	/// type is type or derives from it. Example: path "UI\\Icon.png" with an empty name looks under
	/// "ui/icon.png" for an object named "Icon". A Texture2D named "icon" matches a request for
	/// Texture.
	/// </summary>
	public Object getAsset(System.Type type, string path, string name)
	{
		if( string.IsNullOrEmpty(path) )
			return null;

		if( string.IsNullOrEmpty(name) )
			name	= Path.GetFileNameWithoutExtension(path);

		path		= path.ToLower().Replace("\\", "/");
		List<AssetInfo> infoList;
		if(assets.TryGetValue(path, out infoList))
		{
			for(int i=0; i<infoList.Count; ++i)
			{
				var info	= infoList[i];
				var obj		= info.asset;
				var otype	= obj.GetType();
				if(string.Compare(obj.name, name, true) == 0)
				{
					if(otype.Equals(type) || otype.IsSubclassOf(type))
						return obj;
				}
			}
		}

		return null;
	}

	public Object loadAsset(System.Type type, string path, bool isStatic = false, LoadingPriority priority = LoadingPriority.Normal, Action<Object> callback = null)
	{
		var name	= Path.GetFileNameWithoutExtension(path);
		return loadAsset(type, path, name, isStatic, priority, callback);
	}

	/// <summary>
	/// Returns the cached object immediately and invokes the callback synchronously. On a miss it
	/// returns null, and the callback later receives the matched object or null.
	/// </summary>
	public Object loadAsset(System.Type type, string path, string name, bool isStatic = false, LoadingPriority priority = LoadingPriority.Normal, Action<Object> callback = null)
	{
		path		= path.ToLower();
		var obj		= getAsset(type, path, name);
		if(null != obj)
		{
			if(callback != null)
				callback(obj);

			return obj;
		}

		if(path == null)
			throw new System.ArgumentNullException();

		// The returned record may be new, still loading, or a kept bundle whose content is already
		// set.
		var loadingInfo	= loadBundle(path, priority);

		var content		= loadingInfo.content;
		if(content == null)
		{
			loadingInfo.onBundleLoaded += delegate(Object mainAsset, Object[] assets) {
				onBundleLoaded(type, path, name, isStatic, callback, mainAsset, assets);
			};
		}
		else
		{
			// This action must be done in next LateUpdate cycle to make sure every asset retains unchanged during this LateUpdate cycle
			App.startCoroutine( Util.runAtEndOfFrame(delegate() {
				onBundleLoaded(type, path, name, isStatic, callback, content.mainAsset, content.assets);
			})); 
		}

		return null;
	}

	/// <summary>
	/// Returns the shared record for the path. Only the first call for a path starts the
	/// ArchiveProvider load.
	/// </summary>
	public LoadingBundleInfo loadBundle(string path, LoadingPriority priority, bool doNotUnload = false)
	{
		var loadingInfo	= getLoadingBundle(path);
		if(loadingInfo != null)
		{
			loadingInfo.doNotUnload			|= doNotUnload;
			return loadingInfo;
		}

		loadingInfo						= new LoadingBundleInfo();
		loadingInfo.path				= path;
		loadingInfo.doNotUnload			= doNotUnload;
		loadingBundles.Add(path, loadingInfo);

		ArchiveProvider.instance.loadAssetbundle(path, priority).onDone(delegate(ArchiveProvider.LoadingInfo info) 
		{
			// Each failure path removes the record before notifying, so a later request for this
			// path starts a fresh load.
			if(info.isCanceled || !info.isArchiveReady)
			{ 
				removeLoadingBundle(loadingInfo);
				loadingInfo.notifyBundleLoaded(null, null);

				return;
			}

			AssetBundleCreateRequest request	= null;
			try
			{
				var archive					= info.getArchive();
				var data					= archive.data;
				if(data == null || data.Length == 0)
				{
					removeLoadingBundle(loadingInfo);
					loadingInfo.notifyBundleLoaded(null, null);
					return;
				}
				request						= AssetBundle.CreateFromMemory(data);
			}
			catch(Exception ex)
			{
				Util.LogError("exception when create asset bundle " + path + " from memory : " + ex.Message + "\n" + ex.StackTrace);
				removeLoadingBundle(loadingInfo);
				loadingInfo.notifyBundleLoaded(null, null);
				return;
			}

			if(request != null)
			{
				// Waits until the create request is done. onLeave also receives the canceled flag,
				// and in that case isDone may still be false.
				var routine			= App.startCancelableCoroutine(waitAssetBundleLoaded(request), null);
				routine.onLeave(delegate(bool canceled) {
					if(request.isDone)
					{
						try
						{
							var bundle	= request.assetBundle;
							if(bundle != null)
							{
								loadingInfo.assetBundle		= bundle;
								var mainAsset				= bundle.mainAsset;
								var allassets				= bundle.LoadAll();
								// Unless kept, the record is dropped and the bundle is unloaded
								// with false. Loaded objects stay usable, but a later load of this
								// path fetches the archive again unless its objects are cached.
								if(!loadingInfo.doNotUnload)
								{
									removeLoadingBundle(loadingInfo);
									bundle.Unload(false);
								}

								// Subscribers run before the assets are cached with isStatic
								// false. loadAsset's subscriber caches its object first, and
								// addAsset ignores duplicates, so the requested isStatic flag
								// sticks for that object.
								loadingInfo.notifyBundleLoaded(mainAsset, allassets);

								if(allassets != null)
								{
									for(int i=0; i<allassets.Length; ++i)
									{
										var asset	= allassets[i];
										this.addAsset(path, asset, false);					
									}
								}
							}
							else
							{
								Util.LogError("could not loading asset bundle " + path);
								removeLoadingBundle(loadingInfo);
								loadingInfo.notifyBundleLoaded(null, null);
							}
						}
						catch(Exception ex) 
						{
							Util.LogError("exception when loading asset bundle " + path + " : " + ex.Message + "\n" + ex.StackTrace);
							removeLoadingBundle(loadingInfo);
							loadingInfo.notifyBundleLoaded(null, null);
						}
					}
					else
					{
						removeLoadingBundle(loadingInfo);
						loadingInfo.notifyBundleLoaded(null, null);

						// The request is still awaited, untracked, so that the bundle it
						// eventually yields is unloaded after subscribers were told the load
						// failed.
						App.startCancelableCoroutine(waitAssetBundleLoaded(request), null).onLeave(delegate(bool c) {
							var bundle	= request.assetBundle;
							if(bundle != null)
								bundle.Unload(false);
						});
					}

					loadingRoutines.Remove(routine);
				});
				loadingRoutines.Add(routine);

			}


		});

		return loadingInfo;
	}

	/// <summary>
	/// An empty name selects the main asset. Otherwise the first asset matching both name and type
	/// is chosen. The callback always runs, with null when nothing matched or the load failed.
	/// </summary>
	private void onBundleLoaded(System.Type type, string path, string name, bool isStatic, System.Action<Object> callback, Object mainAsset, Object[] assets)
	{
		Object obj	= null;
		if(string.IsNullOrEmpty(name))
			obj	= mainAsset;
		else if(assets != null)
		{
			foreach(var asset in assets)
			{
				// As in getAsset, this name match ignores case.
				if(string.Compare(asset.name, name, true) == 0)
				{
					var atype	= asset.GetType();
					if(atype.Equals(type) || atype.IsSubclassOf(type))
					{
						obj	= asset;
						break;
					}
				}
			}
		}

		if(null != obj)
			addAsset(path, obj, isStatic);

		if(callback != null)
			callback(obj);
	}

	/// <summary>
	/// Skips null and non-cachable objects, and skips any object whose path and name match an
	/// already cached object of its type. As a result, the first isStatic value recorded for an
	/// object wins.
	/// </summary>
	public void addAsset(string path, Object asset, bool isStatic)
	{
		if(null == asset || !isCachableObject(asset))
			return;

		var name			= asset.name;
		if(string.IsNullOrEmpty(name))
			name			= Path.GetFileNameWithoutExtension(path);

		path				= path.ToLower().Replace("\\", "/");
		name				= name.ToLower();

		var existedAsset	= getAsset (asset.GetType(), path, name);
		if(null == existedAsset)
		{
			List<AssetInfo> infoList;
			if(!assets.TryGetValue(path, out infoList))
			{
				infoList	= new List<AssetInfo>();
				assets.Add(path, infoList);
			}

			infoList.Add(new AssetInfo(path, asset, isStatic));
		}
	}

	/// <summary>
	/// Drops every cached object under the path, then asks Unity to unload assets that are no
	/// longer referenced. Unknown paths do nothing.
	/// </summary>
	private void unloadAssetImpl(string path)
	{
		if( string.IsNullOrEmpty(path) )
			return;
		
		path		= path.ToLower().Replace("\\", "/");
		
		if(assets.ContainsKey(path))
		{
			assets.Remove(path);
			Resources.UnloadUnusedAssets();
		}
	}

	private LoadingBundleInfo getLoadingBundle(string path)
	{
		LoadingBundleInfo info;
		if(loadingBundles.TryGetValue(path, out info))
			return info;

		return null;
	}

	private void removeLoadingBundle(LoadingBundleInfo info)
	{
		loadingBundles.Remove(info.path);
	}

	private IEnumerator waitAssetBundleLoaded(AssetBundleCreateRequest request)
	{
		while(!request.isDone)
			yield return null;
	}
}
