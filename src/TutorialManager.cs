/*
 * Shows one-time tutorials for the current level; each matching TutorialData entry runs its event
 * once, with completion stored in PlayerPrefs. ResetTutorials deletes those keys so the tutorials
 * can show again.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Framework/Game/TutorialManager")]
public class TutorialManager : ScriptableObject
{
    [SerializeField]
    private LevelSystem levelSystem = null;
    [SerializeField]
    private TutorialData[] tutorialData = null;

    public void Show()
    {
        int currentLevel = this.levelSystem.CurrentLevelIndex;

        // Every matching entry is shown, so several tutorials can share one level.
        for(int index = 0; index < this.tutorialData.Length; index++)
        {
            TutorialData data = this.tutorialData[index];
            if(currentLevel == data.Level)
            {
                data.Show();
            }
        }
    }

    public void ResetTutorials()
    {
        for(int index = 0; index < this.tutorialData.Length; index++)
        {
            PlayerPrefs.DeleteKey(this.tutorialData[index].TutorialName);
        }
    }
}

[Serializable]
public class TutorialData
{
    [SerializeField]
    private int level = 0;
    [SerializeField]
    private string tutorialName = string.Empty;
    [SerializeField]
    private UnityEngine.Events.UnityEvent onTutorialShowed = null;

    public int Level { get { return this.level; } }
    /// <summary>
    /// The name "swipe" gives the key "tutorial_swipe", and entries with the same name share one
    /// flag.
    /// </summary>
    public string TutorialName { get { return $"tutorial_{this.tutorialName}"; } }

    public void Show()
    {
        if(PlayerPrefs.GetInt(this.TutorialName, 0) == 1)
        {
            return;
        }

        // The flag is stored after the invoke, and it is stored even when the event is null.
        this.onTutorialShowed?.Invoke();
        PlayerPrefs.SetInt(this.TutorialName, 1);
    }
}
