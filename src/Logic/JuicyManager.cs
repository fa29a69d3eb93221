namespace NordeTix.Logic
{
	using UnityEngine;

	/// <summary>
	/// Base of every manager: the one in the scene, else a new GameObject carrying it. OnCreate
	/// runs once before first use, whichever of Instance and Awake comes first.
	/// </summary>
	public abstract class JuicyManager<T> : MonoBehaviour where T : JuicyManager<T>
	{
		private static T instance;

		private bool created;

		private bool terminated;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
					{
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}

				instance.Create();
				return instance;
			}
		}

		public virtual void OnCreate()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnTerminate()
		{
		}

		private void Create()
		{
			if (!this.created)
			{
				this.created = true;
				this.OnCreate();
			}
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = (T)this;
			}

			this.Create();
		}

		private void Update()
		{
			this.OnUpdate();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				this.OnPause();
			}
			else
			{
				this.OnResume();
			}
		}

		private void OnApplicationQuit()
		{
			this.Terminate();
		}

		private void OnDestroy()
		{
			this.Terminate();
		}

		private void Terminate()
		{
			if (this.created && !this.terminated)
			{
				this.terminated = true;
				this.OnTerminate();
			}
		}
	}
}
