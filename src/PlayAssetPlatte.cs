/*
 * Caches character prefabs, character textures, cut-in sprites and effect prefabs by name in four
 * dictionaries, and hands each asset to a callback. Each load method first checks its dictionary.
 * On a miss it asks AssetLoader for the asset, and stores the result only when addIntoPlatte is
 * true. On a hit it registers the cached object with AssetManager under the loader's path, then
 * calls back. The get methods only read the cache and return null for an absent name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayAssetPlatte
{
    /// <summary>
    /// Entries appear only after a load that ran with addIntoPlatte true, keyed by the name passed
    /// to that load.
    /// </summary>
    private Dictionary<string, GameObject> rolePrefabs = new Dictionary<string, GameObject>();
    private Dictionary<string, Texture2D> roleTextures = new Dictionary<string, Texture2D>();
    private Dictionary<string, Sprite> roleCutins = new Dictionary<string, Sprite>();
    private Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

    public PlayAssetPlatte()
    {
    }

    public void loadRolePrefab(string name, bool addIntoPlatte, Action<GameObject> callback)
    {
        GameObject obj = getRolePrefab(name);
        if (null == obj)
        {
            AssetLoader.loadCharacter(name, true,
                delegate(GameObject o) {
                    // When addIntoPlatte is false the loaded object still reaches the callback,
                    // but the next load of the same name goes to AssetLoader again.
                    if (addIntoPlatte)
                    {
                        add(rolePrefabs, name, o);
                    }
                    Util.trigger(callback, o);
                });
        }
        else
        {
            string path = AssetLoader.getCharacterPath(name);
            // On a cache hit the object is not reloaded; it is handed to AssetManager under the
            // path the loader would use for this name.
            Singleton<AssetManager>.instance.addAsset(path, obj, false);
            Util.trigger(callback, obj);
        }
    }

    public GameObject getRolePrefab(string name)
    {
        return get(rolePrefabs, name);
    }

    public void loadRoleTexture(string roleName, string textureName, bool addIntoPlatte, Action<Texture2D> callback)
    {
        // Textures are cached by textureName alone, so two roles that use the same texture name
        // share one entry.
        Texture2D tex = getRoleTexture(textureName);
        if (null == tex)
        {
            AssetLoader.loadCharacterTexture(roleName, textureName,
                delegate(Texture2D t) {
                    if (addIntoPlatte)
                    {
                        add(roleTextures, textureName, t);
                    }
                    Util.trigger(callback, t);
                });
        }
        else
        {
            string path = AssetLoader.getCharacterTexturePath(roleName, textureName);
            Singleton<AssetManager>.instance.addAsset(path, tex, false);
            Util.trigger(callback, tex);
        }
    }

    public Texture2D getRoleTexture(string name)
    {
        return get(roleTextures, name);
    }

    public void loadRoleCutin(string name, bool addIntoPlatte, Action<Sprite> callback)
    {
        Sprite sprite = getRoleCutin(name);
        if (null == sprite)
        {
            AssetLoader.loadCutinSprite(name,
                delegate(Sprite s) {
                    if (addIntoPlatte)
                    {
                        add(roleCutins, name, s);
                    }
                    Util.trigger(callback, s);
                });
        }
        else
        {
            string path = AssetLoader.getCardTexturePath(name);
            Singleton<AssetManager>.instance.addAsset(path, sprite, false);
            Util.trigger(callback, sprite);
        }
    }

    public Sprite getRoleCutin(string name)
    {
        return get(roleCutins, name);
    }

    public void loadEffect(string name, bool addIntoPlatte, Action<GameObject> callback)
    {
        GameObject obj = getEffect(name);
        if (null == obj)
        {
            AssetLoader.loadEffect(name,
                delegate(GameObject o) {
                    if (addIntoPlatte)
                    {
                        add(effects, name, o);
                    }
                    Util.trigger(callback, o);
                });
        }
        else
        {
            string path = AssetLoader.getEffectPath(name);
            Singleton<AssetManager>.instance.addAsset(path, obj, false);
            Util.trigger(callback, obj);
        }
    }

    public GameObject getEffect(string name)
    {
        return get(effects, name);
    }

    private void add<K, V>(Dictionary<K, V> table, K key, V obj) where V : UnityEngine.Object
    {
        // Indexer assignment overwrites an existing key instead of throwing, so a repeated add
        // keeps the latest object.
        table[key] = obj;
    }

    private V get<K, V>(Dictionary<K, V> table, K key) where V : UnityEngine.Object
    {
        V val;
        // A missing key yields null rather than an exception, and the load methods treat that null
        // as the cue to load; a null key makes TryGetValue throw.
        if(table.TryGetValue(key, out val))
        {
            return val;
        }
        return null;
    }
}
