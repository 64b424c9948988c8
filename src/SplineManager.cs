using System;
using Dreamteck.Splines;
using GameAssets.Scripts.Level;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

/// <summary>
/// Builds one spline from every platform point each time a level loads.
/// </summary>
public class SplineManager : MonoBehaviour
{
    [SerializeField]
    private SplineComputer splineComputer;

    [SerializeField]
    private GameEvent onLevelLoaded;

    private EnvironmentRoot environmentRoot;

    private void Start()
    {
        onLevelLoaded.Subscribe(OnLevelLoaded).AddTo(this);
    }

    private void OnLevelLoaded(Unit obj)
    {
        environmentRoot = FindObjectOfType<EnvironmentRoot>();
        SetSplines();
    }

    /// <summary>
    /// Falls back to a scene search if no root was cached yet.
    /// </summary>
    private void SetSplines()
    {
        if (environmentRoot == null)
        {
            environmentRoot = FindObjectOfType<EnvironmentRoot>();
        }
        // The previous level's points are dropped first, so the spline holds this level's only.
        splineComputer.SetPoints(new SplinePoint[0]);
        foreach (var platformInfo in environmentRoot.PlatformInfos)
        {
            foreach (var point in platformInfo.Points)
            {
                // Appends at pointCount, after the points already added for this level.
                splineComputer.SetPoint(splineComputer.pointCount, new SplinePoint(point.position));
            }
        }
        // Rebuilds at once so the spline is usable in the same frame.
        splineComputer.RebuildImmediate();
    }
}
