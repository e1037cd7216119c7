/*
 * Plays the intro animation and starts moving to the next scene on the first touch made while the
 * transition manager is in its Intro state. If the intro is still playing, that touch skips it and
 * delays the transition. Otherwise the transition starts without delay.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Miscellanous {
    [RequireComponent(typeof(Animator))]
    public class IntroSceneManager : MonoBehaviour {

        [SerializeField] private string sceneToGoTo;
        [SerializeField] private AnimationClip introAnimation;
        [SerializeField] private AudioSource musicSource;

        private bool started;

        private Animator _animator;
        private Animator animator {
            get {
                if (_animator == null) {
                    _animator = gameObject.GetComponent<Animator>();
                }

                return _animator;
            }
        }

        void Start() {
            // If no touch comes first, the intro ends on its own when its clip finishes.
            Invoke("EndIntroAnimation", introAnimation.length);
        }

        void Update() {
            if (!started && Input.touchCount > 0 && SceneTransitionManager.instance.state == SceneTransition.SceneTransitionManager.States.Intro) {
                started = true; GoToScene(!animator.GetBool("Skip"));
                if(!animator.GetBool("Skip")){
                    EndIntroAnimation();
                }
            }
        }

        /// <summary>
        /// Cancels the pending timed call so the music cannot start twice, then marks the animation
        /// as skipped.
        /// </summary>
        void EndIntroAnimation() {
            while (IsInvoking("EndIntroAnimation")) {
                CancelInvoke("EndIntroAnimation");
            }

            animator.SetBool("Skip", true);
            musicSource.Play();
        }

        private void GoToScene(bool delayTransition) {
            StartCoroutine(SceneTransitionManager.instance.GoToScene(sceneToGoTo, delayTransition));
        }
    }

}
