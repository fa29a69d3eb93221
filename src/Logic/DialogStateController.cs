/*
 * Shows dialog prefabs listed in GameStateManager.dialogStateData by index, one at a time. Opening
 * a dialog over another hides the older one and pushes its index onto a stack. Closing the current
 * dialog pops that index and reopens the dialog. Instances are created once, either at
 * construction for entries marked preload or on first open, and are reused after that.
 */
namespace NordeTix.Logic
{
	using System.Collections.Generic;

	using UnityEngine;

	public class DialogStateController
	{
		private DialogState currentDialogState;

		/// <summary>
		/// Indexed in parallel with dialogStateData; a null entry means that dialog is not loaded
		/// yet.
		/// </summary>
		private DialogState[] indexedDialogStates;

		private Stack<int> pendingDialogStatesStack;

		/// <summary>
		/// Set to -1 after a dialog is closed.
		/// </summary>
		private int currentDialogStateIndex;

		private const string DIALOG_STATE_OBJECTS_FOLDER_PATH = "DialogStates/";

		private const string DIALOG_STATE_OBJECT_NAME_SUFFIX = "DialogState";

		public DialogStateController()
		{
			// The constructor reads GameStateManager's dialogStateData, so that data must already
			// be set when it runs.
			GameStateData[] gameStateData = JuicyManager<GameStateManager>.Instance.dialogStateData;
			this.indexedDialogStates = new DialogState[gameStateData.Length];
			this.pendingDialogStatesStack = new Stack<int>();

			for (int i = 0; i < gameStateData.Length; i++)
			{
				if (gameStateData[i].preload)
				{
					this.indexedDialogStates[i] = MonoBehaviour.Instantiate(Resources.Load<DialogState>(gameStateData[i].prefabPath));
					this.indexedDialogStates[i].gameObject.SetActive(false);
				}
			}
		}

		public void OpenDialog(int index)
		{
			// The covered dialog is only hidden, not exited, so its OnExitDialogState is not
			// called here.
			if (this.currentDialogState != null) 
			{
				this.currentDialogState.gameObject.SetActive(false);
				this.pendingDialogStatesStack.Push(this.currentDialogStateIndex);
			}

			if (this.indexedDialogStates[index] == null)
			{
				this.currentDialogState = MonoBehaviour.Instantiate(Resources.Load<DialogState>(JuicyManager<GameStateManager>.Instance.dialogStateData[index].prefabPath));
				this.indexedDialogStates[index] = this.currentDialogState;
			}

			this.currentDialogStateIndex = index;
			this.currentDialogState = this.indexedDialogStates[index];
			this.currentDialogState.gameObject.SetActive(true);
			this.currentDialogState.OnEnterDialogState();
		}

		public void CloseCurrentDialog()
		{
			if (this.currentDialogState == null)
			{
				return;
			}

			this.currentDialogState.OnExitDialogState();
			this.currentDialogState.gameObject.SetActive(false);
			this.currentDialogState = null;
			this.currentDialogStateIndex = -1;

			if (this.pendingDialogStatesStack.Count > 0)
			{
				// Reopening runs OnEnterDialogState again. For example, open A, open B, then close
				// B: A is reactivated and its enter hook runs a second time.
				this.OpenDialog(this.pendingDialogStatesStack.Pop());
			}
		}

		public bool IsAnyDialogActive()
		{
			// True while a dialog is shown or while hidden dialogs are still waiting on the stack.
			return this.currentDialogState != null || this.pendingDialogStatesStack.Count > 0;
		}
	}
}
