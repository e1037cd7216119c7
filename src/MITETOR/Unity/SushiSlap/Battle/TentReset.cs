/*
 * A button that shows a rewarded video and restores the player's tentacles when an ad is ready.
 * When no ad is ready, the touch changes nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;
namespace MITETOR.Unity.SushiSlap.Battle {
    public class TentReset : TouchInteractable {

        public override void RegisterTouch(int fingerId) {
            base.RegisterTouch(fingerId);

            if(Advertisement.IsReady()){
            Advertisement.Show("rewardedVideo");
            PlayerStats.instance.RegenerateTentacles();}
        }

     }

}
