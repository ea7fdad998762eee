/*
 * Offer window showing the offer's amount, old and new prices, sale percent and a countdown to
 * SpecialOffers.offertime. It chooses coin or gem decorations by whether the good is the bank
 * currency. Show must set the offer before Open, since OnOpen reads it.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UISuperOfferInterface : WindowBase {
    const string locale_key = "offer_left_time";
    [SerializeField] Button buyNowButton;
    [SerializeField] Text timeText;
    [SerializeField] MainSlider slider;
    [SerializeField] Text saleValueText;
    [SerializeField] Text oldPrice;
    [SerializeField] Text newPrice;
    [SerializeField] Text salePercent;
    OfferType myOffer;
    public GameObject[] CoinObjects;
    public GameObject[] GemObjects;

    private void BuyDiamondsNow() {
        if (myOffer != null && myOffer.myGood != null) {
            // Starts the store purchase by the good's tag; the window closes whether or not an
            // offer was set.
            IAPWrapper.Purchase(myOffer.myGood.tag);
        }else{
            Debug.LogError("offer is null");
        }

        Close();
    }

    public void Show(OfferType pOffer) {
        myOffer = pOffer;
        Open();
    }

    private static Easing.EaseFunction dld;

    public override void OnOpen() {
        buyNowButton.onClick.AddListener(BuyDiamondsNow);
        // Remaining fraction: an offerTime of 3600 with 900 seconds left gives 0.25.
        slider.value = -(float)(Clocks.time - SpecialOffers.offertime) / myOffer.offerTime;
        saleValueText.text = myOffer.myGood.amount.ToString();
        oldPrice.text = myOffer.baseGood.price;
        newPrice.text = myOffer.myGood.price;
        salePercent.text = myOffer.sale + "% OFF";
        foreach (var go in CoinObjects) {
            go.SetActive(myOffer.myGood.id != ItemDatabase.instance.bankCurrency.id);
        }

        foreach (var go in GemObjects) {
            go.SetActive(myOffer.myGood.id == ItemDatabase.instance.bankCurrency.id);
        }
        base.OnOpen();
    }

    public override void OnClose() {
        myOffer = null;
        // Removing the listeners here pairs with the AddListener in OnOpen, so reopening does not
        // stack handlers.
        buyNowButton.onClick.RemoveAllListeners();
        UIMainInterface.MainInterface.SpecialOfferButton.GetComponent<EnhancedButton>().Pump();
        base.OnClose();
    }

    private float _tm = -1;

    private void Update() {
        if (_tm > 0) {
            _tm -= Time.deltaTime;
            return;
        }

        // Refreshes twice a second; once no time is left, it closes and shows an empty slider.
        _tm = 0.5f;
        var _tmx = SpecialOffers.offertime - Clocks.time;
        if (_tmx <= 0) {
            _tmx = 0;
            Close();
        }

        slider.SetAnimated(_tmx > 0 ? (float) _tmx / myOffer.offerTime : 0, 0.5f, Easing.easeInOutElastic);
        timeText.text = Language.Get(locale_key,Clocks.SecToTime(_tmx));
    }
}
