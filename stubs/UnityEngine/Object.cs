// Stand-in for the Unity engine's object model: Object, GameObject, components and Transform, with
// no rendering. Engine.cs runs their scripts frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// As in Unity, an object tests false once it is destroyed, as well as when it is null.
		public static implicit operator bool(Object o)
		{
			return o is not null && !o.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate<Object>(original, position, rotation);
		}

		// Clones the object with its children and components. Field values are copied, and references
		// to anything inside the original point at its copy in the clone.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					// Every instance field is copied here, private ones too, while Unity copies
					// only serialized fields and leaves the rest at their defaults.
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			Engine.Awaken();
			return (T)map[original];
		}

		// The fields that the component's own classes declare, below Component.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType());
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, map).transform.SetParent(go.transform, false);
			}
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object copy))
			{
				return copy;
			}
			if (value is Array array)
			{
				var copies = (Array)array.Clone();
				for (int i = 0; i < copies.Length; i++)
				{
					copies.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copies;
			}
			return value;
		}

		/// <summary>
		/// Destruction takes effect at once here, while Unity defers it to the end of the frame. A
		/// component destroyed on its own stays in its GameObject's list and gets no OnDestroy,
		/// which Unity would send.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour b && b.awake && !b.destroyed)
					{
						Engine.Send(b, "OnDestroy");
					}
					c.destroyed = true;
				}
				go.transform.parent?.children.Remove(go.transform);
				Engine.objects.Remove(go);
			}
			obj.destroyed = true;
		}

		/// <summary>
		/// A component passed here fails the cast, while Unity keeps that component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;
		// The stand-in's own mark for the example's prefabs: an asset, and all under it, never runs.
		public bool asset;

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only the flag changes; Unity also sends OnEnable or OnDisable to the scripts.
			active = value;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found && !c.destroyed)
				{
					return found;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// What [RequireComponent] names is added first, as Unity does.
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Exists(c => required.type.IsInstanceOfType(c)))
				{
					AddComponent(required.type);
				}
			}
			// Awake does not run here, while Unity calls it inside AddComponent on an active
			// object.
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal bool awake, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so setting it sends no OnEnable or OnDisable as Unity's property
		/// does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		public List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform value, bool worldPositionStays)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent == null ? p : parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return InverseTransformVector(p - position);
		}

		// World direction to local, undoing rotation and scale.
		public Vector3 InverseTransformVector(Vector3 v)
		{
			if (parent != null)
			{
				v = parent.InverseTransformVector(v);
			}
			v = Quaternion.Inverse(localRotation) * v;
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
	}
}
