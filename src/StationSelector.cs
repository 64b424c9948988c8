/*
 * While the map is open, each finger press casts a ray from the main camera through the mouse
 * position. If it hits a collider on the Station layer within 200 units, it calls OnSelected on
 * that collider's Station.
 */
using Lean.Touch;
using UniRx;
using UnityEngine;

public class StationSelector : MonoBehaviour {
    private Camera camera;
    private Ray ray;
    private RaycastHit hit;
    private bool isFingerDown;
    private bool isMapActive;

    private void Start() {
        camera = Camera.main;
        EventManager.Instance.OnClickMapButton.Subscribe(unit => { isMapActive = true; }).AddTo(this);
    }

    private void OnEnable() {
        LeanTouch.OnFingerDown += OnFingerDown;
    }

    private void OnFingerDown(LeanFinger obj) {
        if (!isMapActive) return;
        Select();
    }

    private void OnDisable() {
        LeanTouch.OnFingerDown -= OnFingerDown;
    }

    private void Select() {
        ray = camera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 200f, LayerMask.GetMask("Station"))) {
            hit.collider.GetComponent<Station>().OnSelected();
        }
    }
}
