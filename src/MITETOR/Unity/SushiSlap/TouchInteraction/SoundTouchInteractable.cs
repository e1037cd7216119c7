/*
 * A touch target that plays its optional AudioSource on each touch, before the base records the
 * finger and runs the press-scale effect.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.TouchInteraction
{
    public class SoundTouchInteractable : TouchInteractable
    {
		[SerializeField] protected AudioSource audio = null;

        public override void RegisterTouch(int fingerId)
        {
            if(this.audio != null)
            {
				this.audio.Play();
            }
			base.RegisterTouch(fingerId);
        }
    }
}
