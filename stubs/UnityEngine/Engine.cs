// Stand-in for the game engine's player loop: not the engine. A host (the start in example/, or a
// test) builds its scene objects and calls Engine.Step() once a frame; Step runs Start and Update,
// advances coroutines on a simulated clock and destroys what was destroyed during the frame.
// An exception in a script callback or coroutine is logged and the loop goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		internal static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed).ToList(); } }

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Clears the scene and the clock, as a new scene would.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
		}

		/// <summary>Runs one frame: Start, Update, coroutines, end-of-frame coroutines, destruction.</summary>
		public static void Step()
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
			{
				b.started = true;
				object result = Call(b, "Start");
				if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
			}
			// Only Start and Update are called here. Unity also calls FixedUpdate and LateUpdate
			// during a frame, which this stub never does.
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList())
				Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.endOfFrame) Advance(c);
			foreach (Coroutine c in coroutines.ToList())
				if (c.endOfFrame) { c.endOfFrame = false; Advance(c); }
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			coroutines.RemoveAll(c => c.done);
			Input.keysDown.Clear();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		/// <summary>Steps frames until the simulated clock has moved on by the given seconds.</summary>
		public static void Run(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end) Step();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed);
		}

		internal static IEnumerable<Component> AllComponents(Type type)
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.ToList()).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		static object Call(object target, string method)
		{
			MethodInfo m = null;
			for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethod(method, Any | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) return null;
			object result = null;
			Guard(() => result = m.Invoke(target, null));
			return result;
		}

		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Debug.LogException(e);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner))
				if (name == null || c.name.Contains("<" + name + ">")) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.owner.destroyed) { c.done = true; return; }
				if (c.waitingOn != null && !c.waitingOn.done) return;
				c.waitingOn = null;
				if (c.wakeTime > Time.time) return;
				IEnumerator top = c.stack.Peek();
				bool moved = false;
				Guard(() => moved = top.MoveNext());
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object current = top.Current;
				if (current is WaitForSeconds) { c.wakeTime = Time.time + ((WaitForSeconds)current).seconds; return; }
				if (current is WaitForEndOfFrame) { c.endOfFrame = true; return; }
				if (current is IEnumerator) { c.stack.Push((IEnumerator)current); continue; }
				if (current is Coroutine) { c.waitingOn = (Coroutine)current; continue; }
				return;
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) destroyQueue.Add(obj);
		}

		/// <summary>
		/// Destruction here only marks objects and unlinks them. OnDisable and OnDestroy are never
		/// called, unlike in Unity.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.parent = null;
				objects.Remove(go);
			}
			else if (obj is Component)
				((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", Any);

		internal static Object Clone(Object original)
		{
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = (GameObject)Clone(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			GameObject go = original as GameObject;
			if (go == null) return (Object)memberwiseClone.Invoke(original, null);
			GameObject clone = new GameObject(go.name + "(Clone)");
			clone.tag = go.tag;
			clone.layer = go.layer;
			clone.mActive = go.mActive;
			// The rotation is not copied, unlike Unity's Instantiate, which keeps the original's
			// rotation.
			clone.transform.localPosition = go.transform.localPosition;
			clone.transform.localScale = go.transform.localScale;
			foreach (Component c in go.components.Where(c => !(c is Transform)))
			{
				// Fields are copied shallowly, so references to objects inside the original
				// hierarchy still point at the originals. Unity's Instantiate remaps them to the
				// copies.
				Component cc = (Component)memberwiseClone.Invoke(c, null);
				cc.gameObject = clone;
				if (cc is MonoBehaviour) ((MonoBehaviour)cc).started = false;
				clone.components.Add(cc);
				Awake(cc);
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				// Only the copied root is named "(Clone)"; its children keep their names.
				GameObject childClone = (GameObject)Clone(child.gameObject);
				childClone.name = child.name;
				childClone.transform.parent = clone.transform;
			}
			return clone;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string name;
		internal bool done, endOfFrame;
		internal float wakeTime;
		internal Coroutine waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			name = routine.GetType().Name;
			stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Yielding this resumes the coroutine on the next frame, like any value Advance does not
	/// recognise. Unity resumes it after the next FixedUpdate instead.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public static class Time
	{
		/// <summary>
		/// A fixed step that anyone can write to. In Unity, deltaTime is read-only and measured
		/// each frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
