// A stand-in for the Unity engine's objects and components, not the engine: only what the project,
// its example and its tests call.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	//Base of every engine object; false as a bool once null or destroyed
	public class Object
	{
		private bool _destroyed;

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj._destroyed;
		}

		//Destroying a GameObject calls OnDestroy on its behaviours, then destroys its components
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.SendMessage("OnDestroy");
				foreach (Component component in go.components)
				{
					component._destroyed = true;
				}
			}
			obj._destroyed = true;
		}
	}

	//A part attached to a GameObject
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}
	}

	//A component that can be switched on and off
	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	//A script component, whose methods the engine calls by name
	public class MonoBehaviour : Behaviour
	{
	}

	//Where a GameObject stands and what it hangs under
	public class Transform : Component
	{
		public Vector3 position { get; set; }
		public Transform parent { get; set; }
	}

	//The camera; main is the first one still alive
	public class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();

		public Camera()
		{
			cameras.Add(this);
		}

		public static Camera main
		{
			get { return cameras.Find(camera => camera); }
		}
	}

	//A named holder of components, with a transform of its own
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public string name { get; }
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		//Creates a component of type T on this object
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		//Calls the named method, public or not, on each MonoBehaviour of this object
		public void SendMessage(string methodName)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour)
				{
					component.GetType().GetMethod(methodName,
						BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
				}
			}
		}
	}
}
