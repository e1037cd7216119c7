/*
 * Keeps one Swipe per finger id in swipes and, optionally, one receiver per finger in receivers.
 * Each frame, touches in the Began, Moved or Stationary phases create or update the finger's
 * swipe, and any later phase ends it. Ending a swipe removes it, notifies the finger's receiver if
 * one is registered and still exists, then notifies the inspector-assigned global receiver, and
 * returns the swipe.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MITETOR.Unity.SushiSlap.TouchInteraction
{
    public class SwipeFinder : MonoBehaviour
    {
        [SerializeField] protected SwipeReceiver globalReceiver = null;
        protected Dictionary<int, Swipe> swipes = new Dictionary<int, Swipe>();
        protected Dictionary<int, SwipeReceiver> receivers = new Dictionary<int, SwipeReceiver>();
        
        protected virtual void Update()
        {
            this.UpdateSwipes();
        }
        protected virtual void UpdateSwipes()
        {
            foreach(Touch touch in Input.touches)
            {
                // Relies on TouchPhase order: Began, Moved and Stationary come up to Stationary,
                // while Ended and Canceled fall to the else branch.
                if(touch.phase <= TouchPhase.Stationary)
                {
                    if(this.swipes.ContainsKey(touch.fingerId))
                    {
                        this.swipes[touch.fingerId].position = touch.position; // Update the swipe's position.
                    }
                    else
                    {
                        // A new swipe starts at the touch point with zero distance and speed; its
                        // first movement is recorded on the next frame.
                        this.swipes.Add(touch.fingerId, new Swipe(Vector2.zero, Vector2.zero, touch.position));
                    }
                }
                else
                {
                    if(this.swipes.ContainsKey(touch.fingerId))
                    {
                        this.EndSwipe(touch.fingerId); // End the swipe.
                    }
                }
            }
        }
        
        /// \brief Starts tracking a swipe, and optionally associates the swipe with the specified receiver.
        public Swipe FindSwipe(int fingerId, SwipeReceiver receiver = null)
        {
            // Only the first receiver registered for a finger is kept; later callers get the swipe
            // but are not notified. An unknown finger returns Swipe.zero and registers nothing.
            if(this.swipes.ContainsKey(fingerId))
            {
                if(receiver != null && !this.receivers.ContainsKey(fingerId))
                {
                    this.receivers.Add(fingerId, receiver);
                }
                return this.swipes[fingerId];
            }
            else
            {
                return Swipe.zero;
            }
        }
        
        public Swipe EndSwipe(int fingerId)
        {
            if(this.swipes.ContainsKey(fingerId))
            {
                Swipe swipe = this.swipes[fingerId];
                this.swipes.Remove(fingerId); // Delete the swipe.
                // Notify the wanting receiver (if it still exists).
                if(this.receivers.ContainsKey(fingerId) && this.receivers[fingerId] != null)
                {
                    this.receivers[fingerId].ReceiveSwipe(swipe);
                }
                this.receivers.Remove(fingerId);
                if(this.globalReceiver != null)
                {
                    this.globalReceiver.ReceiveSwipe(swipe);
                }
                return swipe;
            }
            else
            {
                return Swipe.zero;
            }
        }
    }
}
