/// <summary>
/// Collects actions under a lock and runs all pending ones on whichever thread calls dispatchTasks.
/// </summary>
public class TaskQueue {
    private System.Collections.Generic.List<System.Action> tasks = new System.Collections.Generic.List<System.Action>();
    private System.Collections.Generic.List<System.Action> tempList = new System.Collections.Generic.List<System.Action>();

    public void addTask(System.Action task) {
        if (task == null)
            throw new System.ArgumentNullException();
        lock (this.tasks)
            this.tasks.Add(task);
    }

    public void dispatchTasks() {
        lock (this.tasks)
        {
            if (this.tasks.Count == 0)
                return;
            // Tasks are copied out under the lock and run after it is released, so a task can call
            // addTask without blocking. Tasks added this way wait for the next dispatch.
            this.tempList.AddRange((System.Collections.Generic.IEnumerable<System.Action>) this.tasks);
            this.tasks.Clear();
        }
        for (var count = 0; count < this.tempList.Count; ++count) {
            // An exception from one task is discarded, and the loop goes on to the next task.
            try {
                this.tempList[count].Invoke();
            } catch (System.Exception) {
            }
        }
        this.tempList.Clear();
    }
}
