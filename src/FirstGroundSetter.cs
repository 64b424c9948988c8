/*
 * Listens for the level-loaded event from Start, keeping the subscription only until this
 * component is disabled.
 */
using UnityEngine;
using UniRx;
public class FirstGroundSetter : MonoBehaviour
{
    [SerializeField] private GameObject newRoad;
    [SerializeField] private GameObject oldRoad;
    private readonly Vector3 narrowNewRoadScale=new Vector3(0.72f,1,1);
    private void Start() {
        EventManager.Instance.OnLevelLoaded.TakeUntilDisable(this).Subscribe(OnLevelLoaded);
    }

    private void OnLevelLoaded(Unit obj) {
    }
}
