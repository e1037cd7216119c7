/*
 * A test script that survives scene loads and, after each step, prints whether its referenced
 * object compares equal to null. The coroutine destroys the reference, instantiates a fresh copy
 * from Resources, loads secondScene, destroys the copy and instantiates it again. Between steps it
 * waits about one frame plus the end of frame, so that Unity's deferred Destroy has taken effect
 * before each check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace MITETOR.Unity.SushiSlap.Tests
{
    public class DestroyTest : MonoBehaviour
    {
        [SerializeField] private GameObject referencedGameObject = null;
        [SerializeField] private string path = "Tests";
        [SerializeField] private string objectName = "Cube";
        [SerializeField] private string secondScene = "Destroy Test 2";

        /// <summary>
        /// Keeps this object, and with it the running coroutine, alive across the LoadScene call
        /// below.
        /// </summary>
        private void Awake() => DontDestroyOnLoad(this.gameObject);
        private void Start() => StartCoroutine(RunTest());


        private IEnumerator RunTest()
        {
            print(referencedGameObject == null);
            Destroy(referencedGameObject);
            yield return new WaitForSeconds(Time.deltaTime);
            yield return new WaitForEndOfFrame();
            print(referencedGameObject == null);

            // With the default fields the resource path is Tests/Cube.
            referencedGameObject = Instantiate(Resources.Load<GameObject>(path + "/" + objectName));
            yield return new WaitForSeconds(Time.deltaTime);
            yield return new WaitForEndOfFrame();
            print(referencedGameObject == null);

            SceneManager.LoadScene(secondScene);
            yield return new WaitForSeconds(Time.deltaTime);
            yield return new WaitForEndOfFrame();
            print(referencedGameObject == null);

            Destroy(referencedGameObject);
            yield return new WaitForSeconds(Time.deltaTime);
            yield return new WaitForEndOfFrame();
            print(referencedGameObject == null);

            referencedGameObject = Instantiate(Resources.Load<GameObject>(path + "/" + objectName));
            yield return new WaitForSeconds(Time.deltaTime);
            yield return new WaitForEndOfFrame();
            print(referencedGameObject == null);
        }
    }
}
