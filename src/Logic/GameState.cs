/*
 * Base class for game state prefabs. Each one pairs a LogicController with a UiController and
 * forwards lifecycle calls to both, calling the logic controller first. While paused, the
 * per-frame and fixed updates are skipped, but the enter and exit hooks still run.
 */
namespace NordeTix.Logic
{
	using UnityEngine;

	public abstract class GameState : MonoBehaviour
	{
		[SerializeField]
		private LogicController logicController;

		[SerializeField]
		protected UiController uiController;

		private bool isPaused;

		public LogicController LogicController
		{
			get
			{
				return this.logicController;
			}
		}

		public UiController UiController
		{
			get
			{
				return this.uiController;
			}
		}

		public T GetLogicController<T>() where T : LogicController
		{
			// Throws InvalidCastException if the assigned controller is not a T.
			return (T)(object)this.logicController;
		}

		public T GetUiController<T>() where T : UiController
		{
			return (T)(object)this.uiController;
		}

		public void SetPaused(bool paused)
		{
			this.isPaused = paused;
		}

		public void UpdateGameState()
		{
			if (this.isPaused)
			{
				return;
			}

			this.logicController.UpdateLogicController();
			this.uiController.UpdateUiController();
		}

		public void FixedUpdateGameState()
		{
			if (this.isPaused)
			{
				return;
			}

			this.logicController.FixedUpdateLogicController();
		}

		public virtual void OnAwakeGameState()
		{
			this.logicController.OnAwakeLogicController();
			this.uiController.OnAwakeUiController();
		}

		public virtual void OnEnterGameState()
		{
			this.logicController.OnEnterLogicController();
			this.uiController.OnEnterUiController();
		}

		public virtual void OnExitGameState()
		{
			this.logicController.OnExitLogicController();
			this.uiController.OnExitUiController();
		}

		private void Awake()
		{
			// Unity calls Awake when the instantiated object first becomes active, so
			// OnAwakeGameState runs before the state is first entered; the pause flag is cleared
			// afterwards.
			this.OnAwakeGameState();
			this.isPaused = false;
		}
	}
}
