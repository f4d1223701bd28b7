/*
 * Runs the settings panel. It mutes or unmutes the sound bus and music playlist through
 * MasterAudio, keeps ApplicationModel's Sound and Music flags in step, and swaps the icon sprite
 * on the first child of each button. OnEnable restores the off icons from the stored flags.
 * ApplicationModel.SavePrefab runs on disable and on quit, so flag changes are saved. It also
 * offers rating through the native dialog, with a store link as fallback, and screenshot sharing
 * run as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using EasyMobile;
using Application = UnityEngine.Application;
using UnityEngine.SceneManagement;

public class SettingController : MonoBehaviour
{
    [SerializeField]
    private GameObject soundBtn;
    [SerializeField]
    private GameObject musicBtn;
  
    [SerializeField]
    private Sprite MusicOn;
    [SerializeField]
    private Sprite MusicOff;

    [SerializeField]
    private Sprite SoundOn;
    [SerializeField]
    private Sprite SoundOff;


    Texture2D text2d;

    void Start()
    {

    }

    /// <summary>
    /// When the native rating dialog can't be requested, this opens the Android market page built
    /// from the app's own identifier.
    /// </summary>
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

    /// <summary>
    /// Waits for the end of the frame so the capture holds the fully rendered frame. The previous
    /// texture is destroyed before a new capture, so only one shared screenshot texture is kept.
    /// </summary>
    IEnumerator SaveScreenshotAndShare()
    {

        yield return new WaitForEndOfFrame();

        MobileNativeShare.SaveScreenshot("screenshot");
        if (text2d != null)
        {
            Destroy(text2d);
        }
        text2d = MobileNativeShare.CaptureScreenshot();
        MobileNativeShare.ShareTexture2D(text2d, "screenshot", "BlockBlob, This is FUNNNN... ", string.Empty);


    }
    public void OnExitBtnClick()
    {
        ApplicationModel.SavePrefab();
        Application.Quit();
    }
    public void ShareUs()
    {
        StartCoroutine(SaveScreenshotAndShare());
    }

    /// <summary>
    /// Each branch flips the flag, then sets the sprite and calls SetNativeSize so the image takes
    /// on the new sprite's pixel size.
    /// </summary>
    public void toggleSound()
    {
        if (ApplicationModel.Sound==true)
        {
            MasterAudio.MuteBus("sound");
            ApplicationModel.Sound = false;
            soundBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().sprite = SoundOff;
            soundBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().SetNativeSize();
           
        }
        else
        {
            MasterAudio.UnmuteBus("sound",true);
            ApplicationModel.Sound = true;
            soundBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = SoundOn;
            soundBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().SetNativeSize();
          
        }
    }
    public void toggleMusic()
    {
        if (ApplicationModel.Music == true)
        {
            MasterAudio.MutePlaylist();
            ApplicationModel.Music = false;
            musicBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = MusicOff;
            musicBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().SetNativeSize();
        }
        else
        {
            MasterAudio.UnmutePlaylist();
            ApplicationModel.Music = true;
            musicBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = MusicOn;
            musicBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().SetNativeSize();
        }
    }

    /// <summary>
    /// Only the off state is applied here. When a flag is on, the button keeps whatever sprite the
    /// scene gave it.
    /// </summary>
    void OnEnable()
    {
        if (!ApplicationModel.Sound)
        {
            soundBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().sprite = SoundOff;
            soundBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().SetNativeSize();
        }
        if (!ApplicationModel.Music)
        {
            musicBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = MusicOff;
            musicBtn.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>().SetNativeSize();

        }
      
    }

    void exitGame(string msg)
    {

    }

    /// <summary>
    /// Saving on every disable keeps toggles made while the panel was open, even if the player
    /// never presses quit.
    /// </summary>
    void OnDisable()
    {
        ApplicationModel.SavePrefab();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
