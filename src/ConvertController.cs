/*
 * Runs a dialog that sells three uses of one of three power-ups for diamonds. ChangeType has to be
 * called first; it fills the text, price and icon and sets the state the buy button reads. Buying
 * takes diamonds from ApplicationModel, raises that power-up's counter and logs an analytics
 * event. Too few diamonds sends the player to the store instead, and either outcome hides the
 * dialog.
 */
using System.Collections.Generic;
using Mgl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConvertController : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI desp;
    [SerializeField]
    private TextMeshProUGUI priceTxt;

    [SerializeField]
    private Image typeImg;

    [SerializeField]
    private List<Sprite> spriteList;

    [SerializeField]
    private List<int> price;

    private List<string> despList;
    private int currentType;
    
    private int currentPrice;

    /// <summary>
    /// The descriptions are filled here so they exist before any ChangeType call. Their order
    /// defines the type index, matching price and spriteList.
    /// </summary>
    public ConvertController() {
        despList = new List<string>();
        despList.Add("将大块方块击碎成小方块");
        despList.Add("消除单个及其周围的方块");
        despList.Add("收集并消除相同颜色的方块");
    }

    public void OnClose() {
        this.gameObject.SetActive(false);
    }

    public void OnBuyBtnPress() {
        // A balance equal to the price is enough: buying a 30-diamond item with 30 diamonds leaves
        // 0 and adds 3 uses.
        if (ApplicationModel.Diamond >= currentPrice) {
            ApplicationModel.Diamond -= currentPrice;
            switch (currentType)
            {
                case 0:
                    ApplicationModel.FirstBigMoveCnt += 3;
                    Umeng.Analytics.Event("userConsumeHammer");
                    break;
                case 1:
                    ApplicationModel.SecondBigMoveCnt += 3;
                    Umeng.Analytics.Event("userConsumeCloud");
                    break;
                case 2:
                    ApplicationModel.ThirdBigMoveCnt += 3;
                    Umeng.Analytics.Event("userConsumePicker");
                    break;
                default:
                    break;
            }
            this.gameObject.SetActive(false);
        } else {
            PlayManager.Instance.OnStoreBtnClicked();
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// type indexes price, despList and spriteList directly, so it must be 0 to 2 and each
    /// inspector list needs at least three entries, or the indexing throws. The description is
    /// written to the label as stored.
    /// </summary>
    public void ChangeType(int type) {
        currentType = type;
        currentPrice = price[type];
        desp.text = despList[type];
        // Appending an empty string turns the int into its decimal text.
        priceTxt.text = price[type] + string.Empty;
        typeImg.sprite = spriteList[type];
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
