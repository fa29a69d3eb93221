/*
 * Owns one instance for each entry in GameStateManager.gameStateData and switches which instance
 * is active. States marked preload are instantiated and deactivated up front; the others are
 * instantiated on their first switch and then kept. Only the current state receives updates, and
 * pausing sets both a state's flag and the global Time.timeScale.
 */
namespace NordeTix.Logic
{
	using UnityEngine;

	public class GameStateController
	{
		private GameState currentGameState;

		private GameState[] indexedGameStates;

		private const string GAME_STATE_OBJECTS_FOLDER_PATH = "GameStates/";

		private const string GAME_STATE_OBJECT_NAME_SUFFIX = "GameState";

		public GameStateController()
		{
			GameStateData[] gameStateData = JuicyManager<GameStateManager>.Instance.gameStateData;
			// Indexed in parallel with gameStateData; null entries are loaded on demand.
			this.indexedGameStates = new GameState[gameStateData.Length];

			for (int i = 0; i < gameStateData.Length; i++)
			{
				if (gameStateData[i].preload)
				{
					this.indexedGameStates[i] = MonoBehaviour.Instantiate(Resources.Load<GameState>(gameStateData[i].prefabPath));
					this.indexedGameStates[i].gameObject.SetActive(false);
				}
			}
		}

		public void SetGameStatePaued(int index, bool paused, bool pauseTime = true)
		{
			// A state that is not loaded yet is skipped, but the time scale still changes.
			if (this.indexedGameStates[index] != null)
			{
				this.indexedGameStates[index].SetPaused(paused);
			}

			// The time scale becomes 0 only when pausing with pauseTime set. Every other
			// combination sets it to 1; for example, paused true with pauseTime false gives 1.
			Time.timeScale = pauseTime && paused ? 0.0f : 1.0f;
		}

		public void SetCurrentGameStatePaused(bool paused, bool pauseTime = true)
		{
			if (this.currentGameState != null)
			{
				this.currentGameState.SetPaused(paused);
			}

			Time.timeScale = pauseTime && paused ? 0.0f : 1.0f;
		}

		public void SwitchGameState(int index)
		{
			if (this.currentGameState != null)
			{
				// The old state exits and is hidden before the new one is activated and entered.
				this.currentGameState.OnExitGameState();
				this.currentGameState.gameObject.SetActive(false);
			}

			if (this.indexedGameStates[index] == null)
			{
				this.currentGameState = MonoBehaviour.Instantiate(Resources.Load<GameState>(JuicyManager<GameStateManager>.Instance.gameStateData[index].prefabPath));
				this.indexedGameStates[index] = this.currentGameState;
			}

			this.currentGameState = this.indexedGameStates[index];
			this.currentGameState.gameObject.SetActive(true);
			this.currentGameState.OnEnterGameState();
		}

		public void UpdateCurrentGameState()
		{
			// Throws NullReferenceException until SwitchGameState has run once.
			this.currentGameState.UpdateGameState();
		}

		public void FixedUpdateCurrentGameState()
		{
			this.currentGameState.FixedUpdateGameState();
		}

		public GameState GetGameState(int index)
		{
			// Returns null for a state that has not been loaded yet.
			return this.indexedGameStates[index];
		}

		public GameState GetCurrentGameState()
		{
			return this.currentGameState;
		}
	}
}
