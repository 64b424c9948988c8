/*
 * Tracks progress through chapters of Levels as a chapter index plus a level index within that
 * chapter. Both indices and a UI level counter are restored from PlayerPrefs when the asset is
 * enabled and saved whenever their property setters run. ProceedToNextLevel and
 * ProceedToPreviousLevel step through levels, crossing chapter boundaries and jumping to the
 * configured restart chapter and level at either end. SetLevel jumps straight to a position and
 * recomputes the UI counter as a flat index. The chapter must be set before the level, because the
 * level clamp reads the current chapter's length.
 */
using IxraLin.Game;
using IxraLin.Game.LevelSystem;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Framework/Game/" + "LevelSystem")]
public class LevelSystem : SerializedScriptableObject
{
    private const string levelKey = "level";
    private const string chapterKey = "chapter";
    private const string virtualLevel = "virtualLevel";

    /// <summary>
    /// Each SubLevel is one chapter, holding that chapter's levels in order.
    /// </summary>
    [SerializeField] protected SubLevel[] levels;

    [SerializeField] protected ScriptableObjectArchitecture.GameEventBase onLevelsReset;

    [SerializeField] protected ScriptableObjectArchitecture.GameEventBase onChapterReset;

    [SerializeField] protected ScriptableObjectArchitecture.IntGameEvent onLevelPassed;
    [SerializeField] protected ScriptableObjectArchitecture.IntGameEvent onChapterPassed;

    [SerializeField] protected int restartChapterIndex;
    [SerializeField] protected int restartLevelIndex;

    protected int currentLevelIndexInChapter;
    protected int currentChapterIndex;

    private int virtualLevelIndexForUI;

    private int MaxChapterIndex()
    {
        return levels.Length - 1;
    }

    /// <summary>
    /// Measures the restart chapter, not the current one.
    /// </summary>
    private int MaxLevelIndex()
    {
        return levels[restartChapterIndex].Levels.Length - 1;
    }

    private void OnEnable()
    {
        // The chapter is restored first because the level setter clamps against the current
        // chapter's level count.
        CurrentChapterIndex = PlayerPrefs.GetInt(chapterKey, 0);
        CurrentLevelIndexInChapter = PlayerPrefs.GetInt(levelKey, 0);
        VirtualLevelIndexForUI = PlayerPrefs.GetInt(virtualLevel, 0);
    }

    public Level Current => levels[CurrentChapterIndex].Levels[CurrentLevelIndexInChapter];

    public virtual int LevelCountInChapter => levels[currentChapterIndex].Levels.Length;

    public virtual int CurrentChapterIndex
    {
        get => currentChapterIndex;
        private set
        {
            // The field is clamped but the raw value is saved: storing 7 with three chapters keeps
            // 2 in memory and writes 7, which the next load clamps again.
            currentChapterIndex = Mathf.Clamp(value, 0, levels.Length - 1);
            PlayerPrefs.SetInt(chapterKey, value);
        }
    }

    public int VirtualLevelIndexForUI
    {
        get => virtualLevelIndexForUI;
        private set
        {
            virtualLevelIndexForUI = value;
            PlayerPrefs.SetInt(virtualLevel, value);
        }
    }

    public virtual int CurrentLevelIndexInChapter
    {
        get => currentLevelIndexInChapter;
        private set
        {
            currentLevelIndexInChapter = Mathf.Clamp(value, 0, LevelCountInChapter - 1);
            PlayerPrefs.SetInt(levelKey, value);
        }
    }

    /// <summary>
    /// Flattens the position across chapters: with chapters of 5 and 4 levels, chapter 1, level 2
    /// gives 5 + 2 = 7.
    /// </summary>
    public virtual int CurrentLevelIndex
    {
        get
        {
            int levelIndex = 0;
            for (int chapterIndex = 0; chapterIndex < currentChapterIndex; chapterIndex++)
            {
                levelIndex += levels[chapterIndex].Levels.Length;
            }

            levelIndex += currentLevelIndexInChapter;

            return levelIndex;
        }
    }

    public int TotalLevelCount
    {
        get
        {
            int levelCount = 0;
            for (int i = 0; i < levels.Length; i++)
            {
                levelCount += levels[i].Levels.Length;
            }

            return levelCount;
        }
    }

    [System.Serializable]
    public class SubLevel
    {
        [SerializeField] private Level[] levels;

        public Level[] Levels => levels;
    }

    /// <summary>
    /// Resets only the level within the current chapter and the UI counter; the chapter index stays
    /// as it is.
    /// </summary>
    public void ResetLevel()
    {
        CurrentLevelIndexInChapter = 0;
        VirtualLevelIndexForUI = 0;
        onLevelsReset.Raise();
    }

    /// <summary>
    /// Resets only the chapter index, leaving the level index and UI counter as they are.
    /// </summary>
    public void ResetChapter()
    {
        CurrentChapterIndex = 0;
        onChapterReset.Raise();
    }

    public void SetLevel(int chapter, int level)
    {
        CurrentChapterIndex = chapter;
        CurrentLevelIndexInChapter = level;
        SetVirtualLevel();
    }

    /// <summary>
    /// Writes the same flat index that CurrentLevelIndex computes into the saved UI counter.
    /// </summary>
    private void SetVirtualLevel()
    {
        int levelIndex = 0;
        for (int i = 0; i < currentChapterIndex; i++)
        {
            levelIndex += levels[i].Levels.Length;
        }

        levelIndex += currentLevelIndexInChapter;
        VirtualLevelIndexForUI = levelIndex;
    }

    public void ProceedToNextLevel()
    {
        // At a chapter's last level, moves to the next chapter's first level, or after the final
        // chapter to the restart position.
        if (CurrentLevelIndexInChapter == LevelCountInChapter - 1)
        {
            if (CurrentChapterIndex == levels.Length - 1)
            {
                CurrentChapterIndex = restartChapterIndex;
                CurrentLevelIndexInChapter = restartLevelIndex;
            }
            else
            {
                CurrentChapterIndex++;
                CurrentLevelIndexInChapter = 0;
            }

            // Both events carry the position after the move, not the level just finished.
            onLevelPassed.Raise(CurrentLevelIndexInChapter);
            onChapterPassed.Raise(CurrentChapterIndex);
        }
        else
        {
            CurrentLevelIndexInChapter++;
            onLevelPassed.Raise(CurrentLevelIndexInChapter);
        }

        // The UI counter keeps rising even when progress wraps to the restart point, so it can
        // exceed TotalLevelCount.
        VirtualLevelIndexForUI++;
    }

    /// <summary>
    /// Mirrors ProceedToNextLevel but raises no events; stepping back from the very first level
    /// also lands on the restart position.
    /// </summary>
    public void ProceedToPreviousLevel()
    {
        if (CurrentLevelIndexInChapter == 0)
        {
            if (CurrentChapterIndex == 0)
            {
                CurrentChapterIndex = restartChapterIndex;
                CurrentLevelIndexInChapter = restartLevelIndex;
            }
            else
            {
                CurrentChapterIndex--;
                // LevelCountInChapter already reads the chapter just decremented to, so this
                // selects that chapter's last level.
                CurrentLevelIndexInChapter = LevelCountInChapter - 1;
            }
        }
        else
        {
            CurrentLevelIndexInChapter--;
        }

        // The UI counter drops by one on every step back, including across a wrap, and is not
        // clamped at zero.
        VirtualLevelIndexForUI--;
    }
}
