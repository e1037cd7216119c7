/*
 * Shakes a GameObject around the position it had at Start by offsetting it again and again with
 * two-dimensional Perlin noise. StartShake runs Shake on a repeating timer every frequency seconds
 * and, for a finite duration, schedules a later StopShake. StopShake cancels both timers, restores
 * the default degree and frequency, drops the noise seed and puts the object back at its origin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.Components
{
    public class ObjectShake : MonoBehaviour
    {
        public float Degree, Frequency, perlinLength;
        public float defaultDegree { get; protected set; }
        public float defaultFrequency { get; protected set; }
        public float degree { get; protected set; }
        public float frequency { get; protected set; }
        public Vector3 origin { get; protected set; }
        private PerlinSeed seed;

        protected virtual void Start()
        {
            defaultDegree = Degree;
            defaultFrequency = Frequency;
            degree = Degree;
            frequency = Frequency;
            origin = transform.position;
        }

        protected void Shake()
        {
            if (seed == null)
                seed = new PerlinSeed(new Vector2(Random.Range(0f, perlinLength), Random.Range(0f, perlinLength)) * Mathf.Pow(Random.Range(0f, perlinLength), 2f),
                                      new Vector2(Random.Range(0f, perlinLength), Random.Range(0f, perlinLength)) * Mathf.Pow(Random.Range(0f, perlinLength), 2f));
            // Noise lies roughly in 0 to 1, so each axis moves by up to about half of degree
            // either way. With degree 2 and noise (0.8, 0.3), the offset is (-0.6, 0.4).
            transform.position = origin + degree * (new Vector3(0.5f, 0.5f) - new Vector3(
                                          Mathf.PerlinNoise(seed.x.x, seed.x.y),
                                          Mathf.PerlinNoise(seed.y.x, seed.y.y)));
            seed.Move(perlinLength, perlinLength);
        }

        /// <summary>
        /// A degree or frequency of zero or less keeps the current value.
        /// </summary>
        public virtual void StartShake(float duration = float.PositiveInfinity, float degree = 0f, float frequency = 0f)
        {
            if (degree > 0f)
                this.degree = degree;
            if (frequency > 0f)
                this.frequency = frequency;
            InvokeRepeating("Shake", 0f, this.frequency);
            if (duration < float.PositiveInfinity)
                Invoke("StopShake", duration);
        }

        public virtual void StopShake()
        {
            while (IsInvoking("StopShake"))
                CancelInvoke("StopShake");
            while (IsInvoking("Shake"))
            {
                CancelInvoke("Shake");
                degree = defaultDegree;
                frequency = defaultFrequency;
                seed = null;
                transform.position = origin;
            }
        }

        protected class PerlinSeed
        {
            public Vector2 x { get; private set; }
            public Vector2 y { get; private set; }

            public PerlinSeed(Vector2 x, Vector2 y)
            {
                this.x = x;
                this.y = y;
            }

            /// <summary>
            /// Moves both sample points along the diagonal by the given rate times the frame time,
            /// so successive Shake calls read nearby, smoothly changing noise.
            /// </summary>
            public void Move(float hor, float ver)
            {
                x += new Vector2(hor, hor) * Time.deltaTime;
                y += new Vector2(ver, ver) * Time.deltaTime;
            }
        }
    }
}
