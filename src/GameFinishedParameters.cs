/*
 * Holds a finished game's status, score and level, plus two property dictionaries that start empty
 * rather than null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameFinishedParameters
{
    public bool status;
    public float score;
    public string level = "";
    public Dictionary<string, object> eventProperties = new Dictionary<string, object>();
    public Dictionary<string, object> eventContextProperties = new Dictionary<string, object>();
}
