// Unity engine stand-in: Animator with placeholder states. One description, Assets/Resources/Placeholders/Animator.json,
// says for every animator how long each state lasts, whether it loops, which state follows it and which events it
// fires, e.g. {"default": {"length": 0.5},
//   "states": {"ATT": {"length": 0.8, "next": "IDLE", "events": [{"time": 0.4, "name": "NearAttackHit", "int": 3}]},
//              "IDLE": {"length": 1.0, "loop": true}}}
// A state not listed takes the default entry (length 0.5 when the file is absent). An event may carry "int", "float",
// "string" and "object" (a blank asset: {"type": "AudioClip", "name": "..."}); it is sent to the animator's object with
// the parameter its receiver takes (AnimationEvent, int, float, string or an asset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
		public string stringParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;

		public int nameHash { get { return stateName == null ? 0 : Animator.StringToHash("Base Layer." + stateName); } }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }

		/// <summary>The state's name, or its path "Base Layer.NAME".</summary>
		public bool IsName(string name) { return stateName != null && (name == stateName || name == "Base Layer." + stateName); }
	}

	public sealed class Animator : Behaviour
	{
		sealed class State
		{
			public float length = 0.5f;
			public bool loop;
			public string next;
			public readonly List<AnimationEvent> events = new List<AnimationEvent>();
		}

		static State defaultState;
		static Dictionary<string, State> states;

		[NonSerialized] string current;
		[NonSerialized] float stateTime;

		/// <summary>Starts the state from its beginning, unless it is already playing; it then goes on.</summary>
		public void Play(string stateName)
		{
			if (stateName.StartsWith("Base Layer.")) stateName = stateName.Substring(11);
			if (stateName != current) Enter(stateName);
		}

		/// <summary>A trigger plays the state of the same name.</summary>
		public void SetTrigger(string name) { Play(name); }

		/// <summary>States change at once: there are no transitions.</summary>
		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (current == null) return new AnimatorStateInfo();
			float length = Describe(current).length;
			return new AnimatorStateInfo { stateName = current, length = length, normalizedTime = length > 0f ? stateTime / length : 1f };
		}

		public void Update(float deltaTime) { Advance(deltaTime); }

		internal override void InternalUpdate() { Advance(Time.deltaTime); }

		void Enter(string stateName)
		{
			current = stateName;
			stateTime = 0f;
		}

		/// <summary>Moves the state on; a state that ends goes to its next, starts again if it loops, else stays at its end.</summary>
		void Advance(float deltaTime)
		{
			for (int passes = 0; current != null && deltaTime > 0f && passes < 100; passes++)
			{
				var state = Describe(current);
				string playing = current;
				float before = stateTime, end = before + deltaTime;
				foreach (var e in state.events)
					if ((e.time > before || before == 0f && e.time == 0f) && e.time <= Math.Min(end, state.length))
					{
						Fire(e);
						if (current != playing || stateTime != before || destroyed) return;
					}
				if (end < state.length || !state.loop && state.next == null) { stateTime = end; return; }
				deltaTime = end - state.length;
				if (state.loop) stateTime = 0f; else Enter(state.next);
			}
		}

		void Fire(AnimationEvent e)
		{
			Type parameter = null;
			foreach (var script in GetComponents<MonoBehaviour>())
			{
				var method = Lifecycle.FindMessage(script.GetType(), e.functionName);
				if (method == null) continue;
				var ps = method.GetParameters();
				parameter = ps.Length == 0 ? typeof(void) : ps[0].ParameterType;
				break;
			}
			if (parameter == null) return;
			object value = parameter == typeof(AnimationEvent) ? e : parameter == typeof(int) ? e.intParameter
				: parameter == typeof(float) ? e.floatParameter : parameter == typeof(string) ? e.stringParameter
				: typeof(Object).IsAssignableFrom(parameter) ? e.objectReferenceParameter : (object)null;
			gameObject.SendMessage(e.functionName, value, SendMessageOptions.DontRequireReceiver);
		}

		static State Describe(string stateName)
		{
			if (states == null) Load();
			State state;
			return states.TryGetValue(stateName, out state) ? state : defaultState;
		}

		static void Load()
		{
			states = new Dictionary<string, State>();
			defaultState = new State();
			string file = EngineLoop.ResourcesRoot == null ? null : Path.Combine(EngineLoop.ResourcesRoot, "Placeholders/Animator.json");
			if (file == null || !File.Exists(file)) return;
			var root = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).RootElement;
			JsonElement value;
			if (root.TryGetProperty("default", out value)) defaultState = Read(value, new State());
			if (root.TryGetProperty("states", out value))
				foreach (var entry in value.EnumerateObject()) states[entry.Name] = Read(entry.Value, defaultState);
		}

		static State Read(JsonElement entry, State fallback)
		{
			JsonElement value;
			var state = new State { length = fallback.length, loop = fallback.loop, next = fallback.next };
			if (entry.TryGetProperty("length", out value)) state.length = value.GetSingle();
			if (entry.TryGetProperty("loop", out value)) state.loop = value.GetBoolean();
			if (entry.TryGetProperty("next", out value)) state.next = value.GetString();
			if (entry.TryGetProperty("events", out value))
				foreach (var e in value.EnumerateArray())
				{
					var made = new AnimationEvent { functionName = e.GetProperty("name").GetString(), time = e.GetProperty("time").GetSingle() };
					JsonElement p;
					if (e.TryGetProperty("int", out p)) made.intParameter = p.GetInt32();
					if (e.TryGetProperty("float", out p)) made.floatParameter = p.GetSingle();
					if (e.TryGetProperty("string", out p)) made.stringParameter = p.GetString();
					if (e.TryGetProperty("object", out p)) made.objectReferenceParameter = AssetBundle.MakeAsset(p);
					state.events.Add(made);
				}
			return state;
		}

		/// <summary>CRC-32 of the name's UTF-8 bytes.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}
	}
}
