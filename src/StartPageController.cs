using DarkTonic.MasterAudio;
using DG.Tweening;
using EasyMobile;
using Mgl;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Application = UnityEngine.Application;

public class StartPageController : MonoBehaviour
{
    [SerializeField]
    private GameObject store;
    [SerializeField]
    private GameObject setting;

    [SerializeField]
    private TextMeshProUGUI rank;
    [SerializeField]
    private TextMeshProUGUI highScore;

    [SerializeField]
    private RectTransform endTrans;
    [SerializeField]
    private TextMeshProUGUI diamond;
    [SerializeField]
    private UnityEngine.UI.Image expCircule;
    [SerializeField]
    private UnityEngine.UI.Text rankNum;
    [SerializeField]
    private TextMeshProUGUI nextRankRewardNum;
    [SerializeField]
    private TextMeshProUGUI newLevelDesp;
    [SerializeField]
    private TextMeshProUGUI newLevelRewardDesp;
    [SerializeField]
    private GameObject rankRewardPannel;
    [SerializeField]
    private GameObject fly_diamond;
    [SerializeField]
    private GameObject diamondImage;
    [SerializeField]
    private Camera starCamera;
    [SerializeField]
    private GameObject welcomeGift;

    [SerializeField]
    private GameObject fly_diamond_gui;
    [SerializeField]
    private GameObject canvas;

    Texture2D text2d;
    private Tween tween;
    //需要买广告
    public void RemoveAd()
    {
        IAPManager.Purchase("removead");
    }

    private void Awake()
    {
        if (ApplicationModel.StartTimes == 0)
        {
            SceneManager.LoadScene("Game");
        }
        if (ApplicationModel.StartTimes == 1)
        {
            welcomeGift.SetActive(true);  
        }


        if (!ApplicationModel.Sound)
        {
            MasterAudio.MuteBus("sound");
        }
        if (!ApplicationModel.Music)
        {
            MasterAudio.MutePlaylist();
        }

    }
    void Start()
    {
        diamond.text = ApplicationModel.Diamond + string.Empty;
        highScore.text = I18n.Instance.__("最佳: {0}", ApplicationModel.BestScore + string.Empty);
        expCircule.fillAmount = 0;
        nextRankRewardNum.text =  ApplicationModel.CurrentRankInfo.gem + string.Empty;
        Debug.Log("current Rank is " + ApplicationModel.CurrentRankInfo.rank);
        rank.text = ApplicationModel.CurrentRankInfo.rank + string.Empty;

        HuaweiBridge.Instance.CheckOrders();
    }


    IEnumerator waitToFlush()
    {
        yield return new WaitForSeconds(1f);
        ExpFlushStage();
    }

    public void ExpFlushStage()
    {
        expCircule.fillAmount = 0;
        if (ApplicationModel.ExpStaged <= ApplicationModel.CurrentRankInfo.exp)
        {
            DOTween.To(() => expCircule.fillAmount, x => expCircule.fillAmount = x, (float)ApplicationModel.ExpStaged / ApplicationModel.CurrentRankInfo.exp * 0.8f + 0.2f, 1f);
        }
        else
        {
            ApplicationModel.ExpNotStaged = ApplicationModel.ExpNotStaged - (ApplicationModel.CurrentRankInfo.exp - ApplicationModel.ExpStaged);
            ApplicationModel.ExpStaged = ApplicationModel.CurrentRankInfo.exp;
            DOTween.To(() => expCircule.fillAmount, x => expCircule.fillAmount = x, (float)ApplicationModel.ExpStaged / ApplicationModel.CurrentRankInfo.exp * 0.8f + 0.2f, 1f).OnComplete(() =>
            {
                expCircule.fillAmount = 0;
                ApplicationModel.ExpStaged -= ApplicationModel.CurrentRankInfo.exp;        
                ApplicationModel.nextRank();
                rankChange();
                ApplicationModel.SavePrefab();
            });
        }
    }

    void FlyDiamondEff(int dimondCnt,int perDimond )
    {
        for (int i = 0; i < dimondCnt; ++i)
        {
            var go = Instantiate(fly_diamond_gui, canvas.transform);
            go.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f)));
            go.transform.position += UnityEngine.Random.Range(-1f, 1f) * Vector3.one * 0.8f;
            go.GetComponent<RectTransform>().DOMove(endTrans.position, UnityEngine.Random.Range(0.6f, 1.2f)).SetEase(Ease.InSine)
                .OnComplete(() => { 
                    ApplicationModel.Diamond+=perDimond;Destroy(go); 
                }); 
        }

    }


    public void WelcomeGiftBtnClick()
    {
        FlyDiamondEff(10,6);
        welcomeGift.SetActive(false);
    }

    public void RewardBtnClick()
    {
        ApplicationModel.Diamond += ApplicationModel.CurrentRankInfo.gem;
        rankRewardPannel.SetActive(false);
        ExpFlushStage();
    }

    void OnEnable()
    {
#if UNITY_EDITOR
        rank.text = ApplicationModel.CurrentRankInfo.rank + "";
#else
        rank.text = ApplicationModel.CurrentRankInfo.rank + string.Empty;
#endif
        ApplicationModel.OnDimondChange += diamondChange;
        IAPManager.PurchaseCompleted += purchaseCompleted;
        IAPManager.PurchaseFailed += purchaseFailed;
        HuaweiBridge.OnPaymentBudan += budan;
        StartCoroutine(waitToFlush());
    }

    void purchaseCompleted(IAPProduct product)
    {
        switch (product.Name)
        {
            case "100gems":
                ApplicationModel.Diamond += 100;
                break;
            case "300gems":
                ApplicationModel.Diamond += 300;
                break;
            case "600gems":
                ApplicationModel.Diamond += 600;
                break;
            case "3000gems":
                ApplicationModel.Diamond += 3000;
                break;
            case "removead":
                ApplicationModel.RemoveAd = true;
                AdManager.RemoveAds();
                break;

        }

        ApplicationModel.SavePrefab();
    }

    private void purchaseFailed(IAPProduct product)
    {
        Debug.LogError(" error purchase product : " + product.Name);
    }

    IEnumerator waitToShowMsg(string text)
    {
        yield return new WaitForSeconds(2f);
        NativeUI.Alert("通知", text);
        yield return new WaitForSeconds(2f);
        ApplicationModel.SavePrefab();
    }
    private void budan(string msg)
    {
        var _num = int.Parse(msg);
        FlyDiamondEff(_num/10, 10);
        StartCoroutine(waitToShowMsg("您购买的"+ _num + "宝石已经补发到您的账户"));
        
    }

    void OnDisable()
    {
        ApplicationModel.OnDimondChange -= diamondChange;
        IAPManager.PurchaseCompleted -= purchaseCompleted;
        IAPManager.PurchaseFailed -= purchaseFailed;
        HuaweiBridge.OnPaymentBudan -= budan;

    }

    void diamondChange(int val)
    {
        diamond.text = val + string.Empty;
    }

    void rankChange()
    {
#if UNITY_EDITOR
        rank.text = ApplicationModel.CurrentRankInfo.rank + "";
#else
        rank.text = ApplicationModel.CurrentRankInfo.rank + string.Empty;
#endif
        nextRankRewardNum.text = ApplicationModel.CurrentRankInfo.gem + string.Empty;
        if (rankRewardPannel.activeSelf)
        {
            ApplicationModel.Diamond += ApplicationModel.CurrentRankInfo.gem;
        }
        rankRewardPannel.SetActive(true);
        newLevelDesp.text  = I18n.Instance.__("新等级: {0}", ApplicationModel.CurrentRankInfo.rank);
        newLevelRewardDesp.text  = I18n.Instance.__("恭喜! {0}颗钻石", ApplicationModel.CurrentRankInfo.gem);
    }

    public void Tutorial()
    {
        ApplicationModel.Tutorial = true;
        SceneManager.LoadScene("Game");
    }

    public void RateUs()
    {
        if (MobileNativeRatingRequest.CanRequestRating())
        {
            MobileNativeRatingRequest.RequestRating();
        }
        else
        {
            string url = "market://details?id=" + Application.identifier;
            Application.OpenURL(url);
        }
    }

    IEnumerator SaveScreenshotAndShare()
    {

        yield return new WaitForEndOfFrame();

        MobileNativeShare.SaveScreenshot("screenshot");
        if (text2d != null)
        {
            Destroy(text2d);
        }
        text2d = MobileNativeShare.CaptureScreenshot();
        MobileNativeShare.ShareTexture2D(text2d,"screenshot", "BlockBlob, This is FUNNNN... ", string.Empty);


    }

    public void ShareUs()
    {
        StartCoroutine(SaveScreenshotAndShare());
    }


    public void OnStoreBtnClick()
    {
        store.transform.GetChild(0).transform.localPosition = new Vector3(-1000, store.transform.GetChild(0).transform.localPosition.y,store.transform.GetChild(0).transform.localPosition.z);
        store.SetActive(true);
        store.transform.GetChild(0).transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutSine);
    }

    public void OnStoreCloseBtnClick()
    {
        store.transform.GetChild(0).transform.DOLocalMoveX(1000, 0.5f).SetEase(Ease.InSine).OnComplete(() =>
        {
            store.SetActive(false);
        });
    }

    public void OnSettingBtnClick()
    {
        setting.SetActive(true);
    }

    public void OnSettingCloseBtnClick()
    {
        setting.SetActive(false);
    }

    public void OnStartgameBtnClick()
    {
        SceneManager.LoadScene("Game");
    }
    // Update is called once per frame
    void Update()
    {

    }
}
