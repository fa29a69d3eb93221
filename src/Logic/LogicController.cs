/*
 * The abstract gameplay half of a GameState. GameState calls these hooks on awake, enter, exit,
 * update and fixed update, skipping the two updates while paused.
 */
namespace NordeTix.Logic
{
	using UnityEngine;

	public abstract class LogicController : MonoBehaviour
	{
		[SerializeField]
		public Camera logicCamera;

		public abstract void UpdateLogicController();

		public abstract void FixedUpdateLogicController();

		public abstract void OnAwakeLogicController();

		public abstract void OnEnterLogicController();

		public abstract void OnExitLogicController();
	}
}
