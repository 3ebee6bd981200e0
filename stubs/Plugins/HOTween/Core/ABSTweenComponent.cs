// HOTween stand-in (Holoville.HOTween.Core): what tweeners and sequences share (play state, kill, complete).
namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
		internal UpdateType updateType = UpdateType.Update;
		internal bool autoKillOnComplete = true;
		internal bool isPaused;
		internal bool destroyed;

		public bool isComplete { get; internal set; }

		public void Play()
		{
			if (!destroyed) isPaused = false;
		}

		public void Pause()
		{
			isPaused = true;
		}

		// Stops for good without firing callbacks.
		public void Kill()
		{
			destroyed = true;
			HOTween.Remove(this);
		}

		// Jumps to the end, firing the callbacks not yet fired (not for endless loops).
		public abstract void Complete();

		internal abstract void Update(float deltaTime);

		internal void OnCompleted()
		{
			isComplete = true;
			if (autoKillOnComplete) Kill();
		}
	}
}
