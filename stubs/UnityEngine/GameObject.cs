// Stand-in for the Unity engine's GameObject (Unity is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool mActive = true;
		Transform mTransform;

		/// <summary>
		/// A plain field with no range check, so any int is kept. Unity's layer setter only accepts
		/// 0 to 31 and logs an error for other values.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			EngineHost.Register(this);
			mTransform = (Transform)Attach(typeof(Transform));
			if (components != null)
				foreach (Type t in components) Attach(t);
			EngineHost.Refresh(this);
		}

		internal GameObject(string name, bool active)
		{
			// Used by Instantiate: the copy wakes only once it is complete.
			this.name = name;
			mActive = active;
			EngineHost.Register(this);
		}

		public Transform transform
		{
			get { return mTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return mActive; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = mTransform; t != null; t = t.parentInternal)
					if (!t.gameObject.mActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			mActive = value;
			EngineHost.Refresh(this);
		}

		internal Component Attach(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			if (c is Transform tr) mTransform = tr;
			components.Add(c);
			EngineHost.RegisterComponent(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			EngineHost.Refresh(this);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T x && !c.destroyed) return x;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T x && !c.destroyed) list.Add(x);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			Collect(mTransform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
		{
			GameObject go = t.gameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T x && !c.destroyed) list.Add(x);
			foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, list);
		}

		/// <summary>
		/// Nothing happens when no component has the method. Unity's SendMessage, under its default
		/// RequireReceiver option, logs an error in that case.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) EngineHost.CallIfPresent(mb, methodName, value);
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}
	}
}
