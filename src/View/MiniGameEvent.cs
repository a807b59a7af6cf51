namespace Velterel.View
{
    public enum MiniGameEvent
    {
        /// <summary>Data: the letter.</summary>
        Started,
        /// <summary>Data: the MiniGame.</summary>
        Finished,
        /// <summary>Data: MiniGameEventPayloads.HomeClicked.</summary>
        HomeClicked,
        /// <summary>Data: MiniGameEventPayloads.MustShowOutro.</summary>
        MustShowOutro
    }
}
