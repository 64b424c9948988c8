/*
 * A serializable bundle of level-start values for VoodooChinese.OnGameStarted. Its defaults are an
 * empty level string, a loop of 1 and empty property dictionaries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameStartedParameters
{
    public int ordinal;
    public string levelDefinitionID;
    public Enum progression;
    public int levelMoves;
    public int additionalMovesGranted;
    public float? numberOfObjectives;
    public Enum gameMode;
    public string seed;
    /// <summary>
    /// OnGameStarted forwards this string, so a start with no parameters reports an empty level.
    /// </summary>
    public string level = "";
    public int loop = 1;
    public Dictionary<string, object> eventProperties = new Dictionary<string, object>();
    public Dictionary<string, object> eventContextProperties = new Dictionary<string, object>();
}
