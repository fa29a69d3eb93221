/*
 * Asset with one AudioObject per sound. The strings in MainScene's audio collection equal these
 * field names, so a renamed field needs its string changed too.
 */
using UnityEngine;

namespace NordeTix.Audio
{
	/// <summary>
	/// The sounds the game plays by name.
	/// </summary>
	[CreateAssetMenu(fileName = "AudioObjectCollection", menuName = "NordeTix/Audio/AudioObjectCollection")]
	public class AudioObjectCollection : ScriptableObject
	{
		public AudioObject PaintballGunShoot;
		public AudioObject LifeLost;
		public AudioObject UpgradeCompleted;
		public AudioObject NewToyUnlocked;
		public AudioObject PowerupPickup;
		public AudioObject BombExplosion;
		public AudioObject DynoSpit;
	}
}
