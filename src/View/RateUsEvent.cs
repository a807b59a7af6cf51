/*
 * Event key dispatched by the rate-us view and dispatched again by its mediator.
 */
namespace Velterel.View
{
    public enum RateUsEvent
    {
        WantCollectGift
    }
}
