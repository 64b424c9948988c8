// Stand-in for Dreamteck Splines' SplineFollower: moves its object along a spline at a speed in units per second.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    /// <summary>
    /// Each frame while enabled, goes followSpeed * Time.deltaTime further along the spline when follow is on, stopping
    /// at the end, and puts its transform there facing along the spline. onEndReached(1.0) is raised on arriving at the end.
    /// </summary>
    public class SplineFollower : MonoBehaviour
    {
        public SplineComputer spline;
        public bool follow { get; set; } = true;
        public float followSpeed { get; set; } = 1;

        public event Action<double> onEndReached;

        /// <summary>Where the follower is; percent 0 is the start.</summary>
        public SplineSample result { get; } = new SplineSample();

        private void Update()
        {
            if (!spline || spline.pointCount < 2)
            {
                return;
            }

            double before = result.percent;
            double percent = follow ? spline.Travel(before, followSpeed * Time.deltaTime) : before;
            spline.Evaluate(percent, result);
            transform.position = result.position;
            if (result.forward != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(result.forward);
            }

            if (before < 1 && percent >= 1)
            {
                onEndReached?.Invoke(1.0);
            }
        }
    }
}
