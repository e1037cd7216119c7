/*
 * A store tile for one powerup ability. Each frame it shows either its purchased or its
 * not-purchased child object, depending on whether PowerupData reports a rank above zero for its
 * ability. A touch plays its optional sound, tells the scene's Manager to enter the upgrade view
 * for that ability, and then runs the base touch handling.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Store;

namespace MITETOR.Unity.SushiSlap.Store
{
    public class PowerupSelection : TouchInteractable
    {
        [SerializeField] private AbilityType PowerupType;
        [SerializeField] private GameObject notPurchased;
        [SerializeField] private GameObject purchased;
		[SerializeField] protected AudioSource audio = null;

        private Manager _manager;


        public AbilityType powerupType
        {
            get
            {
                return this.PowerupType;
            }
        }
        /// <summary>
        /// Searches the scene for the Manager on first use and caches it; the search is repeated on
        /// every access while none is found.
        /// </summary>
        private Manager manager
        {
            get
            {
                if (this._manager == null)
                {
                    this._manager = GameObject.FindObjectOfType<Manager>();
                }
                return this._manager;
            }
        }

        private Animator _animator;
        /// <summary>
        /// Yields the Animator on the purchased object only while that object is active; otherwise
        /// it clears the cache and returns null, so callers must check for null.
        /// </summary>
        public Animator animator
        {
            get
            {
                if (this.purchased.activeSelf)
                {
                    if (this._animator == null)
                    {
                        this._animator = this.purchased.GetComponent<Animator>();
                    }
                }
                else
                {
                    this._animator = null;
                }

                return this._animator;
            }
        }
		private void Update()
        {
            if(PowerupData.instance.GetRank(this.powerupType) > 0)
            {
                notPurchased.SetActive(false);
                purchased.SetActive(true);
            }
            else
            {
                notPurchased.SetActive(true);
                purchased.SetActive(false);
            }
        }

        /// <summary>
        /// The Manager is told about the ability before the base call records the finger and plays
        /// the press-scale effect.
        /// </summary>
        public override void RegisterTouch(int fingerId)
        {
            if(this.audio != null)
            {
                this.audio.Play();
            }
            this.manager.EnterUpgrade(this.powerupType);
            
			base.RegisterTouch(fingerId);
        }
    }

}
