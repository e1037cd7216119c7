/*
 * A short-lived chaser tied to a parent Geist: each frame it steps straight toward panpan, flips
 * to face its horizontal motion, and removes itself as soon as the parent's GameObject goes
 * inactive. Every way it can end funnels into DestroySelf: reaching panpan, being hit, or the
 * death coroutine. DestroySelf drops the parent link and calls Destroy() instead of the base
 * class's death handling. A hit from a Tentacle-tagged source also costs one sushi while any
 * remain.
 */
using MITETOR.Unity.Math;
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
    public class GeistClone : Enemy
    {
        public Geist geistParent { get; set; }

        protected override void Update()
        {
            MovementBehaviour();
            // Checked after moving, so the clone still takes its step on the frame the parent
            // disappears; with no parent set, this check never removes it.
            if (geistParent != null && !geistParent.gameObject.activeSelf)
            {
                geistParent = null;
                DestroySelf(false, false);
            }
        }

        protected override void MovementBehaviour()
        {
            if (gameObject.activeSelf && !paused)
            {
                float oldX = transform.position.x;
                transform.Translate(Mattf.DirectionVector(Mathf.Atan2(panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x), Enemy.SpeedUnit * SpeedPercentage, true));
                float newSign = Mattf.Sign(transform.position.x - oldX);
                if (Mathf.Abs(newSign) > float.Epsilon && Mattf.Sign(transform.localScale.x) != newSign)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1f, transform.localScale.y, transform.localScale.z);
                }
            }
        }

        public override void DestroySelf(bool playerInitiated, bool playDeathAnimation = true)
        {
            geistParent = null;
            Destroy();
        }

        public override void PanpanReached()
        {
            DestroySelf(false, false);
        }

        public override void TakeDamage(float amount, GameObject source = null)
        {
            if (source != null && source.CompareTag("Tentacle") && (sushiManager.sushi > 0))
            {
                sushiManager.RemoveSushi(1);
            }
            DestroySelf(true, false);
        }

        protected override System.Collections.IEnumerator DeathAnimation()
        {
            DestroySelf(true, false);
            yield break;
        }

        public override System.Collections.IEnumerator Flash(int flashFrames = DEFAULT_FLASH_FRAMES, float flashFrameLength = DEFAULT_FLASH_FRAME_LENGTH) { yield break; }
    }
}
