namespace Zenvelin.SBR2
{
    /// <summary>
    /// The direction a level is raced in.
    /// </summary>
    public enum RaceDirection
    {
        Forward,
        Backward
    }

    /// <summary>
    /// Level object that adapts to the race direction.
    /// </summary>
    public interface IRaceDirectionReceiver
    {
        void SetRaceDirection(RaceDirection raceDirection);
    }
}
