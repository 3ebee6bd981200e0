/*
 * Gives typed, named access to settings persisted in Unity's PlayerPrefs. Each setting has a key
 * constant and a typed item registered under that key in the static prefItems dictionary. Each
 * public property looks its item up and calls the matching type's static get or set helper, which
 * casts the item and reads or writes PlayerPrefs, supplying the item's default when the key is
 * absent. Nothing is cached, so every read goes to PlayerPrefs, and reset() writes every
 * registered default back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Preferences
{
    /// <summary>
    /// Each constant is both the dictionary key and the PlayerPrefs key name; renaming one makes
    /// reads fall back to the default, because values stored under the old name are no longer
    /// found.
    /// </summary>
    const string bgmVolumeKey = "bgm";
    const string soundVolumeKey = "sound";

    const string isNotificationApOnKey = "isNotificationApOn";
    const string isNotificationEpOnKey = "isNotificationEpOn";


    const string playSpeedIndexKey = "PlaySpeedIdx";
    const string isAutoBattleKey = "isAutoBattle";


    const string lastServerIndexKey = "lastServerIndex";
    const string termsOfUseAgreedKey = "termsOfUseAgreed";
    const string loginTypeKey = "loginType";


    const string pvpReportAccKey = "LastPvpReportAcc";
    const string pvpReportTimeKey = "LastPvpReportTime";

    const string languageKey = "Language";

    const string exploreRemindKey = "ExploreRemind";

    /// <summary>
    /// Untyped view of an item, so one dictionary can hold items of different value types and
    /// reset() can walk them all.
    /// </summary>
    interface IPrefItem
    {
        void reset();
    }

    /// <summary>
    /// Binds one key to its default; reset() stores the default through set, so afterwards the key
    /// exists with that value rather than being absent.
    /// </summary>
    abstract class PrefItem<T> : IPrefItem
    {
        public readonly string key;
        public readonly T defaultValue;

        public abstract T get();
        public abstract void set(T value);

        public PrefItem(string key, T defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public void reset()
        {
            set(defaultValue);
        }
    }

    class StringPrefItem : PrefItem<string>
    {
        public StringPrefItem(string key, string defaultValue) : base(key, defaultValue) { }

        /// <summary>
        /// Hides the inherited name with a static helper that casts the untyped item; an item of
        /// another PrefItem kind throws InvalidCastException, so each property must use the helper
        /// class matching the item registered under its key.
        /// </summary>
        public static new string get(IPrefItem item)
        {
            return ((StringPrefItem)item).get();
        }

        public static void set(IPrefItem item, string value)
        {
            ((StringPrefItem)item).set(value);
        }

        public override string get()
        {
            // The default is returned only when the key has never been stored.
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public override void set(string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }

    class IntPrefItem : PrefItem<int>
    {
        public IntPrefItem(string key, int defaultValue) : base(key, defaultValue) { }

        public static new int get(IPrefItem item)
        {
            return ((IntPrefItem)item).get();
        }

        public static void set(IPrefItem item, int value)
        {
            ((IntPrefItem)item).set(value);    
        }

        public override int get()
        {
            // The item's default is passed along, so an unset key reads as that default, for
            // example -1 for lastServerIndex and loginType.
            return PlayerPrefs.GetInt(key, defaultValue);

        }

        public override void set(int value)
        {
            PlayerPrefs.SetInt(key, value);

        }
    }

    class FloatPrefItem : PrefItem<float>
    {
        public FloatPrefItem(string key, float defaultValue) : base(key, defaultValue) { }

        public static new float get(IPrefItem item)
        {
            return ((FloatPrefItem)item).get();
        }

        public static void set(IPrefItem item, float value)
        {
            ((FloatPrefItem)item).set(value);
        }

        public override float get()
        {
            return PlayerPrefs.GetFloat(key, defaultValue);

        }

        public override void set(float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }
    }

    class BoolPrefItem : PrefItem<bool>
    {
        public BoolPrefItem(string key, bool defaultValue) : base(key, defaultValue) { }

        public static new bool get(IPrefItem item)
        {
            return ((BoolPrefItem)item).get();
        }

        public static void set(IPrefItem item, bool value)
        {
            ((BoolPrefItem)item).set(value);
        }

        public override bool get()
        {
            // PlayerPrefs has no bool, so the value is kept as an int: any nonzero stored int
            // reads true, and an absent key yields the default mapped to 1 or 0.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 0 ? false : true;
        }

        public override void set(bool value)
        {
            // Writes exactly 1 or 0, matching the nonzero test in get.
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Filled once during static initialization by Add calls, so a key listed twice throws while
    /// the class initializes, and a property whose key is missing here throws KeyNotFoundException
    /// on first access.
    /// </summary>
    static Dictionary<string, IPrefItem> prefItems = new Dictionary<string, IPrefItem>()
    {
        { bgmVolumeKey, new FloatPrefItem(bgmVolumeKey, 1f) },
        { soundVolumeKey, new FloatPrefItem(soundVolumeKey, 1f) },

        { isNotificationApOnKey, new BoolPrefItem(isNotificationApOnKey, true)},
        { isNotificationEpOnKey, new BoolPrefItem(isNotificationEpOnKey, true)},

        { playSpeedIndexKey, new IntPrefItem(playSpeedIndexKey, 0) },
        { isAutoBattleKey, new BoolPrefItem(isAutoBattleKey, false) },

        { lastServerIndexKey, new IntPrefItem(lastServerIndexKey, -1) },
        { termsOfUseAgreedKey, new BoolPrefItem(termsOfUseAgreedKey, false) },
        { loginTypeKey, new IntPrefItem(loginTypeKey, -1) },

        { pvpReportAccKey, new StringPrefItem(pvpReportAccKey, string.Empty) },
        { pvpReportTimeKey, new StringPrefItem(pvpReportTimeKey, "0") },

        { languageKey, new StringPrefItem(languageKey, string.Empty) },
        { exploreRemindKey, new StringPrefItem(exploreRemindKey, string.Empty)},
    };

    // sounds
    public static float bgmVolume
    {
        // Each access is a dictionary lookup plus a PlayerPrefs call; a value written directly to
        // PlayerPrefs under the same key is seen on the next read.
        get
        {
            return FloatPrefItem.get(prefItems[bgmVolumeKey]);
        }

        set
        {
            FloatPrefItem.set(prefItems[bgmVolumeKey], value);
        }
    }

    public static float soundVolume
    {
        get
        {
            return FloatPrefItem.get(prefItems[soundVolumeKey]);
        }

        set
        {
            FloatPrefItem.set(prefItems[soundVolumeKey], value);
        }
    }

    // notifications AP and EP
    public static bool isNotificationApOn
    {
        get
        {
            return BoolPrefItem.get(prefItems[isNotificationApOnKey]);
        }
        set
        {
            BoolPrefItem.set(prefItems[isNotificationApOnKey], value);
        }
    }
    public static bool isNotificationEpOn
    {
        get
        {
            return BoolPrefItem.get(prefItems[isNotificationEpOnKey]);
        }
        set
        {
            BoolPrefItem.set(prefItems[isNotificationEpOnKey], value);
        }
    }


    // battle
    public static int playSpeedIndex
    {
        // Not range-checked here; any int is stored and returned as given, default 0.
        get
        {
            return IntPrefItem.get(prefItems[playSpeedIndexKey]);
        }
        set
        {
            IntPrefItem.set(prefItems[playSpeedIndexKey], value);
        }
    }

    public static bool isAutoBattle
    {
        get
        {
            return BoolPrefItem.get(prefItems[isAutoBattleKey]);
        }
        set
        {
            BoolPrefItem.set(prefItems[isAutoBattleKey], value);
        }
    }

    // Login related
    public static int lastServerIndex
    {
        get
        {
            return IntPrefItem.get(prefItems[lastServerIndexKey]);
        }

        set
        {
            IntPrefItem.set(prefItems[lastServerIndexKey], value);
        }
    }

    public static int loginType
    {
        get
        {
            return IntPrefItem.get(prefItems[loginTypeKey]);
        }

        set
        {
            IntPrefItem.set(prefItems[loginTypeKey], value);
        }
    }

    public static bool termsOfUseAgreed
    {
        get
        {
            return BoolPrefItem.get(prefItems[termsOfUseAgreedKey]);
        }

        set
        {
            BoolPrefItem.set(prefItems[termsOfUseAgreedKey], value);
        }
    }
	
	// ReportPvPResult
	public static string pvpReportAcc
	{
		get 
		{
			return StringPrefItem.get(prefItems[pvpReportAccKey]);
		}
		
		set 
		{
            StringPrefItem.set(prefItems[pvpReportAccKey], value);
		}
	}
	
	/// <summary>
	/// Kept as a string whose default is "0"; any numeric conversion happens outside this class.
	/// </summary>
	public static string pvpReportTime
	{
		get
		{
			return StringPrefItem.get(prefItems[pvpReportTimeKey]);
		}
		
		set
		{
            StringPrefItem.set(prefItems[pvpReportTimeKey], value);
		}
	}

    public static string language
    {
        get
        {
            return StringPrefItem.get(prefItems[languageKey]);
        }

        set
        {
            StringPrefItem.set(prefItems[languageKey], value);
        }
    }



    public static string exploreRemind
    {
        get
        {
            return StringPrefItem.get(prefItems[exploreRemindKey]);
        }
        set
        {
            StringPrefItem.set(prefItems[exploreRemindKey], value);
        }
    }

    /// <summary>
    /// Only items registered in prefItems are reset; other PlayerPrefs keys are left untouched.
    /// </summary>
    public static void reset()
    {
        foreach (var item in prefItems)
        {
            item.Value.reset();
        }
    }

}
