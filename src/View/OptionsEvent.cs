/// <summary>
/// Raised by the options screen.
/// </summary>
public enum OptionsEvent
{
    HomeClicked,
    WantResetStats,
    WantChooseLanguage,
    /// <summary>Data: the ChooseUserView.Type to open.</summary>
    WantEditUsers
}
