/// <summary>
/// The name Slippy uses for the stat store; both names reach the same Instance.
/// </summary>
public class PlayerStatTracker : StatTrackerController
{
}
