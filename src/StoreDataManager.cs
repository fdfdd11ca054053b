/// <summary>
/// The store's data.
/// </summary>
public class StoreDataManager
{
    public enum Currency
    {
        cash,
        gems,
        coins,
        giftpoints
    }
}
