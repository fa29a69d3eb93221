/*
 * Implements a simple observer: this ScriptableObject asset keeps a list of GameEventListener
 * components, and Raise calls OnEventRaised on each of them.
 */
namespace NordeTix.Events
{
	using System.Collections.Generic;
	using UnityEngine;

	[CreateAssetMenu(fileName = "GameEvent", menuName = "NordeTix/Events/GameEvent")]
	public class GameEvent : ScriptableObject
	{
		private List<GameEventListener> gameEventListeners = new List<GameEventListener>();

		public void Raise()
		{
			// The loop runs backwards so that a listener which unregisters itself during its
			// callback does not cause the next listener to be skipped.
			for (int i = this.gameEventListeners.Count - 1; i >= 0; i--)
			{
				this.gameEventListeners[i].OnEventRaised();
			}
		}

		public void Register(GameEventListener gameEventListener)
		{
			// A duplicate registration is ignored, so each listener is called at most once per
			// Raise.
			if (this.gameEventListeners.Contains(gameEventListener))
			{
				return;
			}

			this.gameEventListeners.Add(gameEventListener);
		}

		public void Unregister(GameEventListener gameEventListener)
		{
			this.gameEventListeners.Remove(gameEventListener);
		}
	}
}
