public enum PlayerStat
{
    Jumps
}
