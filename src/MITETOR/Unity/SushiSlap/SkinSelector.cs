/*
 * Lets the player browse skins in a loop and wear one that is unlocked. Each preview shows on the
 * shop tentacle material with its label, lock text and challenge count. Browsing runs a transition
 * coroutine that swaps the visible skin halfway through the animation and passes the skin index to
 * the Panpan animator. The transitioning flag blocks further changes until the coroutine ends.
 * Wearing copies the texture onto the battle material and records the skin in the game data.
 */
using System.Collections;
using System.Collections.Generic;
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap{
public class SkinSelector : MonoBehaviour {

		public const int NumberOfSkins = 6;

		[System.Serializable]
		public class MaterialFields{

			public Material battleTentacleMaterial;
			public Material shopTentacleMaterial;
			public Texture[] skinTextures;

		}

		/// <summary>
		/// Indexed by skin value. This array and skinTextures need entries for 0 to NumberOfSkins -
		/// 1.
		/// </summary>
		public GameObject[] skintexts;
		public Text locked;
		public Text Count;
		public Animator skinSelector;
		public Animator Panpan;
		public AnimationClip TransitionAnim;
		public MaterialFields materialHandling;
		
		private SkinType SelectedSkin;


		public bool transitioning { get; private set; }

		/// <summary>
		/// Each time the selector opens, browsing restarts from the skin currently worn.
		/// </summary>
		void OnEnable(){

			SelectedSkin = GameData.current.currentSkin;
			// Closing the selector stops a running transition before it clears the flag.
			transitioning = false;
			foreach(GameObject g in skintexts){
				g.SetActive(false);
			}
			ActivateSkinVisualElements (SelectedSkin);
			StartCoroutine (TellPanpanAnimatorToDecide ((int)SelectedSkin));
		}

		private void ActivateSkinVisualElements(SkinType skinToEnable){
			
			int index = (int)skinToEnable;
			
			skintexts[index].SetActive(true);
			// The count label is shown only for skins that DoesSkinUseCount marks, though its text
			// is set for every skin.
			Count.gameObject.SetActive (DoesSkinUseCount (skinToEnable));
			
			Count.text = (GameData.current.GetChallengeCount (Challenge.GetUnlockingChallenge (skinToEnable))).ToString ();
			materialHandling.shopTentacleMaterial.mainTexture = materialHandling.skinTextures [index];
			
			if (GameData.current.IsSkinUnlocked (skinToEnable)) {
				locked.text = "Unlockled";
			} else {
				locked.text = "Locked";
			}

			
		}
		
		/// <summary>
		/// Wraps around: with NumberOfSkins at 6, left from 0 gives 5 and right from 5 gives 0.
		/// </summary>
		private SkinType NextSkinType(SkinType current, bool left){
			
			int temp = (int)current;
			
			if (left) {
				if (temp <= 0) {
					temp = NumberOfSkins;
				}
				
				temp--;
			} else {
				if (temp >= NumberOfSkins - 1) {
					temp = -1;
				}
				
				temp++;
			}
			
			return (SkinType)temp;
			
		}
		
		private bool DoesSkinUseCount(SkinType s){
			if(s == SkinType.Panccolo || s == SkinType.Ninja || s == SkinType.Scorpipan){
				return true;}
			
			return false;
			
		}
		
		
		
		private IEnumerator EnableSkinMenuObject(SkinType skinToEnable){
			
			int skinindex = (int)skinToEnable;
			
			transitioning = true;
			
			yield return new WaitForEndOfFrame();
			skinSelector.SetTrigger("Transition");
			// The visible skin swaps halfway through the transition, and the flag clears after the
			// second half.
			yield return new WaitForSeconds(TransitionAnim.length/2);
			
			foreach(GameObject g in skintexts){
				g.SetActive(false);
			}
			
			ActivateSkinVisualElements (skinToEnable);
			
			yield return new WaitForEndOfFrame();
			
			Panpan.SetInteger ("Skin Index", skinindex);
			Panpan.SetTrigger ("Decide");
			yield return new WaitForSeconds(TransitionAnim.length/2);
			
			transitioning = false;
			
			}
		
		private IEnumerator TellPanpanAnimatorToDecide(int skinIndex){
			
			yield return new WaitForEndOfFrame();
			Panpan.SetInteger ("Skin Index", skinIndex);
			Panpan.SetTrigger ("Decide");
			
		}
		
		public bool WearSelectedSkin(){
			
			if(GameData.current.IsSkinUnlocked(SelectedSkin)){
				int index = (int)SelectedSkin;
				materialHandling.battleTentacleMaterial.mainTexture = materialHandling.skinTextures[index];
				GameData.current.currentSkin = SelectedSkin ;
				return true;
			}
			
			return false;
			
		}
		
		public void ChangeSkin(bool left){
			
			if(!transitioning){
				
				SelectedSkin = NextSkinType(SelectedSkin, left);
				StartCoroutine (EnableSkinMenuObject (SelectedSkin));
				
				
			}
			
		}
		
	}	
}
