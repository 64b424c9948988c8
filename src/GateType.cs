/// <summary>
/// Two kinds of gate: one that increases, one that decreases.
/// </summary>
public enum GateType
{
    Increase,
    Decrease
}
