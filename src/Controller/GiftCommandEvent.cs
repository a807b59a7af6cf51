namespace Velterel.Controller
{
    public enum GiftCommandEvent
    {
        /// <summary>Data: the collected letter.</summary>
        GiftCollected
    }
}
