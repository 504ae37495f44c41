/// <summary>
/// Names achievement keys; members get implicit values counting from 0, so Example is 0 and
/// EatGhost is 19.
/// </summary>
public enum AchievementKeys
{
    Example,
    DaysPlayed,
    Score,
    Rank,
    Games,
    SkinUsed,
    EatPeople,
    EatCar,
    EatBuilding,
    EatCop,
    EatAnything,
    Kills,
    SerialKiller,
    MaxSize,
    Zoo,
    FirstPlace,
    EatZombie,
    EatPumpkin,
    EatTombStone,
    EatGhost,
}
