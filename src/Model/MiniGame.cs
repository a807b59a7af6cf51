namespace Velterel.Model
{
    /// <summary>
    /// Every mini-game; the member names are the keys of each profile's saved tables.
    /// </summary>
    public enum MiniGame
    {
        TubTime,
        Clay,
        Robots,
        Puzzle,
        Tracing,
        BonusName,
        BonusBalls,
        BonusMemo,
        LivePlayingBear
    }
}
