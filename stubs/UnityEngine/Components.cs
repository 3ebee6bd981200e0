// Unity engine stand-in: the engine's own components. Nothing is drawn, heard or simulated, but their state behaves:
// a sound plays for its clip's length, a particle effect for its duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly List<string> sortingLayers = new List<string> { "Default", "Effect" };
		Material[] sharedMaterials = { new Material { name = "Default-Material" } };

		public bool enabled { get; set; } = true;
		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }

		/// <summary>Sorting layers are numbered in a fixed list (Default 0, Effect 1); a new name is added at its end.</summary>
		public string sortingLayerName
		{
			get { return sortingLayerID >= 0 && sortingLayerID < sortingLayers.Count ? sortingLayers[sortingLayerID] : ""; }
			set
			{
				if (!sortingLayers.Contains(value)) sortingLayers.Add(value);
				sortingLayerID = sortingLayers.IndexOf(value);
			}
		}

		/// <summary>This renderer's own copies, made on first use, so that changes do not reach the shared materials.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < sharedMaterials.Length; i++)
					if (sharedMaterials[i] != null && sharedMaterials[i].instanceOf != this)
						sharedMaterials[i] = new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)", instanceOf = this };
				return (Material[])sharedMaterials.Clone();
			}
		}

		public Material material { get { return sharedMaterials.Length > 0 ? materials[0] : null; } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
	}

	/// <summary>Plays for its clip's length in real time (the game clock's unscaled time); looping clips play until stopped.</summary>
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool playing, paused;
		[NonSerialized] float position;
		[NonSerialized] List<float> oneShotsLeft = new List<float>();
		AudioClip playedClip;

		/// <summary>Another clip stops the sound, as in Unity.</summary>
		public AudioClip clip
		{
			get { return playedClip; }
			set { if (value != playedClip) { playing = paused = false; position = 0f; } playedClip = value; }
		}
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		public bool isPlaying { get { return playing && !paused || oneShotsLeft.Count > 0; } }
		public float time { get { return position; } }

		/// <summary>Resumes a paused sound, else starts the clip from its beginning.</summary>
		public void Play()
		{
			if (clip == null) return;
			if (!paused) position = 0f;
			playing = true;
			paused = false;
		}

		public void Pause() { if (playing) paused = true; }

		public void Stop()
		{
			playing = paused = false;
			position = 0f;
			oneShotsLeft.Clear();
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShotsLeft.Add(clip.length); }

		internal override void InternalUpdate()
		{
			float step = Time.unscaledDeltaTime;
			for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
				if ((oneShotsLeft[i] -= step) <= 0f) oneShotsLeft.RemoveAt(i);
			if (!playing || paused) return;
			float length = clip == null ? 0f : clip.length;
			position += step;
			if (position < length) return;
			if (loop && length > 0f) position %= length;
			else Stop();
		}
	}

	/// <summary>Plays on awake for its duration in game time, then stops unless it loops (Unity's defaults: 5 s, looping).</summary>
	public sealed class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		[NonSerialized] float elapsed;
		[NonSerialized] int alive;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startSize { get; set; } = 1f;

		public bool isPlaying { get { return playing; } }
		public float time { get { return elapsed; } }
		/// <summary>A placeholder count: one particle emitted each frame it plays, none after Clear or once it stops.</summary>
		public int particleCount { get { return alive; } }

		public void Play() { if (!playing) elapsed = 0f; playing = true; }
		public void Stop() { playing = false; alive = 0; }
		public void Clear() { alive = 0; }

		internal override void InternalAwake() { Play(); }

		internal override void InternalUpdate()
		{
			if (!playing) return;
			alive = 1;
			elapsed += Time.deltaTime;
			if (elapsed < duration) return;
			if (loop && duration > 0f) elapsed %= duration;
			else { elapsed = duration; Stop(); }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>The rigidbody on the collider's object or the nearest above it, as in Unity.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public sealed class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
	}
}
