using UnityEngine;

namespace NordeTix
{
	public class TapDetectionController : MonoBehaviour
	{

		[SerializeField]
		private float sensitivity = 0.1f;
        
		public int TapCount
		{
			get
			{
				return tapCount;
			}
		}   

		[SerializeField]
		private bool startSessionOnAwake = false;
        
		private bool isSessionActive = false;
		private int tapCount = 0;
		/// <summary>
		/// How long the button has been held; a press shorter than sensitivity seconds counts as a
		/// tap.
		/// </summary>
		private float touchHoldTime = 0.0f;
        
        
		/// <summary>
		/// Starts the session.
		/// </summary>
		public void StartSession()
		{
			isSessionActive = true;
			// Starting a session always resets the count; ending one keeps TapCount readable.
			tapCount = 0;
		}
        

		/// <summary>
		/// Ends the session.
		/// </summary>
		public void EndSession()
		{
			isSessionActive = false;
		}
        
      


		void Awake()
		{
			if (startSessionOnAwake == true)
			{
				StartSession();
			}
		}

		void Update()
		{
			if (isSessionActive == true)
			{
				DetectTapEvents();
			}
		}

		void DetectTapEvents()
		{
			if (Input.GetMouseButton(0) == true)
			{
				touchHoldTime += Time.deltaTime;
			}


			if (Input.GetMouseButtonUp(0) == true)
			{
				if (touchHoldTime < sensitivity)
				{
					tapCount++;
				}
				// Reset on every release, so long presses never add to the next tap.
				touchHoldTime = 0.0f;
			}
		}
	}
}
