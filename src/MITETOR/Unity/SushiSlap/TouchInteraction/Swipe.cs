/*
 * Tracks one finger's swipe in screen space and mirrors each value into world space through the
 * main camera. Setting position adds the change to distance and stores that last step as speed.
 * World distance and speed are found by converting origin-relative screen points and subtracting
 * the world origin. For example, origin (100,100) moved to (110,105) gives distance (10,5) and
 * speed (10,5).
 */
using UnityEngine;
using MITETOR.Collections;

namespace MITETOR.Unity.SushiSlap.TouchInteraction
{
    public class Swipe
    {
        /// <summary>
        /// Shared empty swipe that SwipeFinder returns when a finger has no tracked swipe.
        /// </summary>
        public static readonly Swipe zero = new Swipe(Vector2.zero, Vector2.zero);
        
        /// \brief The direction and length of the swipe.
        public Vector2 distance { get; private set; }

        public Vector2 speed { get; private set; }

        /// \brief The starting location of the swipe.
        public Vector2 origin { get; private set; }

        private Vector2 _position;

        public Vector3 worldDistance { get; private set; }

        public Vector3 worldSpeed { get; private set; }

        public Vector3 worldOrigin { get; private set; }

        public Vector3 worldPosition { get; private set; }
        
        public Vector2 position
        {
            get
            {
                return this._position;
            }
            set
            {
                // Speed holds only the most recent step, with no division by time, so a finger
                // that stops gives zero speed on the next update.
                Vector2 newDistance = value - this._position;
                this._position = value;
                this.distance += newDistance;
                this.speed = newDistance;
                this.worldDistance = Camera.main.ScreenToWorldPoint(this.distance + this.origin) - this.worldOrigin;
                this.worldSpeed = Camera.main.ScreenToWorldPoint(this.speed + this.origin) - this.worldOrigin;
                this.worldPosition = Camera.main.ScreenToWorldPoint(this._position);
            }
        }
        
        public Swipe(Vector2 distance, Vector2 speed, Vector2 origin = default(Vector2))
        {
            this.distance = distance;
            this.speed = speed;
            this.origin = origin == default(Vector2) ? Vector2.zero : origin;
            this._position = origin;
            this.worldOrigin = Camera.main.ScreenToWorldPoint(origin);
            this.worldDistance = Camera.main.ScreenToWorldPoint(distance + origin) - this.worldOrigin;
            this.worldSpeed = Camera.main.ScreenToWorldPoint(speed + origin) - this.worldOrigin;
            this.worldPosition = this.worldOrigin;
        }
    }
}
