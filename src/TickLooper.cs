/// <summary>
/// Spreads work over a sequence across frames. Each forEach runs the action on items until the time
/// budget is spent. flush, run as a coroutine, repeats forEach once per yield until the sequence
/// ends, then fires onComplete.
/// </summary>
public static class TickLooperExtension {

    public static TickLooper<T> getTickLooper<T>(this System.Collections.Generic.IEnumerable<T> enumerable, int timeThreshold, int checkThresholdCount, System.Action<T> action) {
        return new TickLooper<T>(enumerable.GetEnumerator(), timeThreshold, checkThresholdCount, action);
    }
}

public struct TickLooper<T> {
    System.Collections.Generic.IEnumerator<T> iter;
    int timeThreshold;
    int checkThresholdCount;
    System.Action<T> action;

    public TickLooper(System.Collections.Generic.IEnumerator<T> iter, int timeThreshold, int checkThresholdCount, System.Action<T> action) {
        this.iter = iter;
        this.timeThreshold = timeThreshold;
        this.checkThresholdCount = checkThresholdCount;
        this.action = action;
    }

    public bool forEach() {
        int checkCount = 0;
        var stopwatch = new System.Diagnostics.Stopwatch();
        stopwatch.Start();
        while (this.iter.MoveNext()) {
            if (this.action != null)
                this.action(iter.Current);
            // The clock is read only every checkThresholdCount items. Example: with 10 and 5 ms,
            // elapsed time is checked after items 10, 20 and so on, and the call returns true once
            // it reaches 5 ms.
            if (++checkCount >= this.checkThresholdCount) {
                var elapsedMs = stopwatch.ElapsedMilliseconds;
                if (elapsedMs >= this.timeThreshold) {
                    // true means items may remain; false means the enumerator is exhausted.
                    return true;
                }
                checkCount = 0;
            }
        }
        return false;
    }

    public System.Collections.IEnumerator flush(System.Action onComplete) {
        while (this.forEach()) {
            yield return null;
        }
        Util.trigger(onComplete);
    }
}
