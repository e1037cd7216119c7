/*
 * Chain lightning attached to a PowerupInteraction. When its object is enabled, it gathers the
 * other active PowerupInteraction objects that have their own Electricity within
 * Kraken.CleaveRadius. It hands each of them damage and a share of the remaining arcs, then
 * enables their effect objects, whose OnEnable repeats the process. Damage and Interaction are
 * one-shot inputs that the matching properties take over on first read.
 */
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Collections;


using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Effects
{
    [RequireComponent(typeof(Collider2D))]
    public class Electricity : PowerupEffect
    {
        static public Types EffectType
        {
            get
            {
                return Types.Electricity;
            }
        }

        override public Types effectType
        {
            get
            {
                return EffectType;
            }
        }

        public int arcs;
        /// <summary>
        /// Keyed by distance; it is filled and emptied within a single OnEnable.
        /// </summary>
        private BinaryHeap<float, PowerupInteraction> targets = new BinaryHeap<float, PowerupInteraction>(false);

        public float Damage;
        public float damage
        {
            get
            {
                // A positive Damage is returned once and reset to zero, so every later read
                // returns Kraken.CleaveDamage until a new value is set.
                bool deferred = (Damage > float.Epsilon);

                if (deferred)
                {
                    float damageToDeal = Damage;
                    Damage = 0f;

                    return damageToDeal;
                }
                else
                {
                    return Kraken.CleaveDamage;
                }

            }
            set
            {
                Damage = value;
            }
        }

        public PowerupInteraction Interaction;
        private PowerupInteraction _powerupInteraction = null;
        public PowerupInteraction powerupInteraction
        {
            get
            {
                // Moves the public Interaction field into the private one on the first read, after
                // which the field stays null.
                bool deferred = (_powerupInteraction == null) && (Interaction != null);

                if (deferred)
                {
                    _powerupInteraction = Interaction;
                    Interaction = null;
                }

                return _powerupInteraction;
            }
            set
            {
                // Releases the old interaction's link only when that link points back to this
                // effect, so a link held by another effect is left alone.
                if (_powerupInteraction != null && _powerupInteraction.electricity == this)
                {
                    _powerupInteraction.electricity = null;
                }

                _powerupInteraction = value;
            }
        }

        void OnEnable()
        {
            if (powerupInteraction != null)
            {
                // Reading electrified can itself deal damage to the linked enemy, as that property
                // describes.
                if (!powerupInteraction.electrified) // i.e, the powerupInteraction object is in an inactive game object
                {
                    print("DEBUG - Electricity:OnEnable\nWarning: Electricity was enabled, but its PowerupInteraction module reads an inactive GameObject.\nElectricity may not work as intended.");
                }
                else
                {
                    foreach (PowerupInteraction pi in PowerupInteraction.UnorderedActiveObjects)
                    {
                        if (pi != powerupInteraction)
                        {
                            float dist = (transform.position - pi.transform.position).magnitude;

                            if ((pi.electricity != null) && (dist <= Kraken.CleaveRadius))
                            {
                                targets.Push(dist, pi);
                            }
                        }
                    }

                    // These are the arcs to pass on. With arcs 3 and 2 targets this is 1, so the
                    // first popped target gets arcs = 1 and the second keeps its own value. With
                    // more targets than arcs, nothing is passed on.
                    int remainingArcs = ((targets.count > arcs) ? (0) : (arcs - targets.count));
                    while (arcs > 0 && targets.count > 0)
                    {
                        PowerupInteraction target = targets.Pop().Value;

                        if (remainingArcs > 0)
                        {
                            target.electricity.arcs = remainingArcs;
                            --remainingArcs;
                        }

                        // Reading damage consumes any deferred Damage, so at most the first target
                        // in this loop receives it; the others get Kraken.CleaveDamage.
                        target.electricity.damage = damage;

                        // Enabling the target runs its OnEnable, which continues the chain from
                        // there.
                        target.electricity.gameObject.SetActive(true);

                        // Spends this effect's own arcs, so a later enable has fewer left to give.
                        --arcs;
                    }

                    // Drops the targets left over when arcs ran out, so the next enable starts
                    // with an empty heap.
                    targets.Clear();
                }
            }
        }
    }
}
