/*
 * Maps each asset category to a fixed path prefix and forwards loads to AssetManager, so callers
 * pass a short name and get the typed asset in a callback. Most categories pair a path builder, a
 * load and a cached lookup that queries AssetManager.getAsset with the same path and name the load
 * used. Character and ship prefabs can first read a JSON manifest and load the effect and sound
 * bundles it lists, gathered in a CallbackGroup. Banners skip the asset loader: raw archive bytes
 * become a Texture2D that is registered with AssetManager. waitGroupComplete lets a coroutine wait
 * on a group and offers retries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AssetLoader
{
    public static string getBattleBackgroundPath(string name)
    {
        return "Backgrounds/Battle/" + name;
    }

    public static void loadBattleBackground(string name, Action<Sprite> callback)
    {
        var path = getBattleBackgroundPath(name);
        // The background name is both the last path segment and the asset name, e.g. "forest" asks
        // for asset "forest" at path "Backgrounds/Battle/forest".
        loadAsset<Sprite>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static Sprite getCachedBattleBackground(string name)
    {
        var path = getBattleBackgroundPath(name);
        return AssetManager.getAsset<Sprite>(path, name);
    }

    //------------------------------------------------

    public static string getUiBackgrundPath(string name)
    {
        return "Backgrounds/UI/" + name;
    }

    public static void loadUiBackground(string name, Action<Texture2D> callback)
    {
        var path = getUiBackgrundPath(name);
        loadAsset<Texture2D>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static Texture2D getCachedUiBackground(string name)
    {
        var path = getUiBackgrundPath(name);
        return AssetManager.getAsset<Texture2D>(path, name);
    }

    //------------------------------------------------

    public static string getActivityBackground(string name)
    {
        return "Backgrounds/" + name;
    }

    /// <summary>
    /// Takes the text after the last '/', so a nested name like "event/summer/bg01" yields asset
    /// name "bg01" while the full name still builds the path "Backgrounds/event/summer/bg01"; a
    /// name without '/' comes back whole, because Split then gives a single element.
    /// </summary>
    static string getActivityTextureName(string path)
    {
        var words = path.Split('/');
        if (words.Length > 0) {
            return words[words.Length - 1];
        }

        return path;
    }

    public static void loadActivityBackground(string name, Action<Texture2D> callback)
    {
        var path = getActivityBackground(name);

        loadAsset<Texture2D>(path, getActivityTextureName(name), false, LoadingPriority.Normal, callback);
    }

    public static Texture2D getCachedActivityBackground(string name)
    {
        var path = getActivityBackground(name);
        return AssetManager.getAsset<Texture2D>(path, getActivityTextureName(name));
    }

    #region Banner --------------------------------------------------------------------------------

    // 流式图片，無法動態插入 mipmap
    public static void loadBanner(string path, Action<Texture2D> callback)
    {
        // Loads the raw archive through ArchiveProvider rather than AssetManager.loadAsset, and
        // decodes the image bytes itself in the completion handler.
        var info = ArchiveProvider.instance.loadArchive(path);

        info.onDone((loaded) => {
            Texture2D tex = null;

            // A cancelled or unready archive skips decoding and leaves tex null, and nothing is
            // registered with AssetManager.
            if (!loaded.isCanceled && loaded.isArchiveReady) {
                // The 1x1 size is a placeholder: LoadImage replaces the texture's size and
                // contents with the decoded image; no mip chain is made and the texture is created
                // as linear.
                tex = new Texture2D(1, 1, TextureFormat.RGB24, false, true);
                tex.LoadImage(loaded.getArchive().rawData);
                tex.filterMode = FilterMode.Bilinear;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.anisoLevel = 1;

                AssetManager.instance.addAsset(path, tex, false);
            } else {
                Util.LogWarning("could not load banner " + path);
            }

            // The callback runs on failure as well, with null, so callers must handle a missing
            // texture.
            if (callback != null) {
                callback(tex);
            }
        });
    }

    #endregion ------------------------------------------------------------------------------------

    //------------------------------------------------

    public static string getStageBackgroundPath(string name)
    {
        return "Backgrounds/Stage/" + name;
    }

    public static void loadStageBackground(string name, Action<Texture2D> callback)
    {
        var path = getStageBackgroundPath(name);
        loadAsset<Texture2D>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static Texture2D getCachedStageBackground(string name)
    {
        var path = getStageBackgroundPath(name);
        return AssetManager.getAsset<Texture2D>(path, name);
    }

    //------------------------------------------------

    public static string getStoryBackgroundPath(string name)
    {
        return "Backgrounds/Battle/" + name;
    }

    public static void loadStoryBackground(string name, Action<Texture2D> callback)
    {
        var path = getStoryBackgroundPath(name);
        loadAsset<Texture2D>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static Texture2D getCachedStoryBackground(string name)
    {
        var path = getStoryBackgroundPath(name);
        return AssetManager.getAsset<Texture2D>(path, name);
    }

    //------------------------------------------------

    public static string getEffectPath(string name)
    {
        return "Effects/" + name;
    }

    public static void loadEffect(string name, Action<GameObject> callback)
    {
        var path = getEffectPath(name);
        loadAsset<GameObject>(path, name, false, LoadingPriority.Normal, callback);
    }

    /// <summary>
    /// Adds one load per non-empty name to the caller's group and returns without waiting;
    /// completion is seen through the group, e.g. with waitGroupComplete. A null array throws
    /// ArgumentNullException and an empty one adds nothing.
    /// </summary>
    public static void loadEffects(string[] names, CallbackGroup group)
    {
        if (names == null) {
            throw new System.ArgumentNullException();
        }

        if (names.Length == 0) {
            return;
        }

        foreach (var name in names) {
            if (string.IsNullOrEmpty(name)) {
                continue;
            }
            // The second lambda parameter is passed straight to loadEffect as its callback; the
            // last lambda returns the loaded object unchanged.
            group.add<string, GameObject>((effName, groupCallback) => { loadEffect(effName, groupCallback); }, name, (obj) => { return obj; });
        }
    }

    public static GameObject getCachedEffect(string name)
    {
        var path = getEffectPath(name);
        return AssetManager.getAsset<GameObject>(path, name);
    }

    //--------------------------------------------------------------------

    public static string getCharacterPath(string name)
    {
        return "Characters/" + name;
    }

    /// <summary>
    /// With loadDependencies set, the manifest-listed effect and sound bundles load first and the
    /// prefab only after all of them succeed; any failure logs a warning and delivers null without
    /// loading the prefab. The prefab is requested with a null asset name.
    /// </summary>
    public static void loadCharacter(string name, bool loadDependencies, Action<GameObject> callback)
    {
        var path = getCharacterPath(name);

        if (loadDependencies) {
            loadAvatarDependencies(path, (success) => {
                if (!success) {
                    Util.LogWarning("load dependencies of " + path + " failed");
                    Util.trigger<GameObject>(callback, null);
                    return;
                }
                loadPrefab(path, null, callback);
            });
        } else {
            loadPrefab(path, null, callback);
        }
    }

    /// <summary>
    /// Looks up by path alone, matching the null name that loadCharacter passes to loadPrefab.
    /// </summary>
    public static GameObject getCachedCharacter(string name)
    {
        var path = getCharacterPath(name);
        return AssetManager.getAsset<GameObject>(path);
    }

    //----------------------------------------------------------

    public static string getCharacterTexturePath(string roleName, string textureName)
    {
        return "Characters/Textures/" + roleName + "/" + textureName;
    }

    public static void loadCharacterTexture(string roleName, string textureName, Action<Texture2D> callback)
    {
        var path = getCharacterTexturePath(roleName, textureName);
        loadAsset<Texture2D>(path, textureName, false, LoadingPriority.Normal, callback);
    }

    public static Texture2D getCachedCharacterTexture(string roleName, string textureName)
    {
        var path = getCharacterTexturePath(roleName, textureName);
        return AssetManager.getAsset<Texture2D>(path, textureName);
    }

    //----------------------------------------------------------
    // 角色技能蓄力音效
    public static string getRoleSkillRdySoundName(string roleName, int idx)
    {
        // The index is zero-padded to at least two digits: ("Hero", 3) gives "Sound_Hero_Charge03"
        // and 12 gives "Sound_Hero_Charge12"; the path form below adds the "Sounds/" prefix.
        return string.Format("Sound_{0}_Charge{1:d2}", roleName, idx);
    }

    public static string getRoleSkillRdySoundPath(string roleName, int idx)
    {
        return string.Format("Sounds/Sound_{0}_Charge{1:d2}", roleName, idx);
    }

    public static void loadRoleSkillRdySound(string roleName, int idx, Action<AudioClip> callback)
    {
        var path = getRoleSkillRdySoundPath(roleName, idx);
        var fileName = getRoleSkillRdySoundName(roleName, idx);
        // The file name is used as the asset name; getCatchedRoleSkillRdySound rebuilds both
        // strings the same way to find the clip.
        loadAsset<AudioClip>(path, fileName, false, LoadingPriority.Normal, callback);
    }

    public static AudioClip getCatchedRoleSkillRdySound(string roleName, int idx)
    {
        var path = getRoleSkillRdySoundPath(roleName, idx);
        var fileName = getRoleSkillRdySoundName(roleName, idx);
        return AssetManager.getAsset<AudioClip>(path, fileName);
    }

    //----------------------------------------------------------
    // 角色发动特技语音
    public static string getRoleSpecialSkillSoundName(string roleTextureName)
    {
        // For "Hero" this gives "Voice_Hero", loaded from path "Sounds/Voice_Hero".
        return string.Format("Voice_{0}", roleTextureName);
    }
    public static string getRoleSpecialSkillSoundPath(string roleTextureName)
    {
        return string.Format("Sounds/Voice_{0}", roleTextureName);
    }

    public static void loadRoleSpecailSkillSound(string roleTextureName, Action<AudioClip> callback)
    {
        var path = getRoleSpecialSkillSoundPath(roleTextureName);
        var fileName = getRoleSpecialSkillSoundName(roleTextureName);
        loadAsset<AudioClip>(path, fileName, false, LoadingPriority.Normal, callback);
    }

    public static AudioClip getCatchedRoleSpecialSkillSound(string roleTextureName)
    {
        var path = getRoleSpecialSkillSoundPath(roleTextureName);
        var fileName = getRoleSpecialSkillSoundName(roleTextureName);
        return AssetManager.getAsset<AudioClip>(path, fileName);
    }

    //----------------------------------------------------------

    public static string getShipPath(string name)
    {
        return "Ships/" + name;
    }

    /// <summary>
    /// Same flow as loadCharacter, written with an early return: without dependencies the prefab
    /// loads at once; otherwise a dependency failure logs the ship name and passes null.
    /// </summary>
    public static void loadShip(string name, bool loadDependencies, Action<GameObject> callback)
    {
        var path = getShipPath(name);

        if (!loadDependencies) {
            loadPrefab(path, null, callback);
            return;
        }

        loadAvatarDependencies(path, (success) => {
            if (!success) {
                Util.LogWarning("load dependencies of ship " + name + " failed");
                Util.trigger<GameObject>(callback, null);
                return;
            }

            loadPrefab(path, null, callback);
        });
    }

    /// <summary>
    /// Path-only lookup, matching the null name passed to loadPrefab.
    /// </summary>
    public static GameObject getCachedShip(string name)
    {
        var path = getShipPath(name);
        return AssetManager.getAsset<GameObject>(path);
    }

    //----------------------------------------------------------

    public static void loadAvatarDependencies(string path, Action<bool> callback)
    {
        // Reads the manifest at this path plus AssetManager.manifestSuffix, a JSON object whose
        // optional "effects" and "sounds" arrays name bundles; an effect becomes "Effects/<name>"
        // and a sound "Sounds/<name>", e.g. sound "hit01" loads bundle "Sounds/hit01". The
        // callback gets true only if every listed bundle reports success.
        loadManifest(path, (text) => {
            // A missing or empty manifest counts as failure and no bundle is requested.
            if (string.IsNullOrEmpty(text)) {
                Util.trigger<bool>(callback, false);
                return;
            }

            // success starts true and is ANDed with each bundle result, so one failed bundle makes
            // the whole result false while the other loads still run.
            bool success = true;
            var group = new CallbackGroup();
            var data = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

            // If the parsed value is not a JSON object, the as-cast yields null, no bundle is
            // queued and success stays true.
            if (data is Dictionary<string, object>) {
                object objs;

                if (data.TryGetValue("effects", out objs)) {
                    // The effNames null check skips the section when the value does not convert to
                    // a string array.
                    var effNames = Util.toObjectArray<string[]>(objs as List<object>);

                    if (effNames != null) {
                        foreach (var effName in effNames) {
                            var eff = getEffectPath(effName);

                            // The delegate folds each bundle result into success and returns it
                            // unchanged to the group.
                            group.add<string, LoadingPriority, bool, bool>(AssetManager.loadBundle, eff, LoadingPriority.Normal, true,
                                delegate(bool ok) {
                                    success &= ok;
                                    return ok;
                                }
                            );
                        }
                    }
                }

                if (data.TryGetValue("sounds", out objs)) {
                    var soundNames = Util.toObjectArray<string[]>(objs as List<object>);

                    if (soundNames != null) {
                        foreach (var soundName in soundNames) {
                            var sound = getSoundPath(soundName);

                            group.add<string, LoadingPriority, bool, bool>(AssetManager.loadBundle, sound, LoadingPriority.Normal, true,
                                delegate(bool ok) {
                                    success &= ok;
                                    return ok;
                                }
                            );
                        }
                    }
                }
            }

            // Checked first so the result is delivered at once when nothing is pending; otherwise
            // it waits for onComplete.
            if (group.isDone) {
                Util.trigger<bool>(callback, success);
            } else {
                group.onComplete += () => {
                    Util.trigger<bool>(callback, success);
                };
            }
        });
    }

    public static void loadManifest(string path, Action<string> callback)
    {
        // Requested at High priority, rather than the Normal used by every other load in this
        // class.
        var info = ArchiveProvider.instance.loadAssetbundle(path + AssetManager.manifestSuffix, LoadingPriority.High);

        info.onDone((loaded) => {
            // A cancelled or unready archive yields a null string, which loadAvatarDependencies
            // treats as failure.
            if (loaded.isCanceled || !loaded.isArchiveReady) {
                Util.trigger<string>(callback, null);
                return;
            }

            // The archive bytes are decoded as UTF-8 to get the JSON text.
            var text = Util.toUtf8String(loaded.getArchive().data);
            Util.trigger<string>(callback, text);
        });
    }

    //--------------------------------------------------------------------

    public static string getCardTexturePath(string name)
    {
        return "Cards/" + name;
    }

    public static void loadCardTexture(string name, Action<Texture2D> callback)
    {
        var path = getCardTexturePath(name);
        loadAsset<Texture2D>(path, name, false, LoadingPriority.Normal, callback);
    }

    /// <summary>
    /// Defaults the sprite name to the card name plus "_0", e.g. "card12" loads sprite "card12_0"
    /// at path "Cards/card12"; getCachedCutinSprite applies the same default.
    /// </summary>
    public static void loadCutinSprite(string name, Action<Sprite> callback)
    {
        var spriteName = name + "_0";
        loadCutinSprite(name, spriteName, callback);
    }

    public static void loadCutinSprite(string name, string spriteName, Action<Sprite> callback)
    {
        var path = getCardTexturePath(name);
        loadAsset<Sprite>(path, spriteName, false, LoadingPriority.Normal, callback);
    }

    public static Sprite getCachedCutinSprite(string name)
    {
        var spriteName = name + "_0";
        return getCachedCutinSprite(name, spriteName);
    }

    public static Sprite getCachedCutinSprite(string name, string spriteName)
    {
        var path = getCardTexturePath(name);
        return AssetManager.getAsset<Sprite>(path, spriteName);
    }

    //--------------------------------------------------------------------

    public static void loadTexture(string path, string name, Action<Texture2D> callback)
    {
        // Unlike the other loaders here, this passes isStatic as true and takes a caller-given
        // path and asset name.
        loadAsset<Texture2D>(path, name, true, LoadingPriority.Normal, callback);
    }

    public static Texture2D getCachedTexture(string path, string name)
    {
        return AssetManager.getAsset<Texture2D>(path, name);
    }

    public static string getSoundPath(string name)
    {
        return "Sounds/" + name;
    }

    public static void loadSound(string name, Action<AudioClip> callback)
    {
        var path = getSoundPath(name);
        loadAsset<AudioClip>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static AudioClip getCachedSound(string name)
    {
        var path = getSoundPath(name);
        return AssetManager.getAsset<AudioClip>(path, name);
    }

    //--------------------------------------------------------------------

    public static string getGachaSoundPath(string name)
    {
        return "Sounds/Character/Gacha/" + name;
    }

    public static void loadGachaSound(string name, Action<AudioClip> callback)
    {
        var path = getGachaSoundPath(name);
        loadAsset<AudioClip>(path, null, false, LoadingPriority.Normal, callback);
    }

    public static AudioClip getGachaCachedSound(string name)
    {
        var path = getGachaSoundPath(name);
        return AssetManager.getAsset<AudioClip>(path, name);
    }

    public static void loadMusic(string name, Action<AudioClip> callback)
    {
        var path = "BGM/" + name;
        // Music goes through AssetManager.loadAudioStream instead of loadAsset, and this class
        // offers no cached lookup for it.
        AssetManager.loadAudioStream(path, false, LoadingPriority.Normal, callback);
    }

    public static void loadPrefab(string path, string name, Action<GameObject> callback)
    {
        loadAsset<GameObject>(path, name, false, LoadingPriority.Normal, callback);
    }

    /// <summary>
    /// Loads the prefab as a GameObject and hands back its component of type T; a missing prefab
    /// gives null, and GetComponent gives null when the prefab lacks T.
    /// </summary>
    public static void loadPrefab<T>(string path, string name, Action<T> callback) where T : UnityEngine.Component
    {
        loadPrefab(path, name, (obj) => {
            if (null == obj) {
                callback(null);
            } else {
                var t = obj.GetComponent<T>();
                callback(t);
            }
        });
    }

    #region SoundWords ----------------------------------------------------------------------------

    public static string getSoundWordsPath(int no)
    {
        // Numbers are zero-padded to two digits: 5 gives path "Effects/SoundWords/05" and asset
        // name "05".
        return string.Format("Effects/SoundWords/{0:d2}", no);
    }

    public static string getSoundWordsName(int no)
    {
        return no.ToString("d2");
    }

    public static void loadSoundWords(int no, Action<Sprite> callback)
    {
        var path = getSoundWordsPath(no);
        var name = getSoundWordsName(no);

        loadAsset<Sprite>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static void loadWeather(string name, Action<GameObject> callback)
    {
        // Unlike the other prefab loads here, the weather name is also passed as the asset name.
        var path = "Effects/Weather/" + name;
        loadPrefab(path, name, callback);
    }

    #endregion ------------------------------------------------------------------------------------

    #region JumpReward ----------------------------------------------------------------------------

    public static string getJumpRewardIconPath(string name)
    {
        return "Icons/JumpReward/" + name;
    }

    public static void loadJumpRewardIcon(string name, Action<Sprite> callback)
    {
        var path = getJumpRewardIconPath(name);
        loadAsset<Sprite>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static Sprite getCachedJumpRewardIcon(string name)
    {
        var path = getJumpRewardIconPath(name);
        return AssetManager.getAsset<Sprite>(path, name);
    }

    #endregion ------------------------------------------------------------------------------------

    public static Sprite getCachedSoundWords(int no)
    {
        var path = getSoundWordsPath(no);
        var name = getSoundWordsName(no);
        return AssetManager.getAsset<Sprite>(path, name);
    }

    //--------------------------------------------------------------------

    public static string getTileSpritePath(string name)
    {
        return "Maps/Sprites/" + name;
    }

    /// <summary>
    /// The collection is the tk2dSpriteCollectionData component on the loaded prefab, requested
    /// with a null asset name.
    /// </summary>
    public static void loadTileSprite(string name, Action<tk2dSpriteCollectionData> callback)
    {
        var path = getTileSpritePath(name);
        loadPrefab<tk2dSpriteCollectionData>(path, null, callback);
    }

    /// <summary>
    /// Returns the prefab GameObject, not the collection component, found by path alone.
    /// </summary>
    public static GameObject getCachedTileSprite(string name)
    {
        var path = getTileSpritePath(name);
        return AssetManager.getAsset<GameObject>(path);
    }

    //--------------------------------------------------------------------

    public static string getMapPath(string name)
    {
        return "Maps/" + name;
    }

    /// <summary>
    /// Two chained loads: the map prefab's tk2dTileMap, then the sprite collection named in it; the
    /// callback fires only after the collection has been assigned.
    /// </summary>
    public static void loadMap(string name, Action<tk2dTileMap> callback)
    {
        var path = getMapPath(name);

        loadPrefab<tk2dTileMap>(path, null, (map) => {
            // Unity's bool conversion treats a null or destroyed component as false; the callback
            // then gets null and no collection load starts.
            if (!map) {
                Util.trigger<tk2dTileMap>(callback, null);
                return;
            }

            var spCollName = map.spriteCollectionName;
            loadTileSprite(spCollName, (collection) => {
                // The collection is attached to the loaded map component before the caller
                // receives it.
                map.Editor__SpriteCollection = collection;
                Util.trigger<tk2dTileMap>(callback, map);
            });
        });
    }

    public static GameObject getCachedMap(string name)
    {
        var path = getMapPath(name);
        return AssetManager.getAsset<GameObject>(path, name);
    }

    //--------------------------------------------------------------------

    public static string getMapEventPath(string name)
    {
        return "Maps/Events/" + name;
    }

    public static void loadMapEvent(string name, Action<TextAsset> callback)
    {
        var path = getMapEventPath(name);
        loadAsset<TextAsset>(path, name, false, LoadingPriority.Normal, callback);
    }

    public static TextAsset getCachedMapEvent(string name)
    {
        var path = getMapEventPath(name);
        return AssetManager.getAsset<TextAsset>(path, name);
    }

    #region util ----------------------------------------------------------------------------------

    /// <summary>
    /// Coroutine that polls the group once per frame until done; if the group then reports
    /// needRetry, it shows a loading-failed box, waits for its button, restarts the group and waits
    /// again, repeating until a pass needs no retry. Because this is an iterator, the null check
    /// throws on the first MoveNext when the coroutine starts, not at the call.
    /// </summary>
    public static IEnumerator waitGroupComplete(CallbackGroup group)
    {
        if (group == null) {
            throw new System.ArgumentNullException();
        }

        while (true) {
            while (!group.isDone) {
                yield return null;
            }

            if (!group.needRetry) {
                break;
            }

            // Set from the message box callback; the loop below yields every frame until it flips.
            bool retryClicked = false;
            var msg2 = StaticString.Retry;
            SimpleMsgBox.ShowMsg(StaticString.LoadingFailedMessage
                , () => {
                    retryClicked = true;
                }, null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, msg2);

            while (!retryClicked) {
                yield return null;
            }

            // startRetry runs only after the button press, and the outer loop then waits on this
            // new attempt.
            group.startRetry();
        }
    }

    public static void loadAsset<T>(string path, string name, bool isStatic, LoadingPriority priority, Action<T> callback) where T : UnityEngine.Object
    {
        // The as-cast turns a loaded object of another type into null, so the callback gets null
        // rather than an exception; a null callback is skipped.
        AssetManager.loadAsset<T>(path, name, isStatic, priority, (obj) => {
            if (callback != null) {
                callback(obj as T);
            }
        });
    }

    #endregion ------------------------------------------------------------------------------------
}
