// Stand-in for ProCamera2D: a camera that follows the influence-weighted centre of its targets, and a numeric bottom boundary.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluence;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>Influence on x and on y (this stand-in keeps one for both: the x one); the blend-in time is not modelled.</summary>
        public CameraTarget AddCameraTarget(Transform target, float influenceH, float influenceV, float duration)
        {
            var t = new CameraTarget { TargetTransform = target, TargetInfluence = influenceH };
            CameraTargets.Add(t);
            return t;
        }

        public CameraTarget GetCameraTarget(Transform target) => CameraTargets.Find(t => t.TargetTransform == target);

        public void RemoveAllCameraTargets() => CameraTargets.Clear();

        void LateUpdate()
        {
            float w = 0;
            var sum = Vector3.zero;
            foreach (var t in CameraTargets)
            {
                w += t.TargetInfluence;
                sum += t.TargetTransform.position * t.TargetInfluence;
            }
            var pos = transform.position;
            if (w > 0)
            {
                pos.x = sum.x / w;
                pos.y = sum.y / w;
            }
            // The camera's bottom edge stays at or above the boundary.
            var bounds = GetComponent<ProCamera2DNumericBoundaries>();
            if (bounds != null && pos.y - GetComponent<Camera>().orthographicSize < bounds.BottomBoundary)
                pos.y = bounds.BottomBoundary + GetComponent<Camera>().orthographicSize;
            transform.position = pos;
        }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float BottomBoundary;
    }
}
