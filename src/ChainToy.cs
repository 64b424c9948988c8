/*
 * Powers a toy once every socket holds at least two children. The electric effect then switches on
 * and travels along the spline, and reaching its end plays every DOTween animation and raises
 * onFilled. OnUpdate keeps the spline's last two points tied to the elevator. OnEnable and
 * OnDisable pair the end-reached subscription.
 */
using System.Linq;
using Dreamteck.Splines;
using DG.Tweening;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.Events;

public class ChainToy : MonoBehaviour
{
    [SerializeField] private Transform[] sockets;
    [SerializeField] private SplineFollower electricFX;
    [SerializeField] private GameAssets.Scripts.GameConfigs gameConfigs;
    [SerializeField] private DOTweenAnimation[] animations;
    [SerializeField] private SplineComputer splineComputer;
    [SerializeField] private Transform elevatorOrigin;
    [SerializeField] private UnityEvent onFilled;

    private void OnEnable()
    {
        electricFX.onEndReached += OnReachedEnd;
    }

    private void OnReachedEnd(double obj)
    {
        animations.ForEach(tweenAnimation => tweenAnimation.DOPlay());
        onFilled?.Invoke();
    }

    /// <summary>
    /// Moves the last point onto the elevator in spline-local space. The second-to-last point takes
    /// the elevator's height but keeps its own x and z. For example, a point at (2, 0, 5) with the
    /// elevator at (4, 3, 9) becomes (2, 3, 5).
    /// </summary>
    public void OnUpdate()
    {
        var elevatorPoint = splineComputer.transform.InverseTransformPoint(elevatorOrigin.position);
        splineComputer.SetPointPosition(splineComputer.pointCount - 1, elevatorPoint, SplineComputer.Space.Local);
        elevatorPoint.z = splineComputer.GetPointPosition(splineComputer.pointCount - 2, SplineComputer.Space.Local).z;
        var value = splineComputer.GetPointPosition(splineComputer.pointCount - 2, SplineComputer.Space.Local).x;
        // This equals assigning value, so x stays the point's own.
        elevatorPoint.x += value - elevatorPoint.x;
        splineComputer.SetPointPosition(splineComputer.pointCount - 2, elevatorPoint, SplineComputer.Space.Local);
    }

    public void CheckIfComplete()
    {
        // Each socket presumably holds a child of its own plus the plugged item, so anything under
        // two means it is still empty.
        if (sockets.Any(socket => socket.childCount < 2)) return;
        OnSocketsCompleted();
    }

    private void OnSocketsCompleted()
    {
        electricFX.gameObject.SetActive(true);
        electricFX.followSpeed = gameConfigs.ElectricFollowSpeed;
        electricFX.follow = true;
    }

    private void OnDisable()
    {
        electricFX.onEndReached -= OnReachedEnd;
    }
}
