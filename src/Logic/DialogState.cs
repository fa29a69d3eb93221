/*
 * Base class for dialog prefabs opened by DialogStateController. When pausesGameState is set,
 * entering a dialog pauses the current game state and time, and exiting resumes them. Subclasses
 * override the virtual hooks.
 */
namespace NordeTix.Logic
{
	using UnityEngine;

	public abstract class DialogState : MonoBehaviour
	{
		[SerializeField]
		private Camera uiCamera;

		[SerializeField]
		private Canvas uiCanvas;

		[SerializeField]
		private bool pausesGameState;

		public Camera UiCamera
		{
			get
			{
				return this.uiCamera;
			}
		}

		public Canvas UiCanvas
		{
			get
			{
				return this.uiCanvas;
			}
		}

		void Awake()
		{
			this.transform.position = Vector3.left * 20.0f;
		}

		public virtual void OnEnterDialogState()
		{
			if (this.pausesGameState)
			{
				// Passing true as the second argument also sets Time.timeScale to 0. The exit path
				// passes false as the pause flag, which sets the time scale back to 1.
				JuicyManager<GameStateManager>.Instance.SetCurrentGameStatePaused(true, true);
			}
		}

		public virtual void OnExitDialogState()
		{
			if (this.pausesGameState)
			{
				JuicyManager<GameStateManager>.Instance.SetCurrentGameStatePaused(false, true);
			}
		}

		public virtual void UpdateDialogState()
		{
		}
	}
}
