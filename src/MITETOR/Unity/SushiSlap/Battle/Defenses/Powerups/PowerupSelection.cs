/*
 * A selector plate for one player powerup slot, either left or right. It shows one child image per
 * choice. Change cycles through the choices, skipping the other slot's choice and any powerup
 * whose rank is 0 or below. OnEnable loads the slot's saved choice. When the plate is disabled
 * while the selection manager is leaving, the choice is written to PowerupData and the save data,
 * and the chosen prefab is spawned at the plate's starting position. The nested PowerupType wraps
 * an enum with wrapping ++ and -- operators and converts to AbilityType.
 */
using System;

using UnityEngine;

using MITETOR.Unity.SushiSlap.GameManagement;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public class PowerupSelection : MonoBehaviour
    {
        [SerializeField]
        private string powerupPath = "Powerups", powerupSelectionPath = "Powerups/Selection";
        [SerializeField]
        private Transform worldCanvas;

        public class PowerupType
        {
            public PowerupType(AbilityType ptype)
            {
                // Only the five named abilities map across; any other AbilityType becomes None.
                switch (ptype)
                {
                    case AbilityType.Blowfish:
                        value = Values.Blowfish;
                        break;

                    case AbilityType.Krunchy:
                        value = Values.Krunchy;
                        break;

                    case AbilityType.Mochi:
                        value = Values.Mochi;
                        break;

                    case AbilityType.SushiMaker:
                        value = Values.SushiMaker;
                        break;

                    case AbilityType.Volcano:
                        value = Values.Volcano;
                        break;

                    default:
                        value = Values.None;
                        break;
                }
            }

            public PowerupType()
                : this(AbilityType.None)
            { }

            public enum Values
            {
                None,

                Blowfish,
                Krunchy,
                Mochi,
                SushiMaker,
                Volcano,
            }

            /// <summary>
            /// A shared instance: since ++ and -- change their operand in place, stepping a field
            /// that still holds this object would change none itself.
            /// </summary>
            static public readonly PowerupType none = new PowerupType();

            static public int MaxIndex
            {
                get
                {
                    return (int)MaxValue;
                }
            }

            static public Values MaxValue
            {
                get
                {
                    return PowerupType.Values.Volcano;
                }
            }

            static public Values MinValue
            {
                get
                {
                    return PowerupType.Values.None;
                }
            }

            static public PowerupType operator ++(PowerupType p)
            {
                // Wraps from the last value back to None; Volcano (5) + 1 = 6 is above MaxIndex,
                // so the result is None.
                int pindex = (int)(1 + p.value);

                if (pindex > MaxIndex)
                {
                    p.value = MinValue;
                }
                else
                {
                    p.value = (Values)(pindex);
                }

                // Returns the same object it changed, so ++powerupType still passes through the
                // property setter, which swaps the displayed image.
                return p;
            }

            static public PowerupType operator --(PowerupType p)
            {
                // Wraps from None (0) back to Volcano, because 0 − 1 falls below zero.
                int pindex = ((int)(p.value) - 1);
                
                if (pindex < 0)
                {
                    p.value = MaxValue;
                }
                else
                {
                    p.value = (Values)(pindex);
                }

                return p;
            }

            /// <summary>
            /// Compares positions in the Values enum, with None as the lowest.
            /// </summary>
            static public bool operator <(PowerupType p1, PowerupType p2)
            {
                return (p1.value < p2.value);
            }

            static public bool operator >(PowerupType p1, PowerupType p2)
            {
                return (p1.value > p2.value);
            }

            static public bool operator <=(PowerupType p1, PowerupType p2)
            {
                return (p1.value <= p2.value);
            }

            static public bool operator >=(PowerupType p1, PowerupType p2)
            {
                return (p1.value >= p2.value);
            }

            static public explicit operator AbilityType(PowerupType p)
            {
                AbilityType a = AbilityType.None;

                // The reverse of the constructor's mapping; None falls through to
                // AbilityType.None.
                switch (p.value)
                {
                    case Values.Blowfish:
                        a = AbilityType.Blowfish;
                        break;

                    case Values.Krunchy:
                        a = AbilityType.Krunchy;
                        break;

                    case Values.Mochi:
                        a = AbilityType.Mochi;
                        break;

                    case Values.SushiMaker:
                        a = AbilityType.SushiMaker;
                        break;

                    case Values.Volcano:
                        a = AbilityType.Volcano;
                        break;
                }

                return a;
            }

            public Values value { get; set; }

            public override string ToString()
            {
                return value.ToString();
            }

            /// <summary>
            /// Compares values, since == is not overloaded and would compare references.
            /// </summary>
            public bool Equivalent(PowerupType other)
            {
                return (value == other.value);
            }
        }

        private PowerupType _powerupType = PowerupType.none;
        public PowerupType powerupType
        {
            get
            {
                // Keeps the serialized mirror field in step for display.
                readonlyPowerupType = (AbilityType)_powerupType;
                return _powerupType;
            }
            private set
            {
                _powerupType = value;
                readonlyPowerupType = (AbilityType)_powerupType;

                // Hides the previous choice's image before showing the new one.
                if (image != null)
                {
                    image.SetActive(false);
                }

                // Picks the child whose index equals the AbilityType's integer value, so the
                // children must be ordered the same way as AbilityType.
                image = transform.GetChild((int)readonlyPowerupType).gameObject;
                image.SetActive(true);
            }
        }
        [SerializeField]
        private AbilityType readonlyPowerupType = AbilityType.None;

        private Vector3 spawningPosition;
        private GameObject image;
        [SerializeField]
        private PowerupSelectionManager selectionManager;
        [SerializeField]
        private Side side;
        [SerializeField]
        private PowerupSelection other;

        private bool quitting = false;

        private enum Side
        {
            Left,
            Right
        }

        void Awake()
        {
            // Remembered so that the powerup is spawned at the plate's starting position even
            // after the plate has moved.
            spawningPosition = transform.position;
        }

        void Update()
        {
            if (image != null)
            {
                image.transform.position = transform.position;
            }
        }

        void OnEnable()
        {
            // playerPowerups is indexed by side: Left is 0 and Right is 1.
            powerupType = new PowerupType(PowerupData.instance.playerPowerups[(int)side]);
        }

        void OnApplicationQuit()
        {
            // OnApplicationQuit runs before objects are disabled at shutdown, so this flag keeps
            // OnDisable from saving or spawning during a quit.
            quitting = true;
        }

        void OnDisable()
        {
            // Runs before the quit check, so image must have been set by OnEnable by this point.
            image.SetActive(false);

            if (quitting)
            {
                return;
            }

            // The choice is committed only after the manager has started its leaving sequence;
            // other disables leave the stored data unchanged.
            if (selectionManager.leaving)
            {
                PowerupData.instance.playerPowerups[(int)side] = (AbilityType)(powerupType);
                
                if (side == Side.Left)
                {
                    GamePersistenceUtil.currentGameData.leftPowerup = (AbilityType)(powerupType);
                }
                else
                {
                    GamePersistenceUtil.currentGameData.rightPowerup = (AbilityType)(powerupType);
                }

                try
                {
                    GamePersistenceUtil.SaveGame();
                }
                catch (Exception e)
                {
                    Devlog.Append("Error encountered when saving left and right poweru types...");
                    Devlog.Append(e.Message);

                    // The exception is passed on after logging, so no powerup is spawned when
                    // saving fails.
                    throw e;
                }

                // None spawns nothing. Otherwise the prefab path is the folder plus the enum name,
                // for example "Powerups/Mochi".
                if (((AbilityType)powerupType) != AbilityType.None)
                {
                    GameObject spawnedPowerup =
                        Instantiate(Resources.Load<GameObject>(powerupPath + "/" + powerupType.ToString()),
                                    spawningPosition,
                                    Quaternion.identity);
                    // SetParent keeps the world position by default, so the powerup stays at the
                    // spawning position.
                    spawnedPowerup.transform.SetParent(worldCanvas);
                }
            }
        }

        /// <summary>
        /// The inner loop steps past the other slot's choice. None is never skipped, so both slots
        /// can be None. The outer loop keeps stepping while the choice has a rank of 0 or below,
        /// and because None ends both loops, they always finish. For example, starting at None with
        /// the other slot on Blowfish, Krunchy at rank 0 and Mochi at rank 2, stepping up passes
        /// Blowfish and Krunchy and stops at Mochi.
        /// </summary>
        public void Change(bool up = true)
        {
            if (up)
            {
                do
                {
                    do
                    {
                        ++powerupType;
                    } while ((powerupType > PowerupType.none) && (powerupType.Equivalent(other.powerupType)));

                } while (!powerupType.Equivalent(PowerupType.none) && // none should behave normally, yo.
                           (PowerupData.instance.GetRank((AbilityType)(powerupType)) <= // only allow higher-ranked selections
                            0));                                                   // in general
            }
            else
            {
                do
                {
                    do
                    {
                        --powerupType;
                    } while ((powerupType > PowerupType.none) && (powerupType.Equivalent(other.powerupType)));

                } while (!powerupType.Equivalent(PowerupType.none) && // none should behave normally, yo.
                           (PowerupData.instance.GetRank((AbilityType)(powerupType)) <= // only allow higher-ranked selections
                            0));                                                   // in general
            }
        }
    } // PowerupSelection
}
