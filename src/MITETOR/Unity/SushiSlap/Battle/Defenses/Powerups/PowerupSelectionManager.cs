/*
 * Runs the powerup selection stage. Start hides the selection animator object, and StartAnimation
 * shows it and hides the permanent plates. PowerupsConfirmed runs a coroutine that sets leaving,
 * which PowerupSelection reads in OnDisable to decide whether to commit. The coroutine then plays
 * the Confirmed animation, waits for the leaving clip, restores the plates, hides the selector and
 * tells the Manager that the Powerup stage has ended.
 */
using MITETOR.Unity.SushiSlap.GameManagement;

using System.Collections;

using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public class PowerupSelectionManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] permanentPlates = new GameObject[2];
        [SerializeField]
        private Animator selectionAnimator;
        [SerializeField]
        private AnimationClip leavingAnimation;

        private Manager _sceneManager = null;
        private Manager sceneManager
        {
            get
            {
                if (_sceneManager == null)
                {
                    _sceneManager = FindObjectOfType<Manager>();
                }

                return _sceneManager;
            }
        }

        public bool leaving { get; private set; }

        void Start()
        {
            selectionAnimator.gameObject.SetActive(false);
        }

        public void StartAnimation()
        {
            selectionAnimator.gameObject.SetActive(true);

            foreach(GameObject plate in permanentPlates)
            {
                plate.SetActive(false);
            }
        }

        public void PowerupsConfirmed()
        {
            StartCoroutine(LeavingAnimation());
        }

        IEnumerator LeavingAnimation()
        {
            // Set before anything is disabled, so that PowerupSelection.OnDisable sees it.
            leaving = true;
            yield return new WaitForEndOfFrame();

            selectionAnimator.SetBool("Confirmed", true);

            // The wait matches the leaving clip's length, so a longer clip delays the end of the
            // stage.
            yield return new WaitForSeconds(leavingAnimation.length);

            foreach (GameObject plate in permanentPlates)
            {
                plate.SetActive(true);
            }

            selectionAnimator.gameObject.SetActive(false);
            // Called only after the plates are back and the selector is hidden.
            sceneManager.EndStage(Manager.Stages.Powerup);
        }
    } // PowerupSelectionManager
}
