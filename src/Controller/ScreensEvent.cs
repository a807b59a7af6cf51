namespace Velterel.Controller
{
    /// <summary>
    /// Want* events ask a command to open a screen; Must* events tell the main view to show it,
    /// with the matching ScreensEventPayloads class as data where one exists.
    /// </summary>
    public enum ScreensEvent
    {
        WantOpenMainMenu,
        WantOpenOptions,
        WantOpenCollectibles,
        WantOpenMiniGame,
        WantCloseGame,

        MustOpenGameCover,
        MustOpenConfirmLanguage,
        MustOpenChooseUser,
        MustOpenMainMenu,
        MustOpenOptions,
        MustOpenCollectibles,
        MustOpenMiniGame
    }
}
