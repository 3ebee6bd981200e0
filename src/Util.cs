/*
 * Gathers static helpers for logging, null-tolerant callback calls, reflection-based conversion of
 * MiniJSON values into typed objects, UI components, coroutines and a seeded random sequence, plus
 * two callback-flow classes. JSON conversion runs through convertObject, which recurses into
 * toObject for class targets; toObject finds members through getMembers and a per-type cache that
 * callers may share across calls. CallbackGroup counts pending asynchronous completions, queues
 * rejected ones for startRetry and raises onComplete when the count reaches zero.
 * CancelableCoroutine wraps an enumerator in its own Unity coroutine, so cancel stops it between
 * steps and the leave event reports how it ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

// 共通ユーティリティ.
// ログ, コールバック呼び出し, JSON (MiniJSON の Dictionary / List) からオブジェクトへの変換, UI 補助, 乱数.
public static class Util
{
	// フィールドまたはプロパティへの読み書きを同じ形で扱う.
	public interface IMemberOperator
	{
		/// <summary>
		/// convertObject uses this type to decide what a JSON value becomes before setValue writes
		/// it.
		/// </summary>
		Type type { get; }
		object getValue(object target);
		void setValue(object target, object value);
	}

	class FieldOperator : IMemberOperator
	{
		readonly FieldInfo field;
		public FieldOperator(FieldInfo field) { this.field = field; }
		public Type type { get { return this.field.FieldType; } }
		public object getValue(object target) { return this.field.GetValue(target); }
		public void setValue(object target, object value) { this.field.SetValue(target, value); }
	}

	class PropertyOperator : IMemberOperator
	{
		readonly PropertyInfo property;
		public PropertyOperator(PropertyInfo property) { this.property = property; }
		public Type type { get { return property.PropertyType; } }
		/// <summary>
		/// The null index argument is enough because getMembers keeps only properties without index
		/// parameters.
		/// </summary>
		public object getValue(object target) { return property.GetValue(target, null); }
		public void setValue(object target, object value) { property.SetValue(target, value, null); }
	}

//ログ
	public static void Log(object message, params object[] args) { Debug.Log(format(message, args)); }
	public static void LogWarning(object message, params object[] args) { Debug.LogWarning(format(message, args)); }
	public static void LogError(object message, params object[] args) { Debug.LogError(format(message, args)); }

	static string format(object message, object[] args)
	{
		// Without args the message is printed as is, so braces in it are not read as placeholders;
		// with args, unmatched braces make string.Format throw.
		return (args == null || args.Length == 0) ? Convert.ToString(message) : string.Format(Convert.ToString(message), args);
	}

//コールバック
	// null のコールバックは何もしない.
	public static void trigger(this Action callback) { if (callback != null) callback(); }
	public static void trigger<T>(this Action<T> callback, T arg) { if (callback != null) callback(arg); }
	public static void trigger<T1, T2>(this Action<T1, T2> callback, T1 arg1, T2 arg2) { if (callback != null) callback(arg1, arg2); }
	public static void trigger<T1, T2, T3>(this Action<T1, T2, T3> callback, T1 arg1, T2 arg2, T3 arg3) { if (callback != null) callback(arg1, arg2, arg3); }
	public static void trigger<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> callback, T1 arg1, T2 arg2, T3 arg3, T4 arg4) { if (callback != null) callback(arg1, arg2, arg3, arg4); }

//JSON 変換
	// 型ごとのメンバー表. DataStore は読み込みの間これを使い回す.
	public static Dictionary<Type, Dictionary<string, IMemberOperator>> createMemberInfoCache()
	{
		// Passing the same instance to every call means each type's members are gathered only
		// once, for as long as the instance is kept.
		return new Dictionary<Type, Dictionary<string, IMemberOperator>>();
	}

	static Dictionary<string, IMemberOperator> getMembers(Type type, Dictionary<Type, Dictionary<string, IMemberOperator>> cache)
	{
		Dictionary<string, IMemberOperator> members;
		// With a null cache, the members are gathered again on every call.
		if (cache != null && cache.TryGetValue(type, out members)) {
			return members;
		}
		// Ignore-case keys let a JSON key such as "userId" match a member named UserId.
		members = new Dictionary<string, IMemberOperator>(StringComparer.OrdinalIgnoreCase);
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (var property in type.GetProperties(flags)) {
			// Kept: non-indexed properties that have a setter of any access and whose getter, or
			// setter when there is no getter, is public, so a public getter with a private setter
			// still counts.
			if (property.GetIndexParameters().Length == 0 && property.GetSetMethod(true) != null && (property.GetGetMethod(true) ?? property.GetSetMethod(true)).IsPublic) {
				members[property.Name] = new PropertyOperator(property);
			}
		}
		// Fields are added after properties, so a public field whose name matches a property,
		// ignoring case, replaces that property's entry; readonly fields are left out.
		foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (!field.IsInitOnly) {
				members[field.Name] = new FieldOperator(field);
			}
		}
		if (cache != null) {
			cache[type] = members;
		}
		return members;
	}

	// JSON のキーを同名 (大文字小文字は問わない) のフィールド・プロパティへ書き込む. 知らないキーは無視する.
	// 既にあるオブジェクト (辞書でないクラス) へは, 置き換えずに中身を書き込む (更新ブロックの SubData など).
	public static T toObject<T>(T obj, Dictionary<string, object> json, Dictionary<Type, Dictionary<string, IMemberOperator>> cache = null)
	{
		// A null obj or json returns obj untouched, so a missing JSON block leaves existing values
		// in place.
		if (obj == null || json == null) {
			return obj;
		}
		// Working on a boxed copy lets value-type targets be filled too; the box is cast back at
		// the end, so a struct caller must use the return value.
		object boxed = obj;
		var members = getMembers(boxed.GetType(), cache);
		foreach (var pair in json) {
			IMemberOperator member;
			if (members.TryGetValue(pair.Key, out member)) {
				var nested = pair.Value as Dictionary<string, object>;
				// A nested JSON object is merged into the member's current value only when the
				// member is a non-dictionary reference type that already holds an instance;
				// dictionaries, structs, null members and non-object values are replaced by a
				// fresh conversion.
				var current = nested == null || member.type.IsValueType || typeof(IDictionary).IsAssignableFrom(member.type) ? null : member.getValue(boxed);
				if (current != null) {
					toObject(current, nested, cache);
				} else {
					member.setValue(boxed, convertObject(pair.Value, member.type, cache));
				}
			}
		}
		return (T)boxed;
	}

	public static T convertObject<T>(object value, Dictionary<Type, Dictionary<string, IMemberOperator>> cache = null)
	{
		return (T)convertObject(value, typeof(T), cache);
	}

	// MiniJSON の値 (long, double, string, bool, List<object>, Dictionary<string, object>) を type に変換する.
	public static object convertObject(object value, Type type, Dictionary<Type, Dictionary<string, IMemberOperator>> cache = null)
	{
		if (value == null) {
			// Null becomes the default of a value type (0 for int, false for bool) and null for
			// anything else.
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		// A value that already fits is returned as the same instance, so a Dictionary<string,
		// object> target keeps the parsed dictionary itself.
		if (type.IsInstanceOfType(value)) {
			return value;
		}
		// Nullable targets convert to the underlying type; e.g. 5L for int? goes through
		// ChangeType to int 5, which boxes as a valid int?.
		var nullable = Nullable.GetUnderlyingType(type);
		if (nullable != null) {
			return convertObject(value, nullable, cache);
		}
		// Text that starts with a letter is parsed by name, ignoring case; text starting with a
		// digit or '-' and numeric values go through Int64, so "3", "-1" and 3L all map by number.
		if (type.IsEnum) {
			var text = value as string;
			return text != null && !char.IsDigit(text[0]) && text[0] != '-' ? Enum.Parse(type, text, true) : Enum.ToObject(type, Convert.ToInt64(value));
		}
		// DateTime values are read as server seconds through longToDateTime, so the server offset
		// is applied.
		if (type == typeof(DateTime)) {
			return longToDateTime(Convert.ToInt64(value));
		}
		// A list aimed at a type that is neither an array nor a generic IList falls through to
		// ChangeType below.
		var list = value as List<object>;
		if (list != null) {
			if (type.IsArray) {
				var array = Array.CreateInstance(type.GetElementType(), list.Count);
				for (int i = 0; i < list.Count; ++i) {
					array.SetValue(convertObject(list[i], type.GetElementType(), cache), i);
				}
				return array;
			}
			// Generic lists are created with their parameterless constructor, and each item is
			// converted to the first generic argument.
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) {
				var result = (IList)Activator.CreateInstance(type);
				var elementType = type.GetGenericArguments()[0];
				foreach (var item in list) {
					result.Add(convertObject(item, elementType, cache));
				}
				return result;
			}
		}
		var json = value as Dictionary<string, object>;
		if (json != null) {
			// Keys arrive as strings and are converted too, e.g. "12" becomes int 12 for a
			// Dictionary<int, V>.
			if (typeof(IDictionary).IsAssignableFrom(type) && type.IsGenericType) {
				var args = type.GetGenericArguments();
				var result = (IDictionary)Activator.CreateInstance(type);
				foreach (var pair in json) {
					result[convertObject(pair.Key, args[0], cache)] = convertObject(pair.Value, args[1], cache);
				}
				return result;
			}
			// Other types are created with Activator's nonPublic flag, so a private parameterless
			// constructor also works, and are then filled by toObject.
			return toObject(Activator.CreateInstance(type, true), json, cache);
		}
		if (type == typeof(string)) {
			// Invariant culture keeps a value such as 1.5 from being written with a local decimal
			// comma.
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		// Remaining scalars convert through ChangeType, e.g. long 3 to int 3 or double 0.5 to
		// float; a value out of range for the target throws OverflowException.
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	// T は配列または List<> の型.
	public static T toObjectArray<T>(this List<object> list) where T : class
	{
		// Without a cache, element classes have their members looked up again for each element.
		return list == null ? null : (T)convertObject(list, typeof(T));
	}

	public static List<T> toList<T>(this List<object> list)
	{
		return list == null ? null : (List<T>)convertObject(list, typeof(List<T>));
	}

	// 辞書をリストにする: T が KeyValuePair なら組, それ以外は値.
	public static List<T> toList<T>(this IDictionary dictionary)
	{
		var result = new List<T>();
		foreach (DictionaryEntry entry in dictionary) {
			// Values already of type T are added as they are; otherwise T is built from its (key,
			// value) constructor, e.g. KeyValuePair<string, int>. The order follows the
			// dictionary's enumeration.
			result.Add(entry.Value is T ? (T)entry.Value : (T)Activator.CreateInstance(typeof(T), entry.Key, entry.Value));
		}
		return result;
	}

	public static Dictionary<K, V> toDictionary<K, V>(this Dictionary<string, object> json)
	{
		return json == null ? null : (Dictionary<K, V>)convertObject(json, typeof(Dictionary<K, V>));
	}

	public static T[] toArray<T>(ICollection<T> collection)
	{
		var array = new T[collection.Count];
		collection.CopyTo(array, 0);
		return array;
	}

	public static string toUtf8String(byte[] bytes)
	{
		return bytes == null ? null : Encoding.UTF8.GetString(bytes);
	}

//日時
	// サーバー時刻 (Unix 秒) を, サーバーの時差を加えた日時にする.
	public static DateTime longToDateTime(long seconds)
	{
		// The result is the epoch shifted by seconds plus DataStore.serverTimeOffset, both taken
		// as seconds by AddSeconds.
		return DataStore.unixEpoch.AddSeconds(seconds + DataStore.serverTimeOffset);
	}

	// seconds がサーバーの今日と同じ日付かどうか.
	public static bool equalServerDate(long seconds)
	{
		// Both sides get the same offset and only their Date parts are compared, so the day
		// boundary is the shifted one.
		return longToDateTime(seconds).Date == longToDateTime(DataStore.serverTime).Date;
	}

	// "*" と "?" のワイルドカードを正規表現にする.
	public static string wildcardToRegex(string pattern)
	{
		// Regex.Escape turns * and ? into \* and \?, which are then widened; e.g. "a*.txt" becomes
		// ^a.*\.txt$, anchored to match the whole string.
		return "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
	}

//UI・コンポーネント
	// ボタンの有効・無効を切り替える. 無効のボタンは押せない.
	public static void enableButton(GameObject obj, bool enable)
	{
		if (obj == null) {
			return;
		}
		// Every UIButton on the object is switched, but only the first Collider found.
		foreach (var button in obj.GetComponents<UIButton>()) {
			button.isEnabled = enable;
		}
		var collider = obj.GetComponent<Collider>();
		if (collider != null) {
			collider.enabled = enable;
		}
	}

	public static T getComponent<T>(this GameObject obj) where T : Component
	{
		// Unity's == treats destroyed objects as null, so this also returns null for a destroyed
		// object instead of throwing.
		return obj == null ? null : obj.GetComponent<T>();
	}

	public static T getComponent<T>(this Component obj) where T : Component
	{
		return obj == null ? null : obj.GetComponent<T>();
	}

	public static T getOrAddComponent<T>(this GameObject obj) where T : Component
	{
		// Unlike getComponent, this has no null check, so obj must not be null.
		var component = obj.GetComponent<T>();
		return component != null ? component : obj.AddComponent<T>();
	}

	public static T getComponentInChildren<T>(this GameObject obj) where T : Component
	{
		// The true argument includes inactive children.
		return obj == null ? null : obj.GetComponentInChildren<T>(true);
	}

	public static void forEachComponent<T>(this GameObject obj, Action<T> action) where T : Component
	{
		foreach (var component in obj.GetComponentsInChildren<T>(true)) {
			action(component);
		}
	}

	// 子を含むすべての Renderer の sorting layer と order を設定する.
	public static void setSortingLayer(GameObject obj, int layer, int order)
	{
		// Inactive children are included, so renderers that are enabled later already carry the
		// layer and order.
		foreach (var renderer in obj.GetComponentsInChildren<Renderer>(true)) {
			renderer.sortingLayerID = layer;
			renderer.sortingOrder = order;
		}
	}

//コルーチン
	public static IEnumerator runAtNextFrame(Action action)
	{
		// Yielding null resumes on the next frame, and only then does trigger run the action.
		yield return null;
		trigger(action);
	}

	public static IEnumerator runAtEndOfFrame(Action action)
	{
		yield return new WaitForEndOfFrame();
		trigger(action);
	}

	// wait (WaitForSeconds など) を待ってから action を呼ぶ.
	public static IEnumerator runAt(Action action, object wait)
	{
		// Any yield value Unity understands can be passed; null waits one frame.
		yield return wait;
		trigger(action);
	}

//乱数
	// 戦闘の乱数. 同じ seed からは同じ並びが出るので, 同じキーで再計算した戦闘は同じ結果になる.
	// seed を設定すると flowIdx (何番目の乱数か) は 0 に戻る.
	static int randomSeed;
	/// <summary>
	/// Setting seed restarts the sequence at index 0, so the same seed replays the same numbers.
	/// </summary>
	public static int seed { get { return randomSeed; } set { randomSeed = value; flowIdx = 0; } }
	public static int flowIdx { get; set; }

	// min 以上 max 未満.
	public static int GetNextRand(int min, int max)
	{
		if (max <= min) {
			// An empty or inverted range returns min without consuming an index.
			return min;
		}
		unchecked {
			// Each value depends only on seed and the index taken, which is post-incremented, so
			// the order of calls decides the numbers; the constants and shifts scramble that pair
			// across 64 bits.
			ulong x = (ulong)(uint)randomSeed * 0x9E3779B97F4A7C15UL + (ulong)(uint)flowIdx++ + 0x632BE59BD9B4E019UL;
			x = (x ^ (x >> 30)) * 0xBF58476D1CE4E5B9UL;
			x = (x ^ (x >> 27)) * 0x94D049BB133111EBUL;
			x ^= x >> 31;
			// The remainder keeps the result in [min, max); e.g. min 1, max 7 gives 1 plus x % 6,
			// a value from 1 to 6.
			return min + (int)(x % (ulong)(max - min));
		}
	}
}

// 並列効果と効果回収、中断機能付き collector.
// callback を使って無効化・再試行が起こる可能性がある処理のコントロールに使う.
// バラバラの処理を, 繰り返し実行する.
// 実行時に callback を設定でき, 実行を中断するか, 継続するか決められる.
// 継続でも, 全処理が完了を呼ぶまで wait.
// 終了時にイベント発火.
public class CallbackGroup
{
//プロパティ
	// 残コールバック数
	public int  count    { get; private set; }
	public bool isDone   { get { return count <= 0; } }	// 全コールバックが完了したかどうか

	public int  retryCount { get { return retryList.Count; } }
	public bool needRetry  { get { return retryCount > 0; } }

	/// <summary>
	/// Raised each time onCallback brings count to exactly zero.
	/// </summary>
	public event System.Action onComplete; // 全コールバックが完了したときに発火する.

	// 再試行待ちの処理.
	List<System.Action> retryList = new List<System.Action>();


// 添加
	public CallbackGroup() { count = 0; }

	/// <summary>
	/// Registers act, runs it at once and hands it a completion; if callback returns false, the
	/// same task is queued for startRetry, but that completion still counts toward done.
	/// </summary>
	public CallbackGroup add(
			System.Action<System.Action> act,
			Func<bool> callback = null)
	{
		// count is raised before act runs; if act completes synchronously, count falls back inside
		// add, and onComplete fires there when it reaches zero.
		addCallback(act);
		// task starts as null so the lambda can capture its own variable and queue itself for a
		// retry.
		System.Action task = null;
		task = () => act(() => { if (callback != null && !callback()) retryList.Add(task); onCallback(); });
		task();
		return this;
	}


	/// <summary>
	/// Same flow as the first add, with the completion's argument passed on to callback; the later
	/// overloads follow this shape with more arguments.
	/// </summary>
	public CallbackGroup add<T>(
			System.Action<Action<T>> act,
			Func<T, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act((T arg) => { if (callback != null && !callback(arg)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2>(
			System.Action<Action<T1, T2>> act,
			Func<T1, T2, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act((T1 arg1, T2 arg2) => { if (callback != null && !callback(arg1, arg2)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, T3>(
			System.Action<Action<T1, T2, T3>> act,
			Func<T1, T2, T3, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act((T1 arg1, T2 arg2, T3 arg3) => { if (callback != null && !callback(arg1, arg2, arg3)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, T3, T4>(
			System.Action<Action<T1, T2, T3, T4>> act,
			Func<T1, T2, T3, T4, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act((T1 arg1, T2 arg2, T3 arg3, T4 arg4) => { if (callback != null && !callback(arg1, arg2, arg3, arg4)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	/// <summary>
	/// From here on, fixed arguments are also forwarded to act, and a retry calls act again with
	/// the same captured arguments.
	/// </summary>
	public CallbackGroup add<T>(
			System.Action<T, Action> act, T arg,
			Func<bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg, () => { if (callback != null && !callback()) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T1, T2>(
			System.Action<T1, T2, Action> act, T1 arg1, T2 arg2,
			Func<bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, () => { if (callback != null && !callback()) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, T3>(
			System.Action<T1, T2, T3, Action> act, T1 arg1, T2 arg2, T3 arg3,
			Func<bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, arg3, () => { if (callback != null && !callback()) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T, U>(
			System.Action<T, Action<U>> act, T arg,
			Func<U, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg, (U p) => { if (callback != null && !callback(p)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T1, T2, U>(
			System.Action<T1, T2, Action<U>> act, T1 arg1, T2 arg2,
			Func<U, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, (U p) => { if (callback != null && !callback(p)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T1, T2, T3, U>(
			System.Action<T1, T2, T3, Action<U>> act, T1 arg1, T2 arg2, T3 arg3,
			Func<U, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, arg3, (U p) => { if (callback != null && !callback(p)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T, U1, U2>(
			System.Action<T, Action<U1, U2>> act, T arg,
			Func<U1, U2, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg, (U1 p1, U2 p2) => { if (callback != null && !callback(p1, p2)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, U1, U2>(
			System.Action<T1, T2, Action<U1, U2>> act, T1 arg1, T2 arg2,
			Func<U1, U2, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, (U1 p1, U2 p2) => { if (callback != null && !callback(p1, p2)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, T3, U1, U2>(
			System.Action<T1, T2, T3, Action<U1, U2>> act, T1 arg1, T2 arg2, T3 arg3,
			Func<U1, U2, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, arg3, (U1 p1, U2 p2) => { if (callback != null && !callback(p1, p2)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T, U1, U2, U3>(
			System.Action<T, Action<U1, U2, U3>> act, T arg,
			Func<U1, U2, U3, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg, (U1 p1, U2 p2, U3 p3) => { if (callback != null && !callback(p1, p2, p3)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, U1, U2, U3>(
			System.Action<T1, T2, Action<U1, U2, U3>> act, T1 arg1, T2 arg2,
			Func<U1, U2, U3, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, (U1 p1, U2 p2, U3 p3) => { if (callback != null && !callback(p1, p2, p3)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, T3, U1, U2, U3>(
			System.Action<T1, T2, T3, Action<U1, U2, U3>> act, T1 arg1, T2 arg2, T3 arg3,
			Func<U1, U2, U3, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, arg3, (U1 p1, U2 p2, U3 p3) => { if (callback != null && !callback(p1, p2, p3)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}
	
	public CallbackGroup add<T, U1, U2, U3, U4>(
			System.Action<T, Action<U1, U2, U3, U4>> act, T arg,
			Func<U1, U2, U3, U4, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg, (U1 p1, U2 p2, U3 p3, U4 p4) => { if (callback != null && !callback(p1, p2, p3, p4)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, U1, U2, U3, U4>(
			System.Action<T1, T2, Action<U1, U2, U3, U4>> act, T1 arg1, T2 arg2,
			Func<U1, U2, U3, U4, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, (U1 p1, U2 p2, U3 p3, U4 p4) => { if (callback != null && !callback(p1, p2, p3, p4)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

	public CallbackGroup add<T1, T2, T3, U1, U2, U3, U4>(
			System.Action<T1, T2, T3, Action<U1, U2, U3, U4>> act, T1 arg1, T2 arg2, T3 arg3,
			Func<U1, U2, U3, U4, bool> callback = null)
	{
		addCallback(act);
		System.Action task = null;
		task = () => act(arg1, arg2, arg3, (U1 p1, U2 p2, U3 p3, U4 p4) => { if (callback != null && !callback(p1, p2, p3, p4)) retryList.Add(task); onCallback(); });
		task();
		return this;
	}

//機能
	// コールバック対象を登録する. 不正な登録なら例外.
	public void addCallback<T>(T act) where T : class
	{
		// The throw comes before count changes, so a null act leaves the group as it was.
		if (act == null)
			throw new ArgumentNullException();
		count++;
	}

	// 再試行待ちの処理を, 完了待機数に加えて再実行する.
	public void startRetry()
	{
		// Raising count by the whole queue first keeps a retried task that completes synchronously
		// from bringing count to zero while others are still pending.
		count += retryList.Count;
		// The queue is copied and cleared before running because a retried task can queue itself
		// again during the loop.
		var tmp = retryList.ToArray();
		retryList.Clear();
		foreach (var task in tmp) task();
	}

	// 再試行待ちを全削除する.
	public void clearRetry()
	{
		retryList.Clear();
	}

	// 通知を受け取るごとに, 完了待機数を 1 減らす.
	// 全て完了したら, イベントを発火する.
	void onCallback()
	{
		// Only the decrement that lands on exactly zero fires the event.
		if (--count == 0)
			onComplete.trigger();
	}
}

// 中断可能なコルーチン.
// 最後のステップを待たず中断すると, その処理は行われない.
//   start で開始する.
//   cancel で中断する.
public class CancelableCoroutine
{
	/// <summary>
	/// Called once when run ends, with true when cancel stopped the routine, and then cleared.
	/// </summary>
	public event System.Action<bool> leaveEvent; // true: canceled

	bool canceled;
	IEnumerator routine;

	//------------------------------------------------

	public CancelableCoroutine(IEnumerator routine, System.Action<bool> leaveCallback = null)
	{
		if (routine == null)
			throw new ArgumentNullException();
		this.routine = routine;
		if (leaveCallback != null)
			this.leaveEvent += leaveCallback;
	}

	// コルーチンを開始する.
	public CancelableCoroutine start(MonoBehaviour behaviour)
	{
		// run sets routine to null when it ends, so starting a finished instance throws.
		if (routine == null)
			throw new InvalidOperationException();
		// The wrapper run is started instead of routine itself, so cancel can be checked between
		// steps.
		behaviour.StartCoroutine(run());
		return this;
	}

	// コルーチンを中断する.
	public void cancel()
	{
		// Takes effect at the next step: the value already yielded is still waited on, and the
		// code after it never runs.
		canceled = true;
	}

	public CancelableCoroutine onLeave(System.Action<bool> callback) {
		leaveEvent += callback;
		return this;
	}

	//------------------------------------------------

	IEnumerator run()
	{
		while (!canceled && routine.MoveNext()) yield return routine.Current;
		// Reached both on a normal end and on cancel; clearing the event keeps its handlers from
		// being called again or held on to.
		if (leaveEvent != null) {
			leaveEvent(canceled);
			leaveEvent = null;
		}
		routine = null;
	}
}
