/*
 * Shows the end-of-round score, best score and diamond count, and offers retry, home and share
 * actions. On enable it fills the labels from ApplicationModel and subscribes to its
 * diamond-change event. On disable it unsubscribes, so a hidden panel gets no updates. Sharing
 * runs as a coroutine so the screen is captured only after the frame has finished rendering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using EasyMobile;
using UnityEngine.UI;
using TMPro;
public class GameOverController : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI dimondCnt;

	[SerializeField]
	private  Text score_desp, best_score;

    Texture2D text2d;


    IEnumerator SaveScreenshotAndShare()
    {

        yield return new WaitForEndOfFrame();
        MobileNativeShare.SaveScreenshot("screenshot");
        // The previous capture is destroyed before being replaced, so repeated shares keep at most
        // one captured texture alive.
        if (text2d != null)
        {
            Destroy(text2d);
        }
        text2d = MobileNativeShare.CaptureScreenshot();
        MobileNativeShare.ShareTexture2D(text2d, "screenshot", "BlockBlob, This is FUNNNN... ", string.Empty);
    }

    public void Retry()
    {
        SceneManager.LoadScene("Game");
    }

    public void Home()
    {
        SceneManager.LoadScene("Start");
    }

    public void ShareUs()
    {
        StartCoroutine(SaveScreenshotAndShare());
    }


	private void onDimondChange(int to)
	{
		dimondCnt.text = to + string.Empty;
	}

	void OnEnable()
    {
        ApplicationModel.OnDimondChange += onDimondChange;
        // The n0 format adds digit grouping with no decimals; for example, 12345 becomes 12,345
        // under an English culture.
        score_desp.text = string.Format("{0:n0}", ApplicationModel.Curr_score);
        best_score.text = "BEST : " + string.Format("{0:n0}", ApplicationModel.BestScore);
        dimondCnt.text = ApplicationModel.Diamond + string.Empty;
    }

    private void OnDisable()
	{
        ApplicationModel.OnDimondChange -= onDimondChange;
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
