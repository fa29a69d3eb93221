namespace NordeTix.Logic
{
	/// <summary>
	/// Indices into GameStateManager.gameStateData; the DIALOG_* values index dialogStateData.
	/// </summary>
	public static class GameStateId
	{
		public const int HOME = 0;

		public const int MAIN_GAME = 1;

		public const int DIALOG_OUT_OF_LIVES = 1;

		public const int DIALOG_GAME_OVER = 2;
	}

	/// <summary>
	/// Indices into GameStateManager.dialogStateData.
	/// </summary>
	public static class DialogId
	{
		public const int PrivacyPolicy = 0;
	}
}
