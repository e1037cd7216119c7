/*
 * Switches the main menu between five stage objects so that exactly one is active, and tracks
 * which one is shown. A static accessor finds the menu through its stored game object, and buttons
 * call ChangeStage on it. Whenever the base stage is shown, the base animator's Tutorial flag is
 * set from whether the shop tutorial is still incomplete.
 */
using System.Collections;
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap {

    public class MainMenu : MonoBehaviour {

        public enum Stages {
            Base,
            Cave,
            LevelSelect,
            Powerups,
            SkinSelection
        }

        [SerializeField] private GameObject baseStage;
        [SerializeField] private Animator baseStageAnimator;
        [SerializeField] private GameObject caveStage;
        [SerializeField] private GameObject levelSelectStage;
        [SerializeField] private GameObject powerupsStage;
        [SerializeField] private GameObject skinSelectionStage;

        //The purpose of this weird thing instead of just a public static reference is to avoid null references entirely. 
        private static GameObject _instance = null;

        /// <summary>
        /// Returns null until a menu has woken. Otherwise it fetches the component from the stored
        /// object on every read.
        /// </summary>
        public static MainMenu instance {
            get {
                return (_instance == null) ? null : _instance.GetComponent<MainMenu>();
            }
        }

        void Awake() {
            if (_instance == null) {
                _instance = this.gameObject;
            }
            else {
                Destroy(this.gameObject);
            }

            // The stage starts as Base, so this sets the flag for the stage shown at start.
            StartCoroutine(ChangeSceneAnimatorState(baseStageAnimator, !GameData.current.isShopTutorialCompleted));
        }

        void OnDestroy() {
            if (_instance == this) {
                _instance = null;
            }
        }

        /// <summary>
        /// Defaults to Base, so calling ChangeStage(Base) before any other change does nothing.
        /// </summary>
        public Stages stage { get; private set; }

        public void ChangeStage(Stages newStage) {
            if (stage != newStage) {
                // Every stage is hidden first, and then only the chosen one is shown again.
                baseStage.SetActive(false);
                caveStage.SetActive(false);
                levelSelectStage.SetActive(false);
                powerupsStage.SetActive(false);
                skinSelectionStage.SetActive(false);

                switch (newStage) {
                    case Stages.Base:
                        StartCoroutine (ChangeSceneAnimatorState (baseStageAnimator, !GameData.current.isShopTutorialCompleted));
                        baseStage.SetActive(true);
                        break;
                    case Stages.Cave:
                        caveStage.SetActive(true);
                        break;
                    case Stages.LevelSelect:
                        levelSelectStage.SetActive(true);
                        break;

                    case Stages.Powerups:
                        powerupsStage.SetActive(true);
                        break;

                    case Stages.SkinSelection:
                        skinSelectionStage.SetActive(true);
                        break;
                }

                stage = newStage;
            }
        }

        /// <summary>
        /// Waiting for the end of the frame sets the flag after the base stage has been
        /// reactivated, since ChangeStage starts this coroutine before activating it.
        /// </summary>
        private IEnumerator ChangeSceneAnimatorState(Animator animator, bool showHelperTentacles) {
            yield return new WaitForEndOfFrame();
            animator.SetBool ("Tutorial", showHelperTentacles);
        }
    }

}
