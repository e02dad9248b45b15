/// <summary>
/// Build indexes of the game's scenes, for the loads that name them.
/// </summary>
public enum ScenesIndexes
{
    MINIGAMES = 2,
    Tutorial = 14
}
