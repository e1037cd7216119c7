/*
 * Holds methods for animation events to call: two drive an ObjectShake found on the main camera,
 * and one plays audio through this object's AudioSource. Each method looks up its component at
 * call time. When the component is missing, it logs a message and returns without acting.
 */
using UnityEngine;

namespace MITETOR.Unity.Components
{
    /// <summary>
    /// Add components to objects and connect them to animation events to allow your animation events to
    /// call the methods in this class.  Note that many methods do not take any arguments because this is
    /// a requirement for Unity animation events.
    /// </summary>
    public class AnimationEventHandler : MonoBehaviour
    {
        /// <summary>
        /// Initiates screen shaking for the parent camera.  Uses PositiveInfinity for duration which will last permanently.
        /// </summary>
        /// <param name="shakeDegree">The degree to which the screen shakes.</param>
        public void StartScreenShake(float shakeDegree)
        {
            // Camera.main is the enabled camera tagged MainCamera; GetComponent finds an
            // ObjectShake, or a subclass of it, on that camera.
            ObjectShake shaker = Camera.main.gameObject.GetComponent<ObjectShake>();
            if (shaker == null)
            {
                Debug.Log("DEBUG - AnimationEventHandler:StartScreenShake\nERROR: Main camera does not have an ObjectShake or ObjectShake derivative component!\nThe screen will not shake.");
                return;
            }

            // An infinite duration keeps the shake going until StopScreenShake is called.
            shaker.StartShake(float.PositiveInfinity, shakeDegree, 0f);
        }

        /// <summary>
        /// Stops screen shaking for the parent camera.
        /// </summary>
        public void StopScreenShake()
        {
            ObjectShake shaker = Camera.main.gameObject.GetComponent<ObjectShake>();
            if (shaker == null)
            {
                Debug.Log("DEBUG - AnimationEventHandler:StartScreenShake\nERROR: Main camera does not have an ObjectShake or ObjectShake derivative component!\nThe screen will not shake.");
                return;
            }

            // Looks the component up again instead of storing it, so the shake is stopped on
            // whichever ObjectShake the main camera has at this moment.
            shaker.StopShake();
        }

        /// <summary>
        /// Plays an AudioSource component's .Play() method or .PlayOneShot(AudioClip clip) method.
        /// </summary>
        /// <param name="clip">
        /// If a clip is supplied it will play with .PlayOneShot(clip).  Use this if you want to
        /// call the same sound over and over in awake or on triggered events.
        /// 
        /// If no clip is supplied it will just call .Play() which requires that you set the object's audio file.  Use this if
        /// you plan on only calling the effect once or twice, or use it on objects you plan to make unique during a game.
        /// </param>
        public void PlaySound(AudioClip clip = null)
        {
            // Get source component from the attached object
            AudioSource source = this.GetComponent<AudioSource>();
            if (source == null)
            {
                Debug.Log("DEBUG - AnimationEventHandler:PlaySound\nERROR: " + gameObject.name + " does not have an AudioSource component!\nSound will not play.");
                return;
            }

            // Play the clip
            if (clip == null) source.Play();
            else source.PlayOneShot(clip);
        }
    }
}
