// Stand-in for the game engine's player loop (UnityEngine), not the engine itself: the frame, the
// scripts' messages, coroutines, plain physics, deferred destroys and level loading. The example
// hands it the level builder and steps its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float wakeAt;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
		internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static Action level;
		internal static bool loadPending;

		/// <summary>Every object that is not destroyed, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects => objects.ToList();

		/// <summary>The object of that name, an active one first.</summary>
		public static GameObject Find(string name) => objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();

		public static bool IsActive(GameObject o) => o && o.activeInHierarchy;

		/// <summary>Loads the level that build makes, now and at each Application.LoadLevel.</summary>
		public static void Load(Action build)
		{
			level = build;
			LoadLevel();
		}

		static void LoadLevel()
		{
			foreach (var root in objects.Where(o => o.transform.parent is null && !kept.Contains(o)).ToList())
				Remove(root);
			level();
		}

		static bool Runs(MonoBehaviour script) => !script.destroyed && script.gameObject.activeInHierarchy;

		/// <summary>One frame of Time.deltaTime.</summary>
		public static void Step()
		{
			Time.frame++;
			// Awake and Start run at the next Step, in attach order, for every script not yet
			// woken, whereas Unity runs Awake as an active object is made or a component is added.
			foreach (var script in scripts.ToList())
				if (!script.awoke && Runs(script))
				{
					script.awoke = true;
					Call(script, "Awake");
				}
			foreach (var script in scripts.ToList())
				if (script.awoke && !script.started && Runs(script))
				{
					script.started = true;
					Call(script, "Start");
				}
			// FixedUpdate runs exactly once per Step here, where Unity runs it zero or more times
			// a frame on its own fixed step.
			Message("FixedUpdate");
			foreach (var body in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
				if (!body.isKinematic)
				{
					body.transform.position += body.velocity * Time.deltaTime;
					body.transform.Rotate(body.angularVelocity * Time.deltaTime);
					// The hinge's motor turns the body about its axis at 90 degrees a second.
					if (body.hingeJoint)
						body.transform.Rotate(body.hingeJoint.axis * 90 * Time.deltaTime);
				}
			Message("Update");
			foreach (var routine in routines.ToList())
				if (routine.owner.destroyed)
					routines.Remove(routine);
				else if (routine.frame < Time.frame && Time.time >= routine.wakeAt - 0.0001f && Runs(routine.owner))
					Advance(routine);
			foreach (var entry in destroys.ToList())
				if (entry.time <= Time.time + 0.0001f)
				{
					destroys.Remove(entry);
					Remove(entry.target);
				}
			if (loadPending)
			{
				loadPending = false;
				LoadLevel();
			}
		}

		/// <summary>Runs frames for that many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
				Step();
		}

		static void Message(string methodName)
		{
			foreach (var script in scripts.ToList())
				if (script.started && Runs(script))
					Call(script, methodName);
		}

		/// <summary>Sends a message to every script, as the engine does on quitting.</summary>
		public static void Broadcast(string methodName)
		{
			foreach (var script in scripts.ToList())
				Call(script, methodName);
		}

		internal static void Call(MonoBehaviour script, string methodName, object value = null)
		{
			MethodInfo method = null;
			for (var type = script.GetType(); method == null && type != null; type = type.BaseType)
				method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
			if (method == null)
				return;
			var parameters = method.GetParameters();
			object result;
			try
			{
				result = method.Invoke(script, parameters.Length == 0 ? null : new[] { value == null || parameters[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, parameters[0].ParameterType) });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator routine)
				StartCoroutine(script, routine);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Advance(routine);
		}

		static void Advance(Routine routine)
		{
			if (!routine.body.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			routine.frame = Time.frame;
			routine.wakeAt = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}

		static void Remove(Object target)
		{
			if (target.destroyed)
				return;
			// No OnDisable or OnDestroy is sent here, unlike Unity, which calls them on the
			// scripts it destroys.
			target.destroyed = true;
			if (target is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform)
					Remove(child.gameObject);
				foreach (var component in gameObject.components)
					component.destroyed = true;
				gameObject.transform.parent = null;
				objects.Remove(gameObject);
				scripts.RemoveAll(s => ReferenceEquals(s.gameObject, gameObject));
			}
			else if (target is Component component)
			{
				component.gameObject.components.Remove(component);
				scripts.Remove(component as MonoBehaviour);
			}
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
