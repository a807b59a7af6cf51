namespace Velterel.Model
{
    /// <summary>
    /// Values index LocalizationIso.Codes and are stored as ints in PlayerPrefs.
    /// </summary>
    public enum LocalizationLanguage
    {
        None = 0,
        English_UK = 1,
        English_US = 2,
        French = 3,
        German = 4,
        Italian = 5,
        Portuguese = 6,
        Spanish = 7,
        SpanishLatam = 8
    }
}
