/*
 * Arrow buttons that step the skin selector left or right. Touches during a running skin
 * transition are ignored entirely, including the sound.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap{
public class SkinArrows :TouchInteractable {

		public bool left;
		public SkinSelector skinselector;
		[SerializeField] protected AudioSource audio;

		public override void RegisterTouch(int fingerID){
			if(!skinselector.transitioning){


				if (audio != null) {
					audio.Play();
				}

				skinselector.ChangeSkin (left);
				base.RegisterTouch(fingerId);}
			
		}

	}

}
