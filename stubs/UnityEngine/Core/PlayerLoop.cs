// Stands in for the Unity engine: the player loop. Each frame moves time by a fixed step, then runs Start, FixedUpdate,
// Update, due Invokes, coroutines, LateUpdate, end-of-frame coroutines and the destroys that fell due, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly HashSet<GameObject> sceneSet = new HashSet<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static readonly List<Action> afterFrame = new List<Action>();

		// Work that the engine finishes between frames (a scene that loads, an operation that completes).
		public static void AfterFrame(Action action) { afterFrame.Add(action); }

		class Invocation { public MonoBehaviour owner; public string method; public float due; public float repeat; }

		public static void Register(GameObject go)
		{
			if (sceneSet.Add(go)) sceneObjects.Add(go);
			foreach (Transform child in go.transform.children) Register(child.gameObject);
		}

		public static IEnumerable<GameObject> AllSceneObjects()
		{
			return sceneObjects.Where(g => !g.destroyed).ToList();
		}

		public static MethodInfo Lifecycle(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			lock (methodCache)
			{
				if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
				for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				return methodCache[key] = m;
			}
		}

		// Runs game code as Unity does: an exception is logged and the loop goes on.
		public static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		public static void SendLifecycle(Component c, string name)
		{
			MethodInfo m = Lifecycle(c.GetType(), name);
			if (m == null) return;
			object result = Call(c, m, null);
			if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
		}

		public static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			SendLifecycle(c, "Awake");
		}

		public static void Frame()
		{
			Time.Advance();
			List<Behaviour> behaviours = AllSceneObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Behaviour>().ToList()).ToList();
			foreach (Behaviour b in behaviours)
				if (b.live && !b.started && !b.destroyed) { b.started = true; SendLifecycle(b, "Start"); }
			// FixedUpdate runs exactly once per frame here. Unity runs it zero or more times a
			// frame to keep a fixed timestep.
			RunPhase(behaviours, "FixedUpdate");
			RunPhase(behaviours, "Update");
			RunInvokes();
			RunCoroutines(false);
			RunPhase(behaviours, "LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			List<Action> pending = afterFrame.ToList();
			afterFrame.Clear();
			foreach (Action a in pending) a();
		}

		static void RunPhase(List<Behaviour> behaviours, string name)
		{
			foreach (Behaviour b in behaviours)
			{
				if (!b.live || !b.started || b.destroyed) continue;
				MethodInfo m = Lifecycle(b.GetType(), name);
				if (m != null) Call(b, m, null);
			}
		}

		public static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
			foreach (KeyValuePair<Object, float> p in due) pendingDestroys.Remove(p);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		public static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				sceneSet.Remove(go);
				sceneObjects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.live) { b.live = false; SendLifecycle(b, "OnDisable"); }
			if (c.awoken && !(c is Transform)) SendLifecycle(c, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour mb) { StopCoroutine(mb, null); CancelInvoke(mb, null); }
		}

		// Loading a level: every object not kept by DontDestroyOnLoad goes.
		public static void UnloadScene()
		{
			foreach (GameObject go in AllSceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
				DestroyNow(go);
		}

		// Coroutines.
		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.waitFrame = int.MaxValue; c.waitTime = -1f; c.waitRealtime = -1f; c.endOfFrame = false; c.waitOn = null;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds ws) { c.waitTime = Time.time + ws.seconds; return; }
				if (y is WaitForSecondsRealtime wr) { c.waitRealtime = Time.realtimeSinceStartup + wr.waitTime; return; }
				if (y is WaitForEndOfFrame) { c.endOfFrame = true; return; }
				if (y is Coroutine other) { c.waitOn = other; return; }
				if (y is AsyncOperation op) { c.waitOn = op; return; }
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				// Any other yielded value, whether null or a WaitForFixedUpdate, resumes on the
				// next frame's coroutine pass after Update. Unity resumes a WaitForFixedUpdate
				// right after FixedUpdate.
				c.waitFrame = Time.frameCount + 1;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (endOfFrame) return c.endOfFrame;
			if (c.endOfFrame) return false;
			if (c.waitOn is Coroutine other) return other.done;
			if (c.waitOn is AsyncOperation op) return op.isDone;
			if (c.waitTime >= 0f) return Time.time >= c.waitTime;
			if (c.waitRealtime >= 0f) return Time.realtimeSinceStartup >= c.waitRealtime;
			return Time.frameCount >= c.waitFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		public static void StopCoroutine(MonoBehaviour owner, object which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
			{
				if (which == null || ReferenceEquals(which, c) || ReferenceEquals(which, c.routine) || (which is string s && s == c.methodName))
					Finish(c);
			}
		}

		public static void StopCoroutinesOf(GameObject go)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner.gameObject == go).ToList()) Finish(c);
		}

		// Invoke and InvokeRepeating.
		public static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		public static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		public static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invocations.Where(i => i.due <= Time.time).ToList())
			{
				if (!invocations.Contains(inv)) continue;
				if (inv.owner.destroyed) { invocations.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.due += inv.repeat; else invocations.Remove(inv);
				if (!inv.owner.gameObject.activeInHierarchy) continue;
				MethodInfo m = Messenger.FindMethod(inv.owner.GetType(), inv.method, null);
				if (m != null) Call(inv.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}
	}
}
