using System.Collections.Generic;
using mercApp.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// The coin shop ("shop_coins"): one button per product of the billing service; a click starts
    /// its purchase. The coins arrive with the payment through GameController.OnIAPComplete.
    /// </summary>
    public class ShopCoinsPage : AShopPage
    {
        private List<Button> _items = new List<Button>();

        public override void Init()
        {
            foreach (var item in _items)
                Destroy(item.gameObject);
            _items.Clear();

            foreach (var product in Unibiller.AllPurchasableItems)
            {
                var p = product;
                var item = gameObject.AddInstance<Button>(itemPrefab);
                item.GetComponentInChildren<Text>().text = p.name + "  " + p.localizedPriceString;
                item.onClick.AddListener(() => Unibiller.initiatePurchase(p));
                _items.Add(item);
            }
        }
    }
}
