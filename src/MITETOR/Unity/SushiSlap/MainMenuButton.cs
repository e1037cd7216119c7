/*
 * A menu button that switches the main menu to its configured stage one second after being
 * touched. Every touch starts its own delayed switch.
 */
using System.Collections;
using UnityEngine;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap {

    public class MainMenuButton : SoundTouchInteractable {

        [SerializeField] private MainMenu.Stages stage;

        public override void RegisterTouch(int fingerId) {
            base.RegisterTouch(fingerId);

            StartCoroutine(Transition());
        }

        IEnumerator Transition(){

            yield return new WaitForSeconds(1);
             MainMenu.instance.ChangeStage(stage);

        }
    }

}
