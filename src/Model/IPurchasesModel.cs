namespace Velterel.Model
{
    public interface IPurchasesModel
    {
        void Load();
        void AddPurchase(Purchase.Type purchaseType);
        void AddCollectible(string letter);
        void Save();
        /// <summary>
        /// Store products with their prices; set by the purchases service before any price is read.
        /// </summary>
        Purchase[] AwailableProducts { get; set; }
    }
}
