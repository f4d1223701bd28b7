/*
 * Shows a tip dialog for one power-up and lets the player fire it from there. setType picks the
 * power-up, fills in the translated name and description, and sets the button image. The button
 * handler then asks PlayManager to run the matching power-up and hides the dialog, with both steps
 * keyed off the same stored type.
 */
using System.Collections.Generic;
using Mgl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class DangerTipController : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI name;
    [SerializeField]
    private TextMeshProUGUI canhelpyou;
    [SerializeField]
    private TextMeshProUGUI desp;
    [SerializeField]
    private List<Sprite> sList;
    [SerializeField]
    private Image btnImage;
    
    private List<string> bigMoveTipName;
    private List<string> bigMoveDesp;
    
    private BigMoveTipType currentType;

    /// <summary>
    /// These entries are translation keys, not final text. Their positions must follow the integer
    /// values of BigMoveTipType, because setType indexes them with the cast enum.
    /// </summary>
    public DangerTipController() {
        bigMoveTipName = new List<string>();
        bigMoveTipName.Add("粉碎锤");
        bigMoveTipName.Add("闪电云");
        bigMoveTipName.Add("小狐狸");
        
        bigMoveDesp = new List<string>();
        bigMoveDesp.Add("粉碎锤描述");
        bigMoveDesp.Add("闪电云描述");
        bigMoveDesp.Add("小狐狸描述");
    }

    public void OnCloseBtn() {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// A type with no case here starts nothing, but the dialog still closes.
    /// </summary>
    public void OnBigMoveBtnClick() {
        switch (currentType) {
            
            case BigMoveTipType.Cloud:
                PlayManager.Instance.BigMoveLighting();
                break;
            case BigMoveTipType.Hammer:
                PlayManager.Instance.BigMoveHammer();
                break;
            case BigMoveTipType.Picker:
                PlayManager.Instance.BigMovePicker();
                break;
        }
        this.gameObject.SetActive(false);
    }

    public void setType(BigMoveTipType type) {
        
        Debug.Log(" will change bigmove tip type to :" + type);
        
        currentType = type;
        // sList is indexed the same way, so it needs one sprite per enum value.
        btnImage.sprite = sList[(int)type];
        name.text = I18n.Instance.__(bigMoveTipName[(int) type]);
        desp.text = I18n.Instance.__(bigMoveDesp[(int) type]);
        // name.text is set first so that the already translated name fills the {0} slot of the
        // translated phrase.
        canhelpyou.text = I18n.Instance.__("{0}能帮助你", name.text);
        
        Debug.Log("can help you text will be changed to " + canhelpyou);
    }
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
