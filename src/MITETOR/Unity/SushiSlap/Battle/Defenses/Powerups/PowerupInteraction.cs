/*
 * Gives a game object, usually an enemy, its reactions to powerups. Blowfish gusts push it away
 * from Panpan and lift it along a curve, Mochi may freeze it, Volcano burns it within a radius,
 * and Electricity arcs damage it. Activate resets these states, builds the affectedBy table from
 * unaffectedBy, and registers the object in the static UnorderedActiveObjects list that
 * Electricity scans. Deactivate, which OnDisable also runs, undoes the registration and removes
 * any leftover lift. States are applied through property setters that toggle the fire, ice and
 * cold-breath objects.
 */
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Effects;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.Math;

using System.Collections.Generic;

using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public class PowerupInteraction : MonoBehaviour
    {
        /// <summary>
        /// When false, DetermineStates must be called by another component, because Update only
        /// calls it while this is set; autonomousMovement works the same way for MovementBehaviour.
        /// </summary>
        public bool autonomousStateHandling = false;
        public bool autonomousMovement = false;
        public List<AbilityType> unaffectedBy = new List<AbilityType>(); // powers marked in this list will
                                                                         // not affect this game object

        public const float BURN_TICK_RATE = 0.05f;
        
        public const float FREEZE_DURATION = 5f;
        
        /// <summary>
        /// gustIndex rises from 0 to 1 over this many seconds; at 60 fps it grows by about 0.033
        /// each frame.
        /// </summary>
        public const float GUST_DURATION = 0.5f;
        
        /// <summary>
        /// Passed as both parameters of Mattf.EllipticCurve, which sets the lift for the current
        /// gustIndex.
        /// </summary>
        public const float GUST_HEIGHT = 0.25f;
        
        /// <summary>
        /// Shared by every instance: Activate adds to it, Deactivate removes from it, and
        /// Electricity.OnEnable scans it for arc targets. Its order carries no meaning.
        /// </summary>
        static public readonly List<PowerupInteraction> UnorderedActiveObjects = new List<PowerupInteraction>();

        private Lanes _lane = Lanes.None;

        /// <summary>
        /// _electrified keeps the previous result of electrified, so the getter deals damage only
        /// when the state turns from false to true.
        /// </summary>
        private bool _burning, _electrified, _frozen, _unfrozen;

        private Enemy _enemy;

        private Electricity _electricity = null;

        public GameObject[] coldBreaths = new GameObject[] { };

        public GameObject electricityEffect, 
                          fire, 
                          ice, 
                          lightning;

        /// <summary>
        /// Indexed by (int)AbilityType. Every entry stays false until Activate fills the table, so
        /// before that AffectedBy returns false for every type.
        /// </summary>
        private bool[] affectedBy = new bool[(int)AbilityType.Max];

        /// <summary>
        /// Progress of the current gust. It is 1 or more when no gust is running; StartGust sets it
        /// to 0 and BlowfishStateHandling raises it.
        /// </summary>
        public float gustIndex { get; private set; }
        
        /// <summary>
        /// The vertical lift currently applied. It is tracked so that each frame moves the object
        /// only by the change, and so that Deactivate can remove what is left.
        /// </summary>
        public float gustOffset { get; private set; }
        
        public bool burning
        {
            get
            {
                return _burning;
            }
            set
            {
                // The tick chain is started or cancelled only when the value changes, so setting
                // true every frame does not stack BurnTick calls; the fire object is synced on
                // every call.
                if (_burning != value)
                {
                    if (value)
                    {
                        BurnTick();
                    }
                    else
                    {
                        while (IsInvoking("BurnTick"))
                        {
                            CancelInvoke("BurnTick");
                        }
                    }
                }

                _burning = value;

                // Safety check.
                if (fire != null)
                {
                    fire.SetActive(_burning);
                }
            }
        }
        
        public Electricity electricity
        {
            get
            {
                // Takes the Electricity component from electricityEffect on the first read and
                // then nulls that field. If the object has no such component, the field is kept
                // and the lookup repeats on the next read.
                bool deferred = ((_electricity == null) && (electricityEffect != null));

                if (deferred)
                {
                    Electricity foundElectricity = electricityEffect.GetComponent<Electricity>();
                    
                    if (foundElectricity != null)
                    {
                        _electricity = foundElectricity;
                        electricityEffect = null;
                    }
                }

                return _electricity;
            }
            set
            {
                _electricity = value;
            }
        }

        public Lanes lane           
        {
            get 
            {
                // When an Enemy component is present, the enemy's lane wins and overwrites the
                // stored value, so the setter only matters for objects without an Enemy.
                if (enemy != null)
                {
                    _lane = enemy.lane;
                }

                return _lane;
            }
            set
            {
                _lane = value;
            }
        }

        // This method tests for the electrified state of this game object.
        // The electrifying effect is transmitted via electricity arcs. As a
		// result, this method determines the state of the Electricity object
		// that has been linked to this game object in order to figure out
        // if the game object is being electrocuted.
        // The getter returns true if the game object is being electrocuted, and
		// it also applies the damage of the releasing object once upon the game
		// object being electrocuted.
        public bool electrified
        {
            get
            {
                bool stateShouldBeActive = false;
                
                if (electricity != null)
                {
                    stateShouldBeActive = electricity.gameObject.activeSelf;

                    if (stateShouldBeActive && (enemy != null) && !_electrified)
                    {
                        // Reading damage here consumes the effect's deferred Damage value, if one
                        // is set.
                        enemy.TakeDamage(electricity.damage, electricity.gameObject);
                    }
                }

                _electrified = stateShouldBeActive;
                return _electrified;
            }
        }
        
        public Enemy enemy
        {
            get
            {
                // While the object has no Enemy, the GetComponent lookup repeats on every read.
                if (_enemy == null)
                {
                    _enemy = gameObject.GetComponent<Enemy>();
                }

                return _enemy;
            }
            private set 
            {
                _enemy = value;
            }
        }
        
        public bool frozen
        {
            get 
            {
                return _frozen;
            }
            private set
            {
                _frozen = value;

                // Freezing hides every cold breath, shows the ice and clears unfrozen, while
                // unfreezing only hides the ice.
                if (_frozen)
                {
                    if (coldBreaths.Length > 0)
                    {
                        foreach (GameObject cb in coldBreaths)
                        {
                            cb.SetActive(false);
                        }
                    }
                    
                    if (ice != null)
                    {
                        ice.SetActive(true);
                    }

                    // Setting unfrozen to false does not touch frozen, so the two setters do not
                    // recurse.
                    unfrozen = false;
                }
                else if (ice != null)
                {
                    ice.SetActive(false);
                }
            }
        }
        
        public bool unfrozen
        {
            get
            {
                return _unfrozen;
            }
            set
            {
                _unfrozen = value;

                // A true value forces frozen off; this is how Unfreeze and StateCleanup end a
                // freeze.
                if (_unfrozen)
                {
                    frozen = false;
                }
            }
        }

		public Krunchy krunchy
        {
            get
            {
				return Krunchy.instance;
            }
        }
        
        public Piranha piranha
        {
            get
            {
				return Piranha.instance;
            }
        }
        
        private Panpan panpan
        {
            get
            {
                return Panpan.instance;
            }
        }

        void Update()
        {
            if (autonomousStateHandling)
            {
                DetermineStates();
            }

            if (autonomousMovement)
            {
                MovementBehaviour();
            }
        }

        /// <summary>
        /// A disabled object leaves the active list and sheds its lift.
        /// </summary>
        void OnDisable()
        {
            Deactivate();
        }

        void OnEnable()
        {
            // Blowfish and Volcano handling measure distance to Panpan, so without a Panpan
            // instance this component switches itself off.
            if (panpan == null)
            {
                enabled = false;
            }
        }

        void BlowfishStateHandling()
        {
            // Blowfish gust effect.
            
            if (gustIndex <= 1f)
            {
                gustIndex += Time.deltaTime / GUST_DURATION;
            }

            // While Blowfish is active and Panpan is in range, the gust is restarted every frame,
            // which keeps gustIndex near 0 and the push at full strength.
            if (Blowfish.Activated)
            {
                if ((panpan.transform.position - transform.position).magnitude <= Blowfish.Radius)
                {
                    StartGust();
                }
            }
        }

        /// <summary>
        /// Deals Volcano.DPS × 0.05 and schedules itself again after 0.05 s, so the damage per
        /// second equals DPS. The chain continues even without an enemy and ends only through
        /// CancelInvoke in the burning setter or in StateCleanup.
        /// </summary>
        void BurnTick()
        {
            if (enemy != null)
            {
                enemy.TakeDamage(Volcano.DPS * BURN_TICK_RATE);
            }

            Invoke("BurnTick", BURN_TICK_RATE);
        }

        void MochiStateHandling()
        {
            // Mochi freeze effect.

            if (Mochi.Activated)
            {
                // The per-frame chance is 1 − (1 − FreezeChance)^(deltaTime / Duration), so the
                // chance of at least one freeze over the whole Duration equals FreezeChance. With
                // a chance of 0.5, a duration of 10 s and 60 fps, the threshold is about 0.99885,
                // which gives about 0.12% per frame.
                if (UnityEngine.Random.value > Mathf.Pow(1f - Mochi.FreezeChance, 1f / (Mochi.Duration * (1f / Time.deltaTime))))
                {
                    Freeze();
                }
            }
            else // If Mochi isn't activated, then deactivate cold breaths.
            {
                foreach (GameObject cb in coldBreaths)
                {
                    cb.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Does nothing if the freeze has already ended.
        /// </summary>
        void Unfreeze()
        {
            if (frozen)
            {
                unfrozen = true;
            }
        }
        
        void VolcanoStateHandling()
        {
            // Evaluated every frame, and the burning setter acts only when the result changes.
            if (Volcano.Activated && ((panpan.transform.position - transform.position).magnitude <= Volcano.Radius))
            {
                burning = true;
            }
            else
            {
                burning = false;
            }
        }

        /// <summary>
        /// Each frame, the step length falls from Blowfish.Knockback + √2 at gustIndex 0 to 0 once
        /// gustIndex reaches 1; at 0.5 it is half of that sum. The angle points toward Panpan and
        /// the length is negated.
        /// </summary>
        void MovementBehaviourDueToBlowfish()
        {
            // Blowfish's gust pushback effect.
            transform.Translate(Mattf.DirectionVector(Mathf.Atan2(panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x), -1f * Mathf.Lerp(Blowfish.Knockback + Mathf.Pow(2, 0.5f), 0f, Mathf.Clamp01(gustIndex)), true));
            
            // Push the availability curve up by GUST_HEIGHT unit(s).
            Vector3 pos = transform.position;
            
            // Applies only the difference between the new and old offsets, so the total lift
            // always equals the curve value. For example, a change from 0.10 to 0.15 moves the
            // object up by 0.05.
            float temp = gustOffset;
            gustOffset = Mattf.EllipticCurve(GUST_HEIGHT, GUST_HEIGHT, gustIndex);
            
            transform.position = new Vector3(pos.x, pos.y + gustOffset - temp, pos.z);
        }

        void StateCleanup(bool deactivating = false)
        {
            // When deactivating, both states are cleared; otherwise a state is cleared only for
            // powerups this object is excluded from.
            if (deactivating || !AffectedBy(Mochi.PowerupType))
            {
                unfrozen = true;
            }

            if (deactivating || !AffectedBy(Volcano.PowerupType))
            {
                burning = false;

                // Cancels a leftover BurnTick even when burning was already false, since the
                // setter cancels only when the value changes.
                while (IsInvoking("BurnTick"))
                {
                    CancelInvoke("BurnTick");
                }
            }
        }

        public void Activate()
        {
            // Runs before the table is rebuilt. The deactivating flag makes it ignore the table,
            // so any freeze or burn from an earlier activation is cleared.
            StateCleanup(true);

            // The table is rebuilt on every activation, so changes to unaffectedBy take effect
            // only on the next Activate.
            for (int p = 0; p < affectedBy.Length; ++p) // p for power
            {
                affectedBy[p] = true;
            }

            foreach (AbilityType p in unaffectedBy)
            {
                affectedBy[(int)p] = false;
            }

            gustIndex = 1f;
            gustOffset = 0f;

            // A second Activate without a Deactivate in between keeps a single list entry and only
            // logs a message.
            if (!UnorderedActiveObjects.Contains(this))
            {
                UnorderedActiveObjects.Add(this);
            }
            else
            {
                print("DEBUG - PowerupInteraction:Activate\nWarning: " + gameObject.name + "'s " + typeof(PowerupInteraction).Name + 
                      " component tried to add itself to the UnorderedActiveObjects list more than once.\n" +
                      "The object will not be added.");
            }
        }

        public bool AffectedBy(Powerup powerup)
        {
            return AffectedBy(powerup.powerupType);
        }

        /// <summary>
        /// The integer value of powerupType must be below AbilityType.Max, or the array index is
        /// out of range.
        /// </summary>
        public bool AffectedBy(AbilityType powerupType)
        {
            return affectedBy[(int)powerupType];
        }

        public void Deactivate()
        {
            StateCleanup(true);

            // Moves the object back down by the remaining lift, so it returns to the height it had
            // before the gust.
            if (gustOffset > float.Epsilon)
            {
                // Shed the remaining gustOffset.
                Vector3 pos = transform.position;
                transform.position = new Vector3(pos.x, pos.y - gustOffset, pos.z);
            }

            gustIndex = 1f;
            gustOffset = 0f;
            
            UnorderedActiveObjects.Remove(this);
        }

        // This method determines the enemy's states, and is only used when autonomousStateHandling is true.

        public void DetermineStates()
        {
            if (enabled)
            {
                if (AffectedBy(Blowfish.PowerupType))
                {
                    BlowfishStateHandling();
                }
                
                if (AffectedBy(Mochi.PowerupType))
                {
                    MochiStateHandling();
                }
                
                if (AffectedBy(Volcano.PowerupType))
                {
                    VolcanoStateHandling();
                }
            }

            // Runs even when the component is disabled, so exclusions in affectedBy still clear
            // any stale freeze or burn.
            StateCleanup(false);
        }
        
        public void Freeze()
        {
            if (AffectedBy(Mochi.PowerupType))
            {
                frozen = true;
                // Each call schedules one more Unfreeze, five seconds later.
                Invoke("Unfreeze", FREEZE_DURATION);
            }
        }

        public bool Interact(Powerup powerup, GameObject interactingObject = null)
        {
            AbilityType p = powerup.powerupType; // abbreviation
			
			// True only while the component is enabled and the powerup's type is not excluded.
			if (enabled && AffectedBy(p))
            {
                return true;
            }
			
			return false;
        }

        public void LinkToPowerupEffect(PowerupEffect effect)
        {
            switch (effect.effectType)
            {
                case PowerupEffect.Types.Electricity:
                    // Links only when no Electricity is linked yet and the effect is either
                    // unclaimed or already claims this object.
                    if (electricity == null)
                    {
                        Electricity electricity = (Electricity)effect;

                        if ((electricity.powerupInteraction == null) || (electricity.powerupInteraction == this))
                        {
                            // The local variable hides the property, so this.electricity is needed
                            // to reach the setter.
                            this.electricity = electricity;
                        }
                    }
                    
                    break;
                case PowerupEffect.Types.Max:

                default:
                    break;
            }
        }

        // This method handles the object's movement behaviour.
        // When autonomousMovement is true, it makes the object move.
        
        public void MovementBehaviour()
        {
            // Only Blowfish moves the object here; the other powerups change state alone.
            if (enabled)
            {
                if (AffectedBy(Blowfish.PowerupType))
                {
                    MovementBehaviourDueToBlowfish();
                }
            }       
        }

        public void StartGust()
        {
            if (enabled && AffectedBy(Blowfish.PowerupType))
            {
                // Restarts the push and lift curve from its start.
                gustIndex = 0f;
                
                if (enemy != null)
                {
                    // The enemy stays paused for the gust plus the stun; with a StunDuration of 1,
                    // that is 1.5 s.
                    enemy.Pause(GUST_DURATION + Blowfish.StunDuration);
                }
            }
        }
    } // PowerupInteraction
}
