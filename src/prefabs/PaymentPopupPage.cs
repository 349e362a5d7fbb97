/*
 * A payment popup that holds product cards. On Start, PaymentPopupPage writes fixed text into the
 * player info fields. AddProduct instantiates a PaymentProduct card for a product id, turns on its
 * hot view and records it by id. PaymentProduct holds a card's text fields, views and coin-stack
 * sprites.
 */
using UnityEngine;
using System.Collections.Generic;
using mercApp.models;
using mercApp.core;
using UnityEngine.UI;

namespace prefabs
{
    public class PaymentProduct : MonoBehaviour
    {
        public Text valueCoinGain;
        public Text valueCoinInfo;
        public Text valuePrice;
        public Text valueDiscount;
        public Text valueDiscountInfo;

        public GameObject hotView;
        public GameObject discountView;

        public Sprite[] coinStacks;
        public Image imgCoinStack;

        public string productID;

        void Start()
        {


        }

        void Update()
        {

        }
    }

    public class PaymentPopupPage : MonoBehaviour
    {
        public GameObject productPrefab;
        public GameObject productContainer;

        public Text valueUserID;
        public Text valueUsername;
        public Text valueCountry;
        public Text valueCurrency;
        public Text valueCoins;
        public Image imgFlag;

        /// <summary>
        /// Keyed by product id; adding an id twice throws ArgumentException from Dictionary.Add
        /// after the card has already been instantiated.
        /// </summary>
        Dictionary<string, PaymentProduct> products = new Dictionary<string, PaymentProduct>();

        void Start()
        {
            SetPlayerInfo();
        }

        public void SetPlayerInfo()
        {

            valueUserID.text = "todo";
            valueUsername.text = "todo";
            valueCountry.text = "todo";
            valueCurrency.text = "todo";
            valueCoins.text = "todo";
        }

        public void AddProduct(string productID)
        {
            var product = productContainer.AddInstance<PaymentProduct>(productPrefab);
            product.productID = productID;
            // The hot view is switched on for every card added here.
            product.hotView.SetActive(true);
            products.Add(product.productID, product);
        }
    }
}
