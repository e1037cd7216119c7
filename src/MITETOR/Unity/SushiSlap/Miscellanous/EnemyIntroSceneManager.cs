/*
 * Plays an introduction for the enemy tied to the selected wave, then moves to the next scene once
 * the player taps and the tap animation finishes. Waves with no entry in the intro list skip
 * straight to the next scene. Taps are ignored while the opening animation is still being set up,
 * and after the first tap or the leave.
 */
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Modes.Campaign;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using System.Collections;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Miscellanous {

    public class EnemyIntroSceneManager : MonoBehaviour {

        [SerializeField] private Animator sceneAnimator;
        [SerializeField] private AnimationClip[] tappedAnimations;

        private EnemyType selectedEnemy;

        [SerializeField] private string nextScene = string.Empty;
        private bool initializing = true;

        void Start() {
            initializing = true;
            // Waves at or past the end of the intro list use EnemyType.Max, which means no intro.
            selectedEnemy = (PlayerStats.instance.wave < WaveController.EnemyIntros.Length) ? WaveController.EnemyIntros[PlayerStats.instance.wave] : EnemyType.Max;

            if (selectedEnemy == EnemyType.Max) {
                //No intro for this wave, leave straight away.
                Leave();
            }
            else {
                StartCoroutine(PlaySceneAnimation());
            }
        }

        void Update() {
            if (!initializing && Input.touches.Length > 0) {
                initializing = true;
                sceneAnimator.SetBool("Tapped", true);
                // The wait matches this enemy's tap animation clip, so tappedAnimations is indexed
                // by enemy value.
                Invoke("Leave", tappedAnimations[(int)selectedEnemy].length);
            }
        }

        public void Leave() {
            initializing = true;
            StartCoroutine(SceneTransitionManager.instance.GoToScene(nextScene, false));
        }

        /// <summary>
        /// Sets the enemy index, then pulses Ready on and off twice, each step a frame or two
        /// apart, since Time.deltaTime is the length of the last frame.
        /// </summary>
        private IEnumerator PlaySceneAnimation() {
            initializing = true;
            yield return new WaitForEndOfFrame();
            sceneAnimator.SetInteger("Index", (int)selectedEnemy);

            yield return new WaitForSeconds(Time.deltaTime);

            yield return new WaitForEndOfFrame();
            sceneAnimator.SetBool("Ready", true);

            yield return new WaitForSeconds(Time.deltaTime * 2f);

            yield return new WaitForEndOfFrame();
            sceneAnimator.SetBool("Ready", false);

            yield return new WaitForSeconds(Time.deltaTime);

            yield return new WaitForEndOfFrame();
            sceneAnimator.SetBool("Ready", true);

            yield return new WaitForSeconds(Time.deltaTime * 2f);

            yield return new WaitForEndOfFrame();
            sceneAnimator.SetBool("Ready", false);

            initializing = false;
        }

    }

}
