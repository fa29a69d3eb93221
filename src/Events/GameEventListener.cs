/*
 * Connects a GameEvent asset to a UnityEvent set in the Inspector: the component is registered
 * while it is enabled, and each Raise invokes unityEvent.
 */
namespace NordeTix.Events
{
	using UnityEngine;
	using UnityEngine.Events;

	public class GameEventListener : MonoBehaviour
	{
		public GameEvent gameEvent;

		public UnityEvent unityEvent;

		void OnEnable()
		{
			this.gameEvent.Register(this);
		}

		void OnDisable()
		{
			this.gameEvent.Unregister(this);
		}

		public void OnEventRaised()
		{
			this.unityEvent.Invoke();
		}
	}
}
