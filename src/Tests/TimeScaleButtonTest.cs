/*
 * Compares motion driven from Update and from FixedUpdate under time-scale changes. Each loop
 * moves one object in a circle of radius slider.value around its start point, at one turn per
 * scaled second. PrintMessage, a UI callback, prints its text and toggles Time.timeScale between 0
 * and 1; at scale 0, deltaTime is zero and FixedUpdate stops being called.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Tests
{
    public class TimeScaleButtonTest : MonoBehaviour
    {
        [SerializeField] private Slider slider = null;
        [SerializeField] private Transform rotatingObject1 = null;
        [SerializeField] private Transform rotatingObject2 = null;
        private Vector3 origin1 = Vector3.zero, origin2 = Vector3.zero;

        private float theta1 = 0f, theta2 = 0f;
        private bool stopped = false;

        private void Start()
        {
            origin1 = rotatingObject1.position;
            origin2 = rotatingObject2.position;
        }

        private void Update()
        {
            // Adding 2π per scaled second gives one full circle each second; for example, after
            // half a second theta1 is π, the opposite side of the circle.
            this.theta1 += 2 * Mathf.PI * Time.deltaTime;
            this.rotatingObject1.position = origin1 + this.slider.value * new Vector3(Mathf.Cos(this.theta1), Mathf.Sin(this.theta1));
        }
        private void FixedUpdate()
        {
            this.theta2 += 2 * Mathf.PI * Time.fixedDeltaTime;
            this.rotatingObject2.position = origin2 + this.slider.value * new Vector3(Mathf.Cos(this.theta2), Mathf.Sin(this.theta2));
        }

        public void PrintMessage(string message)
        {
            print(message);
            // stopped is read before it is flipped, so the first call sets the scale to 0.
            Time.timeScale = stopped ? 1f : 0f;
            stopped = !stopped;
        }
        public void PrintNumber(float number) => print(number);
        public void ToggleObjectVisiblity(GameObject target) => target.SetActive(!target.activeSelf);
    }
}
