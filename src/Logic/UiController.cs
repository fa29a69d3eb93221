/*
 * Base class for the UI half of a GameState, exposing its camera and canvas. The hooks do nothing
 * by default and run after the matching LogicController hooks.
 */
namespace NordeTix.Logic
{
	using UnityEngine;

	public abstract class UiController : MonoBehaviour
	{
		[SerializeField]
		private Camera uiCamera;

		[SerializeField]
		private Canvas uiCanvas;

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

		public virtual void UpdateUiController()
		{
		}

		public virtual void OnAwakeUiController()
		{
		}

		public virtual void OnEnterUiController()
		{
		}

		public virtual void OnExitUiController()
		{
		}
	}
}
