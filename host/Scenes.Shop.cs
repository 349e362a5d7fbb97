using prefabs;
using UnityEngine.UI;

namespace Host
{
    // The shop: the overlay's coin page "shop_coins" (one button per billing product) and the Window page
    // "rewardedAds" (one AdButton per video slot).
    public static partial class Scenes
    {
        static partial void AddShop()
        {
            var coins = Add<ShopCoinsPage>(overlay.shop.gameObject, "shop_coins", "shop_coins", false);
            coins.itemPrefab = Prefab<Button>("shopCoinsItem").gameObject;
            Add<Text>(coins.itemPrefab, "txtProduct");

            var ads = Page<RewardedAdsPage>("rewardedAds");
            ads._adButtonPrefab = Prefab<Button>("adButton").gameObject;
            ads._adButtonPrefab.AddComponent<AdButton>();
        }
    }
}
