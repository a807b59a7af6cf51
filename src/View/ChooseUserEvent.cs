namespace Velterel.View
{
    public enum ChooseUserEvent
    {
        Skiped,
        /// <summary>Data: the chosen User.</summary>
        Choosed,
        UsersChanged
    }
}
