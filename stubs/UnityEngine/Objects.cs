// Stand-in for the game engine (UnityEngine), not the engine itself: its objects, game objects,
// components, scripts and transforms, as plain as the game's scripts allow. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Alive(Object o) => !(o is null) && !o.destroyed;

		// A destroyed object compares equal to null and tests false, as the engine's objects do.
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj, float t = 0)
		{
			if (!(obj is null))
				Engine.destroys.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(Owner(target));

		static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

		/// <summary>A root copy of original's object with its children, components and fields.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy(Owner(original), null, map);
			copy.name += "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (var component in map.Values.OfType<Component>().ToList())
				for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
					foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
						if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
							field.SetValue(component, mapped);
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag };
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var component in source.components.Where(c => !(c is Transform)))
			{
				var clone = (Component)component.MemberwiseClone();
				if (clone is MonoBehaviour script)
					script.awoke = script.started = false;
				copy.Attach(clone);
				map[component] = clone;
			}
			foreach (Transform child in source.transform)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		/// <summary>
		/// Any string is taken as a tag here, whereas Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Animation animation => (Animation)GetComponent(typeof(Animation));

		/// <summary>
		/// Only the flag changes, with no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => active = value;

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour script)
				Engine.scripts.Add(script);
		}

		public Component AddComponent(Type componentType)
		{
			var component = (Component)Activator.CreateInstance(componentType);
			Attach(component);
			return component;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

		/// <summary>Calls the method on each script of this object; an IEnumerator result runs as a coroutine.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// Every script is called whether or not its object is active, and a name no script has
			// is skipped silently, whereas Unity sends nothing to an inactive object and by
			// default logs an error when no script receives the message.
			foreach (var script in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(script, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));
		public HingeJoint hingeJoint => (HingeJoint)GetComponent(typeof(HingeJoint));
		public ParticleEmitter particleEmitter => (ParticleEmitter)GetComponent(typeof(ParticleEmitter));

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string type) => gameObject.GetComponent(type);
	}

	public class MonoBehaviour : Component
	{
		internal bool awoke, started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public enum Space { World, Self }

	/// <summary>Position is the parent's position plus localPosition; parents' rotation and scale are ignored.</summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position
		{
			get => parent is null ? localPosition : parent.position + localPosition;
			set => localPosition = parent is null ? value : value - parent.position;
		}

		public Quaternion rotation { get => localRotation; set => localRotation = value; }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public void Rotate(Vector3 eulers) => localRotation.eulerAngles += eulers;
		/// <summary>
		/// relativeTo is ignored, so Space.World turns the same as Space.Self, unlike Unity.
		/// </summary>
		public void Rotate(Vector3 eulers, Space relativeTo) => Rotate(eulers);
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
