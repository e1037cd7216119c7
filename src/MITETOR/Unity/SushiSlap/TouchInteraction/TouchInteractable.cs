/*
 * A pooled object with a 2D collider that reacts to a touch by recording the finger id and briefly
 * scaling itself up. Expand sets the scale to 1.1 times the stored original and schedules Shrink
 * after 0.1 seconds, cancelling any pending Shrink first so that repeated taps restart the timer.
 * Shrink restores the original scale.
 */
using UnityEngine;
using MITETOR.Unity.Pooling;

namespace MITETOR.Unity.SushiSlap.TouchInteraction
{
    [RequireComponent(typeof(Collider2D))]
    public class TouchInteractable : MITETOR.Unity.Pooling.PoolObject
    {
        public const float TouchInflation = 1.1f;
        public const float TouchInflationDuration = 0.1f;

        protected int fingerId = -1;

        protected Vector3 localScaleOrigin = Vector3.zero;
        protected virtual void Start() => localScaleOrigin = this.transform.localScale;

        protected virtual void Expand()
        {
            while(this.IsInvoking("Shrink"))
            {
                this.CancelInvoke("Shrink");
            }

            // A zero origin means none was stored yet, as when a touch comes before Start; for
            // example, an origin of (1,1,1) expands to (1.1,1.1,1.1).
            if(this.localScaleOrigin == Vector3.zero)
            {
                this.localScaleOrigin = this.transform.localScale;
            }
            this.transform.localScale = this.localScaleOrigin * TouchInflation;

            this.Invoke("Shrink", TouchInflationDuration);
        }
        protected virtual void Shrink()
        {
            while(this.IsInvoking("Shrink"))
            {
                this.CancelInvoke("Shrink");
            }
            this.transform.localScale = this.localScaleOrigin;
        }
        
        public virtual void RegisterTouch(int fingerId)
        {
            this.fingerId = fingerId;
            this.Expand();
        }

        /// <summary>
        /// On reuse from the pool, clears the finger id and restores the original scale, or
        /// captures the current scale if none was stored yet.
        /// </summary>
        public override void OnObjectReuse()
        {
            this.fingerId = -1;
            if(this.localScaleOrigin != Vector3.zero)
            {
                this.transform.localScale = this.localScaleOrigin;
            }
            else
            {
                this.localScaleOrigin = this.transform.localScale;
            }
        }
    }
}
