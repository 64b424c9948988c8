/*
 * Holds a cohort string and a set of boolean flags. SetABTestCohorts assigns the static Instance
 * and sets cohort, so Instance stays null until that method is called.
 */
using UnityEngine;

public class ABTestHandler : MonoBehaviour
{
    private bool isMultipleLevelEnd = false;
    private bool isWorldBuilderActive = false;
    private bool isShopActive = false;
    private bool isRedZoneActive = false;
    private bool isChestRoomActive = false;
    private bool isCounterAB = false;
    private string cohort;
    private bool isWideRoad = false;
    private bool isNarrowNewRoad = false;

    public static ABTestHandler Instance;

    public void SetABTestCohorts()
    {
        Instance = this;
        cohort = "";
    }
}
