/*
 * Drives a draggable hook that catches enemies. Activate slides it from its starting point to
 * restPoint, and a touch then arms it so it follows the finger. When the touch is canceled it
 * stays armed for a short grace period. An enemy that enters while the hook is armed is pinned to
 * it. The hook hauls the enemy back to catchPoint, destroys it and scores, then waits out the
 * cooldown before returning to restPoint. The two hooks share the static finger table, so each can
 * see which finger the other holds.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using MITETOR.Unity.SushiSlap.Breakdown;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses
{
    [RequireComponent(typeof(Collider2D))]
    public class Hook : TouchInteractable
    {
        public const float COOLDOWN = 10.0f;
        public const float ENTRY_TIME = 0.25f;
        public const float GRACE_PERIOD = 0.1f;
        public const float TRAVEL_TIME = 0.2f;

        /// <summary>
        /// One slot per hook index holding the finger currently dragging that hook, or -1 when
        /// there is none. It is shared by every Hook instance, so index must be 0 or 1.
        /// </summary>
        public static int[] UsedFinderIds = new int[2];

        public int index = 0;

        public bool armed { get; private set; }

        /// <summary>
        /// Set in Start to the hook's starting position. The entry slide starts here, and a caught
        /// enemy is hauled back here.
        /// </summary>
        public Vector3 catchPoint { get; private set; }

        public bool entered { get; private set; }

        public Enemy dummy;
        public Transform restPoint;

        /// <summary>
        /// Progress from 0 to 1, shared by the entry slide and the travel slide. Each step that
        /// starts a slide resets it to 0.
        /// </summary>
        private float lerpIndex;
        private Enemy target;
        /// <summary>
        /// Where the current travel slide begins. Disarm, Retract and CooldownOver each store the
        /// hook's current position here.
        /// </summary>
        private Vector3 retractPoint = Vector3.zero;
        private bool active;

        private Collider2D _collider;

        private Collider2D collider
        {
            get
            {
                if (_collider == null)
                {
                    _collider = gameObject.GetComponent<Collider2D>();
                }

                return _collider;
            }
        }

        // Script References
        private TutorialManager tutorial
        {
            get
            {
                return TutorialManager.instance;
            }
        }

        // Unit Cooldown
        public float cooldown
        {
            get 
            {
                return Hook.COOLDOWN;
            }
        }

        /// <summary>
        /// Bigeye, Jaws and Walrus enemies can never be caught; all other types can.
        /// </summary>
        public static bool EnemyCanBeHooked(Enemy enemy)
        {
            return !(enemy.enemyType == EnemyType.Bigeye || enemy.enemyType == EnemyType.Jaws || enemy.enemyType == EnemyType.Walrus);
        }

        protected override void Start()
        {
            base.Start();
            catchPoint = transform.position;
        }

        void Update()
        {
            // Lowers the finger id until it indexes an existing touch. With no touches at all it
            // falls to -1, which later steps treat as no finger.
            int fingerId = this.fingerId;
            while (fingerId >= Input.touches.Length) fingerId--;

            // TouchHandling runs first because it may release the finger, and MovementBehaviour
            // has to see that release in the same frame.
            TouchHandling(fingerId);
            MovementBehaviour(fingerId);
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.CompareTag("Enemy"))
            {
                Enemy enemy = col.gameObject.GetComponent<Enemy>();

                if (armed && EnemyCanBeHooked(enemy))
                {
                    // Disabling the enemy's collider stops it triggering again while it hangs on
                    // the hook. The infinite pause holds it still until it is destroyed.
                    col.enabled                 = false;
                    enemy.Pause(float.PositiveInfinity);

                    Retract(enemy);

                    // With COOLDOWN at 10, the delay is one frame's deltaTime plus 10 - 0.2 = 9.8
                    // seconds. The extra second is added only when cooldown is 1 or less, and the
                    // second term never drops below TRAVEL_TIME.
                    Invoke
                    (
                        "CooldownOver", 
                        (Time.deltaTime + (cooldown > 1 ? 0 : 1f)) + ((cooldown - Hook.TRAVEL_TIME) > Hook.TRAVEL_TIME ? (cooldown - Hook.TRAVEL_TIME) : Hook.TRAVEL_TIME)
                    );
                }
            }
        }

        /// <summary>
        /// Runs once the hook reaches catchPoint with a live enemy. It removes the enemy, records
        /// the score and challenge progress, and notifies the tutorial if there is one.
        /// </summary>
        void DestroyTarget()
        {
            target.DestroySelf(true, false);

            // Score API
            BreakdownData.instance.AddScore(ActionTypes.HookedEnemy);

            ChallengeTracker.instance.scorpion.Increment();
            // Swapping in dummy keeps target non-null, so the hook rests at catchPoint until
            // CooldownOver clears it. It also means the destroy check in MovementBehaviour cannot
            // fire twice.
            target = dummy;

            if (tutorial != null)
            {
                tutorial.ConfirmEndOfHook();    
            }
        }

        /// <summary>
        /// Invoked GRACE_PERIOD after a release. Until then the hook stays armed with its collider
        /// on, so it can still catch an enemy it was dropped onto.
        /// </summary>
        private void Disarm()
        {
            armed = false;
            collider.enabled = false;
            lerpIndex = 0;
            retractPoint = transform.position;
        }

        private void MovementBehaviour(int fingerId)
        {
            // TouchHandling may have reset this.fingerId after Update copied it, so the local copy
            // is dropped to -1 as well.
            if (this.fingerId == -1) fingerId = -1;

            if (entered)
            {
                if (!armed)
                {
                    if (lerpIndex < 1f)
                    {
                        lerpIndex += Time.deltaTime / Hook.TRAVEL_TIME;
                        // With a target, the hook hauls toward catchPoint; with none (after
                        // CooldownOver), it returns to restPoint. At a TRAVEL_TIME of 0.2 the trip
                        // takes about 0.2 seconds.
                        transform.position = Vector3.Lerp(retractPoint, target == null ? restPoint.position : catchPoint, lerpIndex);
                    }
                    else
                    {
                        collider.enabled = true;
                        lerpIndex = 1f;
                        transform.position = target == null ? restPoint.position : catchPoint;

                        if (target != null && target != dummy && target.gameObject.activeSelf)
                        {
                            DestroyTarget();
                        }
                    }
                }
                else if (fingerId > -1)
                {
                    // Only moved touches reposition the hook, and the converted point's z is
                    // replaced with 0.
                    if (Input.GetTouch(fingerId).phase == TouchPhase.Moved)
                    {
                        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(fingerId).position);
                        transform.position = new Vector3(worldPoint.x, worldPoint.y, 0);
                    }
                }

                // A caught enemy is moved with the hook every frame; the dummy is never moved.
                if (target != null && target != dummy) target.transform.position = transform.position;
            }
            else if (active)
            {
                // Entry slide from catchPoint to restPoint over ENTRY_TIME. When it completes,
                // entered becomes true and later frames take the entered branch above.
                if (lerpIndex < 1f)
                {
                    lerpIndex += Time.deltaTime / Hook.ENTRY_TIME;
                    transform.position = Vector3.Lerp(catchPoint, restPoint.position, lerpIndex);
                }
                else
                {
                    collider.enabled = true;
                    entered = true;
                    lerpIndex = 1f;
                    transform.position = restPoint.position;
                }
            }
        }

        /// <summary>
        /// Starts hauling the given target back. It cancels any pending grace-period Disarm, frees
        /// this hook's finger and table slot, and restarts the travel slide from the current
        /// position.
        /// </summary>
        private void Retract(Enemy target)
        {
            while (IsInvoking("Disarm")) CancelInvoke("Disarm");

            armed = false;
            this.fingerId = -1;
            lerpIndex = 0f;
            retractPoint = transform.position;
            Hook.UsedFinderIds[index] = -1;
            this.target = target;
        }

        private int SushiFromEnemy(EnemyType enemyType)
        {
            return 0;
        }

        private void TouchHandling(int fingerId)
        {
            if (fingerId > -1)
            {
                // A restart means the finger reported here differs from the one this hook
                // registered, and it is the finger recorded for the other hook.
                bool restartDetected = fingerId != this.fingerId && Hook.UsedFinderIds[(index + 1) % 2] == fingerId;

                if (restartDetected || Input.GetTouch(fingerId).phase == TouchPhase.Canceled)
                {
                    collider.enabled = true;
                    this.fingerId = -1;
                    Hook.UsedFinderIds[index] = -1;

                    // The collider is turned on now and Disarm turns it off GRACE_PERIOD later,
                    // which opens a short window for a catch.
                    Invoke("Disarm", Hook.GRACE_PERIOD);
                }
            }
        }

        /// <summary>
        /// Only the first call has an effect. It starts the entry slide, which MovementBehaviour
        /// advances each frame.
        /// </summary>
        public void Activate()
        {
            if (!active)
            {
                active = true;
                entered = false;
                lerpIndex = 0;
            }
        }

        /// <summary>
        /// Invoked after a catch. Clearing target sends the hook from wherever it is back to
        /// restPoint.
        /// </summary>
        public void CooldownOver()
        {
            if (active)
            {
                lerpIndex = 0f;
                retractPoint = transform.position;
                target = null;
            }
        }

        /// <summary>
        /// Hauls the hook to catchPoint with no real enemy. Dummy is never destroyed and no
        /// CooldownOver is scheduled, so the hook stays there until CooldownOver is called.
        /// </summary>
        public void ForceRetract()
        {
            Retract(dummy);
        }

        /// <summary>
        /// Arms the hook and records the finger in the shared table so the other hook can detect
        /// it. The collider stays off while dragging and comes back on only on release or at the
        /// end of a slide.
        /// </summary>
        public override void RegisterTouch(int fingerId)
        {
            base.RegisterTouch(fingerId);

            armed = true;
            collider.enabled = false;
            Hook.UsedFinderIds[index] = fingerId;
        }
    }
}
