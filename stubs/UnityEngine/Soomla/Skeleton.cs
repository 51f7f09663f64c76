// Stand-in for the Soomla store (billing).
namespace Soomla { }
namespace Soomla.Store
{
    public interface IStoreAssets { }
    public class VirtualItem { }
    public class VirtualCurrency : VirtualItem { }
    public class PurchasableVirtualItem : VirtualItem { }
    public class VirtualCurrencyPack : PurchasableVirtualItem { }
    public class VirtualGood : PurchasableVirtualItem { }
    public class VirtualCategory { }
}
