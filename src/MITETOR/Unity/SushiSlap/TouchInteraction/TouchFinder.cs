/*
 * Base for components that poll touches each frame through RegisterTouches, with a sleep switch
 * that pauses polling. SleepForSeconds sets sleeping and schedules WakeUp, and it is ignored while
 * already asleep. WakeUp cancels any pending scheduled call and resumes polling, so calling it
 * early also works.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.TouchInteraction
{
    public abstract class TouchFinder : MonoBehaviour
    {
        protected bool sleeping = false;
        protected abstract void RegisterTouches();

        protected virtual void Update()
        {
            if(!this.sleeping)
            {
                this.RegisterTouches();
            }
        }
        
        public virtual void SleepForSeconds(float seconds)
        {
            if(!this.sleeping)
            {
                this.sleeping = true;
                this.Invoke("WakeUp", seconds);
            }
        }

        public virtual void WakeUp()
        {
            if(this.sleeping)
            {
                while(this.IsInvoking("WakeUp"))
                {
                    this.CancelInvoke("WakeUp");
                }
                this.sleeping = false;
            }
        }
    }
}
