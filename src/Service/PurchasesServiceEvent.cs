/*
 * PurchasesService dispatches BuySuccess after each bought or restored product is added and saved.
 */
namespace Velterel.Service
{
    public enum PurchasesServiceEvent
    {
        BuySuccess
    }
}
