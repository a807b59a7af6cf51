namespace Velterel.View
{
    public enum ConfirmLanguageEvent
    {
        /// <summary>Data: the chosen LocalizationLanguage.</summary>
        Confirmed
    }
}
