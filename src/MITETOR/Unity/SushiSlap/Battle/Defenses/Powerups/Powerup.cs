/*
 * Base for touchable powerups. It holds the ability type, the rank and the activation flag. It
 * lazily finds the scene Manager, and through that Manager's powerupEffects lookup keyed by
 * powerupType, it finds the visual effect object that derived classes toggle.
 */
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.CameraEffects;
using MITETOR.Unity.SushiSlap.TouchInteraction;


using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public abstract class Powerup : TouchInteractable
    {
        public AbilityType powerupType;

        public GameObject image;

        abstract public int rank { get; }

        /// <summary>
        /// By default only this object's own active flag counts, not whether its parents are
        /// active; subclasses may override this.
        /// </summary>
        virtual public bool referable
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public bool activated { get; protected set; }

        protected Manager _sceneManager;
        protected Manager sceneManager
        {
            get
            {
                if (_sceneManager == null)
                {
                    // Cached after the first successful search; while no Manager exists, the scene
                    // is searched again on every read.
                    _sceneManager = FindObjectOfType<Manager>();
                }

                return _sceneManager;
            }
        }

        protected GameObject _visualEffectObject = null;
        protected GameObject visualEffectObject
        {
            get
            {
                // Cached on the first read, so powerupType must already be set by then, and
                // changing it later does not change the cached object.
                if (_visualEffectObject == null)
                {
                    _visualEffectObject = sceneManager.powerupEffects[powerupType];
                }

                return _visualEffectObject;
            }
        }
    }
}
