/// <summary>
/// Marks an upgrade the player can buy.
/// </summary>
public interface ISkill
{
}
