// Stand-in for the vehicle physics kit's camera controller and view settings (not the kit's
// code). In static mode the camera sits at the view's driverView; in follow mode it stays behind
// its target at viewDistance and viewHeight, looking at it.
using System;
using UnityEngine;

namespace EVP
{
    [Serializable]
    public class VehicleViewConfig
    {
        public Transform driverView;
        public float viewDistance = 10.0f;
        public float viewHeight = 3.5f;
        public float viewDamping = 3.0f;
        public float viewMinDistance = 3.8f;
        public float viewMinHeight = 0.0f;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode { SmoothFollow, Static }

        public Mode mode = Mode.SmoothFollow;
        public Transform target;
        public VehicleViewConfig viewConfig;

        public void SetViewConfig(VehicleViewConfig config) { viewConfig = config; }
        public void StaticCameraMode() { mode = Mode.Static; }
        public void NextCameraMode() { mode = mode == Mode.Static ? Mode.SmoothFollow : Mode.Static; }

        public void ResetCamera() { Place(1.0f); }

        void LateUpdate() { Place(Time.deltaTime * viewConfig.viewDamping); }

        // Moves the camera the given part of the way to its place: 1 puts it there at once.
        void Place(float part)
        {
            if (mode == Mode.Static)
            {
                if (viewConfig.driverView == null) return;
                transform.position = viewConfig.driverView.position;
                transform.rotation = viewConfig.driverView.rotation;
                return;
            }
            if (target == null) return;
            Vector3 back = target.forward;
            back.y = 0;
            Vector3 wanted = target.position - back.normalized * viewConfig.viewDistance + Vector3.up * viewConfig.viewHeight;
            transform.position = Vector3.Lerp(transform.position, wanted, part);
            transform.rotation = Quaternion.LookRotation(target.position - transform.position);
        }
    }
}
