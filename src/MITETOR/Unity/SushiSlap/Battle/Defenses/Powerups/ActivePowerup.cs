/*
 * Base class for powerups the player taps to use. A touch calls Activate when the powerup is not
 * used. Activate marks it used and ends it after duration, and Deactivate resets timeLeft to the
 * cooldown and schedules Reusable after cooldown seconds. Update counts timeLeft down to fill the
 * cooldown image. Setting used also switches the Animator's Used flag at the end of the frame.
 */
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public abstract class ActivePowerup : Powerup
    {
        // Script References
        protected Image _cooldownGraphic;
        protected SushiManager sushiManager
        {
            get
            {
                return SushiManager.instance;
            }
        }
        protected Image cooldownGraphic
        {
            get
            {
                if (_cooldownGraphic == null)
                {
                    _cooldownGraphic = image.GetComponent<Image>();
                }

                return _cooldownGraphic;
            }
        }

        // Variables
        protected float _timeLeft;
        protected bool _used;

        public bool paused { get; protected set; }
        public abstract float cooldown { get; }
        public abstract float duration { get; }
        /// <summary>
        /// Setting clamps tiny values to 0 and updates the fill. With cooldown 16 and 4 seconds
        /// left, fillAmount is 1 - 4/16 = 0.75.
        /// </summary>
        public virtual float timeLeft
        {
            get
            {
                return _timeLeft;
            }
            protected set
            {
                _timeLeft = value;

                if (_timeLeft <= float.Epsilon) _timeLeft = 0;
                cooldownGraphic.fillAmount = 1 - (_timeLeft / cooldown);
            }
        }
        public virtual bool used
        {
            get
            {
                return _used;
            }
            protected set
            {
                _used = value;
                StartCoroutine(ChangeAnimatorState(_used));
            }
        }

        // M410 APIs
        protected virtual void Activate()
        {
            while (IsInvoking("Activate")) CancelInvoke("Activate");

            // Any pending BeginActivation call was cancelled just above, so it cannot fire again
            // after this one.
            activated = true;
            used = true;

            // A positive, finite duration ends through a scheduled Deactivate, and an infinite one
            // stays active until ForceDeactivation. Zero deactivates at once, so an instant
            // powerup goes straight to cooldown; a negative duration leaves it active.
            if (duration > float.Epsilon)
            {
                if (duration < float.PositiveInfinity)
                {
                    Invoke("Deactivate", duration);
                }
            }
            else if (duration >= 0)
            {
                Deactivate();
            }
        }

        protected virtual void Deactivate()
        {
            while (IsInvoking("Deactivate")) CancelInvoke("Deactivate");

            // The cooldown starts here: the fill empties, and Reusable clears used after cooldown
            // seconds, separately from the Update countdown.
            activated = false;
            timeLeft = cooldown;
            Invoke("Reusable", cooldown);
        }

        protected virtual void Reusable()
        {
            used = false;
        }

        /// <summary>
        /// Delays Activate by the given seconds. Activate cancels any duplicates still pending when
        /// it runs.
        /// </summary>
        public virtual void BeginActivation(float seconds = 0)
        {
            Invoke("Activate", seconds);
        }

        public virtual void ForceDeactivation()
        {
            if (activated) Deactivate();
        }

        // Helper Methods / Coroutines
        protected virtual IEnumerator ChangeAnimatorState(bool value)
        {
            // Waits until the end of the frame before looking up the Animator on image, and does
            // nothing if there is none.
            yield return new WaitForEndOfFrame();
            Animator animator = image.GetComponent<Animator>();

            if (animator != null)
                animator.SetBool("Used", value);
        }

        // Touch Interaction
        public override void RegisterTouch(int fingerId)
        {
            base.RegisterTouch(fingerId);

            // Touches are ignored while used, so the cooldown must end before the next activation.
            if (!used)
            {
                Activate();
                StartCoroutine(ChangeAnimatorState(true));
            }
        }

        // Unity API
        protected override void Start()
        {
            base.Start();
            timeLeft = 0;
        }

        protected virtual void Update()
        {
            // The countdown only feeds the fill image here, and it stops while paused.
            if (!paused && timeLeft > float.Epsilon)
            {
                timeLeft -= Time.deltaTime;
                if (timeLeft <= float.Epsilon) timeLeft = 0;
            }
        }
    }
}
