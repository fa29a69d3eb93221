/*
 * Tutorial display that fires decorative projectiles by itself at the first speed upgrade's
 * interval, playing the shoot sound for each. Each shot is a coroutine that clones the template
 * image under the active parent with a random sprite. It moves the clone up at the first upgrade's
 * speed until it passes y 5.5, then destroys it. Unscaled time keeps this running while timeScale
 * is 0.
 */
using System.Collections;
using System.Collections.Generic;
using NordeTix.Audio;
using NordeTix.Logic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace NordeTix
{
    public class TutorialProjectileController : MonoBehaviour
    {
        #region Helpers

        #endregion
        
        #region Serialized Members
        
        [SerializeField] RectTransform shootOrigin;
        [SerializeField] RectTransform activeBooletParent;
        [SerializeField] Image originalProjectile;
        [SerializeField] PlayerUpgradeData playerUpgradeData;
        
        #endregion
        
        #region Private Members
     
        float cooldown;
       
        [SerializeField] Sprite[] projectileSprites;
        
        #endregion

        #region Getters Setters
        #endregion
       
        #region Public Methods

        #endregion
        
        #region Private Methods
        private void Awake()
        {
            shootOrigin.gameObject.SetActive(false);
        }
        private void ShootProjectile()
        {
            StartCoroutine(SpawnAndUpdateProjectile());
        }

       
        IEnumerator SpawnAndUpdateProjectile()
        {
            var proj = Instantiate(originalProjectile);
            proj.gameObject.SetActive(true);
            proj.transform.SetParent(activeBooletParent, false);
            proj.transform.position = originalProjectile.transform.position;
            proj.sprite = projectileSprites[Random.Range(0, projectileSprites.Length)];
            while (proj.transform.position.y<5.5f)
            {
                proj.transform.position += Vector3.up * Time.unscaledDeltaTime * playerUpgradeData.paintballWeaponSpeedUpgrades[0].speed;
                yield return null;
            }
            
            Destroy(proj.gameObject);
        }
        #endregion

        #region Update Methods

        void Update()
        {
            if (cooldown <= 0)
            {
                JuicyManager<AudioManager>.Instance.AudioObjects.PaintballGunShoot.Play();
                ShootProjectile();
                cooldown +=  playerUpgradeData.paintballWeaponSpeedUpgrades[0].interval;
            }

            cooldown -= Time.unscaledDeltaTime;
            // Clamping at -0.02 stops a backlog after long frames, so at most one shot fires per
            // frame. With a 0.25 interval, a cooldown of -0.3 becomes -0.02 and then 0.23 after
            // the next shot.
            cooldown = Mathf.Max(-0.02f, cooldown);

        }
        #endregion
    }
}
