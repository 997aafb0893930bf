// Stand-in for the vehicle physics kit's VehicleController (not the kit's code): a plain
// kinematic car. Throttle (negative drives backwards), brake and handbrake change its speed, and
// steering turns it; each FixedUpdate moves its transform along its forward axis.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float throttleInput;
        public float brakeInput;
        public float handbrakeInput;
        public float steerInput;
        public float speed;

        public float acceleration = 8.0f;
        public float brakeDeceleration = 15.0f;
        public float maxSpeed = 40.0f;
        public float turnRate = 40.0f;

        void FixedUpdate()
        {
            float dt = Time.deltaTime;
            speed = Mathf.Clamp(speed + throttleInput * acceleration * dt, -maxSpeed, maxSpeed);
            float braking = Mathf.Clamp01(Mathf.Abs(brakeInput) + handbrakeInput) * brakeDeceleration * dt;
            speed = Mathf.MoveTowards(speed, 0, braking);
            // Steering turns the car in proportion to its speed, up to turnRate degrees a second.
            float turn = steerInput * turnRate * Mathf.Clamp(speed / 5.0f, -1, 1) * dt;
            transform.rotation = transform.rotation * Quaternion.Euler(0, turn, 0);
            transform.position += transform.forward * speed * dt;
        }

        public void ResetVehicle()
        {
            Vector3 e = transform.eulerAngles;
            transform.rotation = Quaternion.Euler(0, e.y, 0);
            speed = 0;
        }
    }

    public class TireMarksRenderer : MonoBehaviour { }

    public class TireParticleEmitter : MonoBehaviour { }
}
