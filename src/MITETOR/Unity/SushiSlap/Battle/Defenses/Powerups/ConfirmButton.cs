/*
 * Confirm button for powerup selection. Unless the manager is already leaving, a tap plays its
 * sound and reports the confirmation to the manager; taps while leaving do nothing, not even the
 * sound.
 */
using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public class ConfirmButton : TouchInteractable
    {
        [SerializeField]
        protected AudioSource audio;

        private PowerupSelectionManager _manager;
        /// <summary>
        /// Found by a scene search once, then cached.
        /// </summary>
        private PowerupSelectionManager manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = FindObjectOfType<PowerupSelectionManager>();
                }

                return _manager;
            }
        }

        // Touch Interaction
        public override void RegisterTouch(int fingerId)
        {
            if (!manager.leaving)
            {
                if (audio != null) 
                {
                    audio.Play();
                }

                manager.PowerupsConfirmed();
                base.RegisterTouch(fingerId);
            }
        }
    }
}
