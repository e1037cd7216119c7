/*
 * A button that plays its sound if one is assigned and runs the base touch handling. It then asks
 * the transition manager to load its configured scene with no delay.
 */
using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.SceneTransition {

    public class SceneButton : TouchInteractable {

        [SerializeField] protected string scene;
        [SerializeField] protected AudioSource audio;

        public override void RegisterTouch(int fingerId) {

            if (audio != null) {
                audio.Play();
            }

            base.RegisterTouch(fingerId);
            StartCoroutine(SceneTransitionManager.instance.GoToScene(scene, false));
        }
    }
}
