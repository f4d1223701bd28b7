/*
 * Keeps the first instance to wake as Instance; HideBanner hides the EasyMobile banner ad.
 */
using EasyMobile;
using UnityEngine;

public class AdController : MonoBehaviour {

    public static AdController Instance;

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    public void HideBanner() {
        Advertising.HideBannerAd();
    }
}
