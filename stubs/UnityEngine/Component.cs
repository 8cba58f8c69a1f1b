// Stand-in for the Unity engine's Component and Behaviour (Unity is not on this machine).
namespace UnityEngine
{
	public class Component : Object
	{
		GameObject mGameObject;
		internal bool awoken;    // Awake has run
		internal bool live;      // OnEnable has run and OnDisable not since

		public GameObject gameObject
		{
			get { return mGameObject; }
			internal set { mGameObject = value; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		public override string name
		{
			get { return mGameObject.name; }
			set { mGameObject.name = value; }
		}

		internal virtual bool IsEnabled
		{
			get { return true; }
		}

		// Engine hooks for the built-in components: the object became active / inactive.
		internal virtual void OnEngineEnable()
		{
		}

		internal virtual void OnEngineDisable()
		{
		}

		// Copies engine-held state on Instantiate.
		internal virtual void CopyEngineState(Component source)
		{
		}

		public T GetComponent<T>() where T : Component
		{
			return mGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return mGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
		{
			return mGameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return mGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public ParticleSystem particleSystem
		{
			get { return mGameObject.particleSystem; }
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (gameObject != null) EngineHost.Refresh(gameObject);
			}
		}

		internal override bool IsEnabled
		{
			get { return mEnabled; }
		}

		internal void SetEnabledSilently(bool value)
		{
			mEnabled = value;
		}
	}
}
