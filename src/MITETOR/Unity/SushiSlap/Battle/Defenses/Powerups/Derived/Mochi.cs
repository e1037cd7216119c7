/*
 * Tap-activated Mochi powerup that slows enemies and frosts the screen. Activation sets the shared
 * enemy speed factor for the rank, gives the frost material to the camera's blit component, shows
 * the cold floor and starts cold-breath particles on each active powerup interaction. Deactivate
 * reverses these, fading the floor out before hiding it. Update ramps the frost material's cutoff
 * up while active and down otherwise, so the screen effect eases in and out.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Mochi : ActivePowerup
    {
        private static int[]    COSTS             = new int[] { 3500, 5000, 6500, 8000, 9500, 00000 };
        /// <summary>
        /// Rank 0 keeps full speed and zero duration. Rank 3 slows enemies to 0.5 for 13 seconds
        /// with a freeze chance of 0.15, which this class only exposes.
        /// </summary>
        private static float[]  SPEED_PERCENTAGES = new float[] { 1.00f, 0.67f, 0.67f, 0.50f, 0.50f, 0.25f };
        private static float[]  FREEZE_CHANCES    = new float[] { 00f,   00f,   00f,   0.15f, 0.15f, 0.30f };
        private static float[]  COOLDOWNS         = new float[] { 16f,   16f,   16f,   16f,   16f,  16f  };
        private static float[]  DURATIONS         = new float[] { 00f,   10f,   13f,   13f,   16f,  16f  };

        private static GameObject _instance;

        public AnimationClip fadeOut;
        public Material frost;
        
        /// <summary>
        /// Upper bound of the frost cutoff; rampTime is the number of seconds taken to move between
        /// 0 and this bound.
        /// </summary>
        public float maxBlitIndex = 0.2f;
        public float rampTime = 1f;

        /// <summary>
        /// Current frost cutoff, kept between 0 and maxBlitIndex.
        /// </summary>
        private float blitIndex;
        private SimpleBlit _blitter;

        public static Mochi instance
        {
            get
            {
                return _instance == null ? null : _instance.GetComponent<Mochi>();
            }
        }

        public static bool Activated { get; private set; }

        public static AbilityType PowerupType
        {
            get
            {
                return AbilityType.Mochi;
            }
        }

        public static int Rank
        {
            get
            {
                return PowerupData.instance.GetRank(PowerupType);
            }
        }

        public static int Cost
        {
            get
            {
                    return COSTS[Rank];
            }
        }

        public static float SpeedPercentage
        {
            get
            {
                return SPEED_PERCENTAGES[Rank];
            }
        }

        public static float FreezeChance
        {
            get
            {
                return FREEZE_CHANCES[Rank];
            }
        }

        public static float Cooldown
        {
            get
            {
                return COOLDOWNS[Rank];
            }
        }

        public static float Duration
        {
            get
            {
                return DURATIONS[Rank];
            }
        }

        /// <summary>
        /// Looks up the blit component on the main camera once and caches it.
        /// </summary>
        private SimpleBlit blitter
        {
            get
            {
                if (_blitter == null)
                {
                    _blitter = Camera.main.gameObject.GetComponent<SimpleBlit>();
                }

                return _blitter;
            }
        }

        public override float cooldown
        {
            get
            {
                return Cooldown;
            }
        }

        public override float duration
        {
            get
            {
                return Duration;
            }
        }

        public override int rank
        {
            get
            {
                return Rank;
            }
        }

        protected override void Update()
        {
            base.Update();

            if (activated)
            {
                // With the defaults of 0.2 and 1, the cutoff rises by 0.2 per second and reaches
                // its maximum after one second; the clamp holds it there.
                blitIndex = Mathf.Clamp(blitIndex + Time.deltaTime * maxBlitIndex / rampTime, 0f, maxBlitIndex);
            }
            else
            {
                blitIndex = Mathf.Clamp(blitIndex - Time.deltaTime * maxBlitIndex / rampTime, 0f, maxBlitIndex);
            }

            // Written every frame, whether active or not, so the material always matches
            // blitIndex.
            frost.SetFloat("_Cutoff", blitIndex);
        }

        /// <summary>
        /// Hides the floor and zeroes the cutoff so the frost does not stay on screen once this
        /// component is disabled.
        /// </summary>
        private void OnDisable() 
        {
            if (visualEffectObject != null)
            {
                visualEffectObject.SetActive(false);
            }

            frost.SetFloat("_Cutoff", 0f);
        }

        // Coroutines / Helpers
        private void SetColdFloorInactive()
        {
            // Invoked after the fade-out clip's length, so the floor is hidden only after its
            // animation has played.
            visualEffectObject.SetActive(false);
        }

        // M410 APIs
        protected override void Activate()
        {
            if (!used)
            {
                // The speed factor is a static on Enemy, so it applies to every enemy at once;
                // Deactivate sets it back to 1.
                Enemy.MochiSpeedPercentage = SpeedPercentage;
                blitter.TransitionMaterial = frost;
                // Clears Fade Out before showing the floor, so the Animator plays the floor in
                // rather than out.
                visualEffectObject.GetComponent<Animator>().SetBool("Fade Out", false);
                visualEffectObject.SetActive(true);

                // Enemy APIs
                foreach (PowerupInteraction each in PowerupInteraction.UnorderedActiveObjects) 
                {
                    foreach (GameObject cold in each.coldBreaths)
                    {
                        cold.GetComponent<ParticleSystem>().Play();
                    }
                }

                Activated = true;
                base.Activate();
            }
        }

        protected override void Deactivate()
        {
            // Restores full enemy speed. The frost cutoff ramps down by itself in Update once
            // activated is false.
            Enemy.MochiSpeedPercentage = 1f;
            visualEffectObject.GetComponent<Animator>().SetBool("Fade Out", true);
            Invoke("SetColdFloorInactive", fadeOut.length);

            // Enemy APIs
            foreach (PowerupInteraction each in PowerupInteraction.UnorderedActiveObjects)
            {
                foreach (GameObject cold in each.coldBreaths)
                {
                    cold.GetComponent<ParticleSystem>().Stop();
                }
            }

            Activated = false;
            base.Deactivate();
        }

        // Unity API
        protected override void Start()
        {
            // Keeps the first instance as the singleton and destroys later ones.
            if (_instance == null)
            {
                _instance = gameObject;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            base.Start();
        }

        private void OnDestroy()
        {
            if (_instance == gameObject) _instance = null;
        }
    }
}
