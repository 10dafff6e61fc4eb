/// <summary>
/// Names two skin kinds, World and Player, with values 0 and 1.
/// </summary>
public enum SkinType
{
    World,
    Player
}
