/*
 * Declares one event key, Finished, with no payload documented for it.
 */
namespace Velterel.View
{
    public enum GameCoverEvent
    {
        Finished
    }
}
