using UnityEngine;
using UnityEngine.UI;

namespace NordeTix {
	public class LivesUiController : MonoBehaviour 
	{
		[SerializeField]
		private Image[] lives;
		[SerializeField]
		private Animation[] livesAnimation;
		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Hearts below newLivesCount are turned on; hearts at or above it are not disabled here
		/// but play their loss animation while still enabled.
		/// </summary>
		public void SetHearts(int newLivesCount, bool refill) {	

			if (refill) {
				animator.SetTrigger("HeartRefill");
			}

			// Hearts
			for (int i = 0; i < lives.Length; i++)
			{
				// if a heart is lost but still shown, play its animation
				// else enable it
				bool isHeartLeft = i < newLivesCount;
				if (isHeartLeft)
				{
					lives[i].enabled = isHeartLeft;
				}
				else 
				{
					if (lives[i].enabled) {
						// livesAnimation must line up index for index with lives.
						livesAnimation[i].Play();
					}
				}
			}
		}

	}
}
