/*
 * Waits for the configured loading delay after the scene starts, then asks the transition manager
 * to load the next scene with no extra delay.
 */
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Miscellanous {
    public class LoadingSceneManager : MonoBehaviour{
        [SerializeField] private string sceneToGoTo;
        [SerializeField] private float defaultLoadingDelay;

        void Start() {
            Invoke("GoToScene", defaultLoadingDelay);
        }

        private void GoToScene() {
            StartCoroutine(SceneTransitionManager.instance.GoToScene(sceneToGoTo, false));
        }
    }

}
