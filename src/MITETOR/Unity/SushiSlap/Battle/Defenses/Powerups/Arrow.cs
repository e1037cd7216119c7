/*
 * Arrow button on the powerup selection screen. A tap always plays its sound, and unless the
 * selection manager is leaving, it asks the selector to change in the direction set by
 * isRightArrow.
 */
using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public class Arrow : TouchInteractable
    {
        [SerializeField]
        private bool isRightArrow = false;

        [SerializeField]
        private PowerupSelection selector;

        [SerializeField]
        protected AudioSource audio;

        private PowerupSelectionManager _manager;
        /// <summary>
        /// Found by a scene search on first use, then cached.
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
            if (audio != null) 
            {
                audio.Play();
            }

            if (!manager.leaving)
            {
                selector.Change(isRightArrow);
                base.RegisterTouch(fingerId);
            }
        }
    }
}
