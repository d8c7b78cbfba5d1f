namespace Syrorix.Models.Configuration
{
    public enum SalesTransferMethod
    {
        IndividualSale = 1,
        GroupedByDateAndStore = 2
    }
}
