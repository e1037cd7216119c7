/*
 * Moves a Shifter toward panpan and, from its distance, raises a speed percentage shared by all
 * enemies through the static Enemy.ShifterSpeedPercentage. Live Shifters are tracked in the static
 * UnorderedActiveObjects list: OnObjectReuse adds one and DestroySelf removes it. When the list
 * empties, the shared percentage drops back to 1. Between those points the value can only rise,
 * because each Shifter writes its contribution only when it beats the current value.
 */
using MITETOR.Unity.Math;
using MITETOR.Unity.SushiSlap.GameManagement;
using System.Collections.Generic;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
    public class Shifter : Enemy
    {
        public static List<Shifter> UnorderedActiveObjects = new List<Shifter>();

        public const float OuterRadius = 7.5f;
        public const float InnerRadius = 1.5f;
        public const float MaxSpeed = 3;

        protected override void MovementBehaviour()
        {
            if (gameObject.activeSelf && !paused)
            {
                float oldX = transform.position.x;

                // With an enabled powerup interaction, the enemy takes its normal step and then
                // hands control to the interaction; leaving is false in this branch, so the boost
                // factor is 1.
                if (!leaving && powerupInteraction != null && powerupInteraction.enabled)
                {
                    transform.Translate(Mattf.DirectionVector(Mathf.Atan2(panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x), speed * Enemy.SpeedUnit * Enemy.MochiSpeedPercentage * spawner.enemySpeedMultiplier * (leaving ? LEAVING_SPEED_BOOST : 1), true));
                    powerupInteraction.MovementBehaviour();
                }
                else
                {
                    transform.Translate(Mattf.DirectionVector(Mathf.Atan2(panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x), speed * Enemy.SpeedUnit * Enemy.MochiSpeedPercentage * spawner.enemySpeedMultiplier * (leaving ? LEAVING_SPEED_BOOST : 1), true));

                    if (leaving && (panpan.transform.position - transform.position).magnitude >= LEAVING_DISTANCE)
                    {
                        DestroySelf(false, false);
                    }
                }

                float newSign = Mattf.Sign(transform.position.x - oldX);

                // Flips the sprite only when the movement sign is nonzero and disagrees with the
                // facing given by the sign of localScale.x.
                if (Mathf.Abs(newSign) > float.Epsilon && Mattf.Sign(transform.localScale.x) != newSign)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                }

                float max = 0;
                float d = (transform.position - panpan.transform.position).magnitude;

                if (d < Shifter.OuterRadius)
                {
                    if (d > Shifter.InnerRadius)
                    {
                        // Linear falloff between the radii: at d = 4.5 the factor is 1 - (3 / 6) =
                        // 0.5, giving 1.5; d at or below 1.5 gives the full 3, and 7.5 or more
                        // leaves max at 0.
                        max = Shifter.MaxSpeed * (1 - (d - Shifter.InnerRadius) / (Shifter.OuterRadius - Shifter.InnerRadius));
                    }
                    else
                    {
                        max = Shifter.MaxSpeed;
                    }
                }

                if (max > Enemy.ShifterSpeedPercentage)
                {
                    Enemy.ShifterSpeedPercentage = max;
                }
            }
        }

        public override void DestroySelf(bool playerInitiated, bool playDeathAnimation = false)
        {
            if (UnorderedActiveObjects.Remove(this))
            {
                print("DEBUG - Shifter:DestroySelf\nMessage: Shifter object was removed successfully.");
            }

            // The count is checked even when Remove found nothing, so destroying an unlisted
            // Shifter still resets the shared percentage if no others are listed.
            if (UnorderedActiveObjects.Count < 1)
            {
                Enemy.ShifterSpeedPercentage = 1;
            }
            base.DestroySelf(playerInitiated, playDeathAnimation);
        }

        public override void OnObjectReuse()
        {
            base.OnObjectReuse();
            if (!UnorderedActiveObjects.Contains(this))
            {
                UnorderedActiveObjects.Add(this);
            }
            else
            {
                print("DEBUG - Shifter:OnObjectReuse\nWarning: " + gameObject.name + "'s Shifter component tried to add itself to the UnorderedActiveObjects list more than once.\nThe object will not be added.");
            }
        }
    }
}
