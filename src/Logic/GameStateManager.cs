/*
 * Central entry point for game and dialog states. It holds the serialized state lists, builds a
 * GameStateController and a DialogStateController in Awake, enters state 0 in Start, and forwards
 * updates and fixed updates to the current game state. Its public methods delegate to the two
 * controllers. It also quits the application on any logged exception or failed assertion.
 */
namespace NordeTix.Logic
{
	using UnityEngine;

	public class GameStateManager : JuicyManager<GameStateManager>
	{
		[SerializeField]
		public GameStateData[] gameStateData;

		[SerializeField]
		public GameStateData[] dialogStateData;

		private GameStateController gameStateContnroller;
		private DialogStateController dialogStateController;

		private void Awake()
		{
			// The controllers are built in Awake because their constructors read the state arrays
			// and instantiate preloaded prefabs; entering a state waits until Start.
			this.Initialize();
		}

		private void Start()
		{
			// The first entry in gameStateData is the starting state.
			this.SwitchGameState(0);
		}

		public override void OnUpdate()
		{
			this.gameStateContnroller.UpdateCurrentGameState();
		}

		private void FixedUpdate()
		{
			this.gameStateContnroller.FixedUpdateCurrentGameState();
		}

		private void Initialize()
		{
			// The handler is subscribed before the controllers are built, so an exception thrown
			// while instantiating preloaded states also ends the application.
			Application.logMessageReceived += HandleLogMessageReceived;
			
			this.gameStateContnroller = new GameStateController();
			this.dialogStateController = new DialogStateController();
		}

		public void SetGameStatePaused(int index, bool paused, bool pauseTime = true)
		{
			this.gameStateContnroller.SetGameStatePaued(index, paused, pauseTime);
		}

		public void SetCurrentGameStatePaused(bool paused, bool pauseTime = true)
		{
			this.gameStateContnroller.SetCurrentGameStatePaused(paused, pauseTime);
		}

		public void SwitchGameState(int index)
		{
			this.gameStateContnroller.SwitchGameState(index);
		}

		public GameState GetGameState(int index)
		{
			return this.gameStateContnroller.GetGameState(index);
		}

		public GameState GetCurrentGameState()
		{
			return this.gameStateContnroller.GetCurrentGameState();
		}

		public T GetCurrentLogicController<T>() where T : LogicController
		{
			// Throws NullReferenceException if no game state has been entered yet.
			return this.gameStateContnroller.GetCurrentGameState().GetLogicController<T>();
		}

		public T GetCurrentUiController<T>() where T : UiController
		{
			return this.gameStateContnroller.GetCurrentGameState().GetUiController<T>();
		}

		public void OpenDialog(int index)
		{
			this.dialogStateController.OpenDialog(index);
		}

		public void CloseCurrentDialog()
		{
			this.dialogStateController.CloseCurrentDialog();
		}
		
		public bool IsAnyDialogActive()
		{
			return this.dialogStateController.IsAnyDialogActive();
		}

		// Called when there is an exception or a failed assertion
		void HandleLogMessageReceived(string logString, string stackTrace, LogType type)
		{
			if (type == LogType.Exception || 
				type == LogType.Assert) 
			{
				// Application.Quit is ignored in the Unity editor, so there these errors are only
				// logged.
				Application.Quit();
			}
		}
	}
}
