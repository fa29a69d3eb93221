/*
 * Drives a player character in Unity. On Awake it spawns one weapon per WeaponData entry, places
 * each at weaponPosition, parents it to the character and links it back to this controller. Each
 * frame, OnUpdate either counts down a freeze timer or reads mouse or touch input. Input moves the
 * character horizontally within the range set by SetMinMaxPositionX and presses or releases the
 * active weapon's trigger. OnUpdate and OnFixedUpdate are not Unity message methods, so a caller
 * must invoke them. SetMainCamera and SetActiveWeapon must run before input is read, since
 * UpdateInput uses mainCamera and activeWeapon without null checks.
 */
namespace NordeTix {
	using System;

	using UnityEngine;

	public class JuicyCharacterController : MonoBehaviour {
		[SerializeField]
		private CharacterPowerUpController characterPowerUpController;
		[SerializeField]
		private Transform weaponPosition;
		[SerializeField]
		private WeaponData[] weaponData;
		[SerializeField]
		private float characterPositionY;
		[SerializeField]
		private float characterTouchOffsetX;
		[SerializeField]
		private Animator animator;

		private Camera mainCamera;
		private Weapon activeWeapon;
		private LevelController levelController;
		private float minPositionX;
		private float maxPositionX;
		private float timeToUnfreeze;
		private bool isFrozen;

		public CharacterPowerUpController CharacterPowerUpController {
			get {
				return characterPowerUpController;
			}
		}

		public LevelController LevelController {
			get {
				return levelController;
			}
			set {
				levelController = value;
			}
		}

		/// <summary>
		/// While frozen, the timer drops by Time.deltaTime and input is skipped. The freeze ends on
		/// the first frame the timer is at or below zero, and input is read again in that same
		/// frame. A 0.5 second freeze at 60 frames per second skips about 30 frames.
		/// </summary>
		public void OnUpdate () {
			if (isFrozen) {
				if (timeToUnfreeze <= 0) {
					isFrozen = false;
					animator.SetTrigger("DizzyEnd");
				}
				else {
					timeToUnfreeze -= Time.deltaTime;
					return;
				}
			}

			UpdateInput();
		}

		public void OnFixedUpdate() {
			// Every spawned weapon gets the fixed step, not just the active one, so detached
			// weapons are stepped too.
			for (int i = 0; i < weaponData.Length; i++) {
				weaponData[i].WeaponInstance.OnFixedUpdate();
			}
		}

		public void SetMainCamera (Camera camera) {
			mainCamera = camera;
		}

		/// <summary>
		/// Searches by type, and the first match wins. An unknown type leaves the active weapon
		/// unchanged. If the old weapon's trigger was held, the new one is pressed right after
		/// OnAttached, so firing continues across the swap.
		/// </summary>
		public void SetActiveWeapon (WeaponType weaponType) {
			for (int i = 0; i < weaponData.Length; i++) {
				if (weaponData[i].weaponType == weaponType) {
					bool wasTriggerActive = false;
					if (activeWeapon != null) {
						wasTriggerActive = activeWeapon.GetIsTriggerActive();
						activeWeapon.OnDetached();
					}

					activeWeapon = weaponData[i].WeaponInstance;
					activeWeapon.OnAttached();

					if (wasTriggerActive) {
						activeWeapon.TriggerPress();
					}

					break;
				}
			}
		}

		public void SetMinMaxPositionX (float min, float max) {
			minPositionX = min;
			maxPositionX = max;
		}

		public void SetPositionX (float x) {
			// Both limits default to 0, so every x clamps to 0 until SetMinMaxPositionX has been
			// called. Y is forced to characterPositionY and z is kept.
			x = Mathf.Clamp(x, minPositionX, maxPositionX);
			transform.position = new Vector3(x, characterPositionY, transform.position.z);
		}

		private void Awake () {
			for (int i = 0; i < weaponData.Length; i++) {
				weaponData[i].WeaponInstance = Instantiate(weaponData[i].weaponPrefab, Vector3.zero, Quaternion.identity);
				weaponData[i].WeaponInstance.transform.position = weaponPosition.position;
				// worldPositionStays is true, so the weapon keeps the weaponPosition it was just
				// moved to.
				weaponData[i].WeaponInstance.transform.SetParent(transform, true);
				weaponData[i].WeaponInstance.SetCharacterController(this);
			}
		}

		private void UpdateInput () {
			// Release is checked before the screen-bounds test, so lifting the button outside the
			// screen still releases the trigger.
			if (Input.GetMouseButtonUp(0)) {
				activeWeapon.TriggerRelease();
			}

			Vector3 mousePosition = Input.mousePosition;
			// Input.mousePosition is in pixels. Anything outside [0, width) by [0, height) skips
			// both movement and pressing for this frame.
			bool outOfBounds = mousePosition.x < 0 || mousePosition.x >= Screen.width || mousePosition.y < 0 || mousePosition.y >= Screen.height;
			if (outOfBounds) {
				return;
			}

			// Only the world x is used, shifted by characterTouchOffsetX.
			Vector3 touchPosition = mainCamera.ScreenToWorldPoint(mousePosition);
			if (Input.GetMouseButton(0)) {
				SetPositionX(touchPosition.x + characterTouchOffsetX);
			}
			// TriggerPress is called on every held frame, not only on the frame the button goes
			// down.
			if (Input.GetMouseButton(0)) {
				activeWeapon.TriggerPress();
			}
		}

		public void PlayPaintballShootingAnimation(float animationSpeed) {
		    animator.SetFloat("ShootingSpeed", animationSpeed);
		    animator.SetTrigger("Shoot");
		}

		public void OnReset () {
			isFrozen = false;
			for (int i = 0; i < weaponData.Length; i++) {
				weaponData[i].WeaponInstance.OnReset();
			}

			characterPowerUpController.OnReset();

			activeWeapon.TriggerRelease();
		}

		/// <summary>
		/// The trigger is released first so firing stops during the freeze. Calling this again
		/// while frozen replaces the remaining time rather than adding to it.
		/// </summary>
		public void FreezeCharacter (float time) {
			activeWeapon.TriggerRelease();
			animator.SetTrigger("DizzyStart");
			timeToUnfreeze = time;
			isFrozen = true;
		}

		[Serializable]
		private class WeaponData {
			public WeaponType weaponType;
			public Weapon weaponPrefab;

			private Weapon weaponInstance;

			public Weapon WeaponInstance {
                			get {
                				return weaponInstance;
                			}
                			set {
                				weaponInstance = value;
                			}
                		}
		}
	}
}
