/*
 * A stationary practice target for the battle tutorial: its initialization hooks and Update are
 * emptied, so it neither moves nor runs pooled setup, and it records where it stood at Start.
 * Being destroyed only schedules Respawn a second later and, before the tutorial finishes, puts it
 * back at that spot. A Tentacle hit plays the slapped animation and reports the slap to
 * TutorialManager. Respawn and Dismiss both cancel pending respawns before driving the animator
 * through SetAnimationState.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using System.Collections;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
    public class TutorialEnemy : Enemy
    {
        private TutorialManager tutorial { get { return TutorialManager.instance; } }

        private Vector3 tutorialPosition;

        protected override void ComponentInitializations() { }
        protected override void StateInitializations() { }
        public override void OnObjectInstantiation() { }
        public override void OnObjectReuse() { }
        protected override IEnumerator DeathAnimation() { yield break; }

        protected override void Start()
        {
            base.Start();
            powerupInteraction.Activate();

            tutorialPosition = transform.position;
        }

        protected override void Update() { }

        public override void DestroySelf(bool playerInitiated, bool playDeathAnimation)
        {
            Invoke("Respawn", 1);

            if (tutorial.stage < TutorialManager.TutorialStage.Finished)
            {
                transform.position = tutorialPosition;
            }
        }

        public override void TakeDamage(float amount, GameObject source = null)
        {
            // The base handler always receives an amount of 0, whatever was passed in.
            base.TakeDamage(0, source);
            if (source != null && source.CompareTag("Tentacle"))
            {
                StartCoroutine(SetAnimationState(true));

                if (tutorial != null)
                {
                    tutorial.ConfirmEndOfSlap(true);
                }
            }
        }

        public void Respawn()
        {
            gameObject.SetActive(true);
            collider.enabled = true;

            // Repeated until no Respawn call is pending, so one scheduled by an earlier
            // DestroySelf cannot fire afterwards.
            while (IsInvoking("Respawn"))
            {
                CancelInvoke("Respawn");
            }

            StartCoroutine(SetAnimationState(false, true));
        }

        public void Dismiss(bool deactivate = false)
        {
            while (IsInvoking("Respawn"))
            {
                CancelInvoke("Respawn");
            }

            StartCoroutine(SetAnimationState(true, false, deactivate));
        }

        private IEnumerator SetAnimationState(bool slapped = false, bool respawn = false, bool deactivate = false)
        {
            yield return new WaitForEndOfFrame();
            deathAnimator.SetBool("Slapped", slapped);
            deathAnimator.SetBool("Respawn", respawn);

            // The bools are held for about two frames' worth of time and then cleared, so the
            // animator sees them set only briefly.
            yield return new WaitForSeconds(Time.deltaTime * 2);
            yield return new WaitForEndOfFrame();

            deathAnimator.SetBool("Slapped", false);
            deathAnimator.SetBool("Respawn", false);

            if (deactivate)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
