public enum ShakeStrength
{
    Medium
}
