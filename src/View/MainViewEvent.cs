/*
 * Declares two event keys, Started and MinutePassed; neither documents a payload.
 */
namespace Velterel.View
{
    public enum MainViewEvent
    {
        Started,
        MinutePassed
    }
}
