/*
 * Enables the first progress segments of an upgrade bar. When animating, it plays the effect and
 * sound only for the last filled segment, and only if progress did not fall below its previous
 * value. currentProgress keeps that value, so going from 2 to 3 celebrates index 2 once and
 * refreshing at 3 again plays nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using NordeTix.Audio;
using NordeTix.Logic;

namespace NordeTix
{
    public class UpgradeBarController : MonoBehaviour
    {
        [SerializeField] Image[] fillImages;
        [SerializeField] VisualEffect upgradeVfx;

        int currentProgress;

        public void SetProgress(int progress, bool animate)
        {
            for (int i = 0; i < fillImages.Length; i++)
            {
                fillImages[i].enabled = i < progress;

                if (animate && i == progress - 1 && i >= currentProgress)
                {
                    upgradeVfx.Play(fillImages[i].transform.position + Vector3.back*0.5f);
                    JuicyManager<AudioManager>.Instance.AudioObjects.UpgradeCompleted.Play(0.1f);
                }
            }

            currentProgress = progress;
        }
    }
}
