/*
 * Runs the store panel. Each buy button stores its gem count in waitToBuy and starts a payment
 * through HuaweiBridge. When HuaweiBridge.OnPaymentSuccess fires, paymentSuccess turns that count
 * into flying diamond icons. A completed rewarded ad grants gems through the same effect, gated by
 * ApplicationModel.VideoCntDown. Gems reach ApplicationModel.Diamond one icon at a time as each
 * animation ends, not at the moment payment succeeds. Handlers are attached in OnEnable and
 * removed in OnDisable, so callbacks arrive only while the store is active.
 */
using DG.Tweening;
using EasyMobile;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoreController : MonoBehaviour
{
    [SerializeField]
    private GameObject fly_diamond_gui;
    [SerializeField]
    private GameObject Canvas;
    [SerializeField]
    private RectTransform endTrans;

    /// <summary>
    /// 买的颗数
    /// </summary>
    int waitToBuy;

    void Start()
    {

    }

    public void OnCloseBtnClick()
    {

        // Slides the panel left and deactivates the object only after the tween ends. Deactivating
        // also runs OnDisable, which removes the event handlers.
        transform.GetChild(0).transform.DOLocalMoveX(-1000, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    void paymentSuccess(string msg)
    {
        Debug.Log(" in fly paymentSuccess ");
        // Splits the stored purchase into icons worth 10 gems each. For example, waitToBuy 500
        // gives 50 icons of 10.
        FlyDiamondEff(waitToBuy / 10, 10);
    }




    void OnEnable()
    {
        Umeng.Analytics.Event("storeopen");
        Advertising.RewardedAdCompleted += RewardAdCompleted;
        Advertising.RewardedAdSkipped += RewardAdSkiped;
        InAppPurchasing.RestoreCompleted += restoreComplete;
        InAppPurchasing.RestoreFailed += restoreFailed;

        HuaweiBridge.OnPaymentSuccess += paymentSuccess;
    }

    void OnDisable()
    {
        Umeng.Analytics.Event("storeclose");
        Advertising.RewardedAdCompleted -= RewardAdCompleted;
        Advertising.RewardedAdSkipped -= RewardAdSkiped;
        InAppPurchasing.RestoreCompleted -= restoreComplete;
        InAppPurchasing.RestoreFailed -= restoreFailed;

        HuaweiBridge.OnPaymentSuccess -= paymentSuccess;


    }


    void restoreComplete()
    {
        NativeUI.Alert("Notice", "restore purchase success");
    }

    void restoreFailed()
    {
        NativeUI.Alert("Notice", "restore purchase failed");
    }

    /// <summary>
    /// The price goes first and the gem amount is passed last, as a string.
    /// </summary>
    void payForProduct(string name, string desp, float price, int gemamount)
    {
        HuaweiBridge.Instance.PayForProduct(price, name, desp, "" + gemamount);
    }

    public void Buy100()
    {
        waitToBuy = 100;
        payForProduct("100宝石", "100宝石", 6, 100);
    }

    public void Buy300()
    {
        // The 300 button stores and charges for 500 gems, which is the listed 300 plus 200.
        waitToBuy = 500;
        payForProduct("300+200宝石", "300+200宝石", 18, 500);
    }

    public void Buy600()
    {
        waitToBuy = 600;
        payForProduct("600宝石", "600宝石", 30, 600);
    }

    public void Buy3000()
    {
        waitToBuy = 3000;
        payForProduct("3000宝石", "3000宝石", 128, 3000);
    }

    public void RemoveAd()
    {
        payForProduct("去广告", "去广告", 6, 0);
    }

    void getLocalizedProductData()
    {
        ProductMetadata metadata = InAppPurchasing.GetProductLocalizedData("100gems");
        Debug.Log("100 gems localized price string is " + metadata.localizedPriceString);
    }

    void RewardAdSkiped(RewardedAdNetwork network, AdLocation location)
    {
        Umeng.Analytics.Event("rewardvideoskip");
    }

    void RewardAdCompleted(RewardedAdNetwork network, AdLocation location)
    {
        // Ten icons worth 1 each, so a completed rewarded ad gives 10 gems.
        FlyDiamondEff(10,1);
        Umeng.Analytics.Event("rewardvideocomplete");
    }

    void FlyDiamondEff(int dimondCnt, int perDimond)
    {
        Debug.Log(" in fly diamond ");
        for (int i = 0; i < dimondCnt; ++i)
        {
            var go = Instantiate(fly_diamond_gui, Canvas.transform);
            go.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f)));
            // Adds the same random amount to all three axes, so icons scatter along a diagonal by
            // up to 0.8 units either way.
            go.transform.position += UnityEngine.Random.Range(-1f, 1f) * Vector3.one * 0.8f;
            // Each icon moves to endTrans over a random 0.6 to 1.2 seconds. Only on completion
            // does it add its share to Diamond and destroy itself.
            go.GetComponent<RectTransform>().DOMove(endTrans.position, UnityEngine.Random.Range(0.6f, 1.2f)).SetEase(Ease.InSine)
                .OnComplete(() => {
                    ApplicationModel.Diamond += perDimond; Destroy(go);
                });
        }

    }


    public void RestorePurchase()
    {
        InAppPurchasing.RestorePurchases();
    }


    public void SeeRewardAd()
    {
        // While the countdown is above zero the button does nothing. The countdown is reset only
        // when an ad is ready and actually shown.
        if (ApplicationModel.VideoCntDown > 0)
        {
            return;
        }
        Umeng.Analytics.Event("rewardvideostart");
        if (Advertising.IsRewardedAdReady())
        {
            ApplicationModel.ResetVideoCntDown();
            Advertising.ShowRewardedAd();
        }
        else
        {
            NativeUI.Alert("Alert", "video is not ready yet, try again later");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
