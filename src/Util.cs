using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
	/// Fires each time count falls to exactly zero, so it can fire again after startRetry.
	/// </summary>
	public event System.Action onComplete; // 全コールバックが完了したときに発火する.

	// 再試行待ちの処理.
	List<System.Action> retryList = new List<System.Action>();


// 添加
	public CallbackGroup() { count = 0; }

	/// <summary>
	/// Each add counts one pending step and starts act at once. Act may call its completion right
	/// away or later. If the check returns false, the same call is queued for startRetry. A step
	/// with no check is never retried.
	/// </summary>
	public CallbackGroup add(
			System.Action<System.Action> act,
			Func<bool> callback = null)
	{
		// Counted before act runs, because an act that completes synchronously would otherwise
		// take count to -1, and onComplete would never fire.
		addCallback(act);
		System.Action task = null;
		// task starts null so the lambda can capture itself and queue itself again. A failed step
		// still counts as finished, so onComplete fires with retries pending; check needRetry
		// there.
		task = () => act(() => { if (callback != null && !callback()) retryList.Add(task); onCallback(); });
		task();
		return this;
	}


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
		if (act == null)
			throw new ArgumentNullException();
		count++;
	}

	// 再試行待ちの処理を, 完了待機数に加えて再実行する.
	public void startRetry()
	{
		// Raised before any retry runs, so retries that complete synchronously cannot reach zero
		// early.
		count += retryList.Count;
		// Copied and cleared before running, since a retried step that fails again adds itself
		// back to retryList during the loop.
		var tmp = retryList.ToArray();
		retryList.Clear();
		foreach (var task in tmp) task();
	}

	// 再試行待ちを全削除する.
	public void clearRetry()
	{
		// count is left alone because the dropped steps were already counted as finished.
		retryList.Clear();
	}

	// 通知を受け取るごとに, 完了待機数を 1 減らす.
	// 全て完了したら, イベントを発火する.
	void onCallback()
	{
		// Each step must call its completion once. An extra call can fire onComplete early or push
		// count below zero, after which it never fires.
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
	public event System.Action<bool> leaveEvent; // true: canceled

	/// <summary>
	/// Checked in run before each MoveNext. Cancel takes effect when the current yielded wait ends,
	/// and the routine's code after that yield never runs.
	/// </summary>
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
		if (routine == null)
			throw new InvalidOperationException();
		behaviour.StartCoroutine(run());
		return this;
	}

	// コルーチンを中断する.
	public void cancel()
	{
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
		// Handlers run once, getting true if cancel was set before the routine reached its end.
		// They are then dropped.
		if (leaveEvent != null) {
			leaveEvent(canceled);
			leaveEvent = null;
		}
		// Cleared so that start on a finished coroutine throws instead of resuming a spent
		// enumerator.
		routine = null;
	}
}
