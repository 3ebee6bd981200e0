// Unity engine stand-in: trigger messages, the one part of physics the game's scripts use. After each fixed step, a
// box collider that comes to overlap a trigger collider, one of the two with a rigidbody, has OnTriggerEnter sent
// with the other collider to its object (and its rigidbody's object); OnTriggerExit when they part while both are
// still there. Boxes are compared in world space (center and size, scaled); nothing moves, falls or collides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Triggers
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Step(IEnumerable<Component> components)
		{
			var boxes = components.OfType<BoxCollider>().ToList();
			var triggers = boxes.Where(b => b.isTrigger && Live(b)).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var trigger in triggers)
				foreach (var other in boxes.Where(Live))
					if (other != trigger && !now.Contains((other, trigger)) && (trigger.attachedRigidbody != null || other.attachedRigidbody != null) && Overlap(trigger, other))
						now.Add((trigger, other));
			foreach (var pair in now.Where(pair => !touching.Contains(pair)).ToList())
				Send("OnTriggerEnter", pair.Item1, pair.Item2);
			foreach (var pair in touching.Where(pair => !now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)).ToList())
				Send("OnTriggerExit", pair.Item1, pair.Item2);
			touching = now;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 ca = a.transform.TransformPoint(a.center), cb = b.transform.TransformPoint(b.center);
			Vector3 ha = Vector3.Scale(a.transform.lossyScale, a.size) * 0.5f, hb = Vector3.Scale(b.transform.lossyScale, b.size) * 0.5f;
			return Mathf.Abs(ca.x - cb.x) < Mathf.Abs(ha.x) + Mathf.Abs(hb.x) && Mathf.Abs(ca.y - cb.y) < Mathf.Abs(ha.y) + Mathf.Abs(hb.y)
				&& Mathf.Abs(ca.z - cb.z) < Mathf.Abs(ha.z) + Mathf.Abs(hb.z);
		}

		static void Send(string message, Collider a, Collider b)
		{
			foreach (var (to, other) in new[] { (a, b), (b, a) })
			{
				to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
				var body = to.attachedRigidbody;
				if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
