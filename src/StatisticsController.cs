using DarkTonic.MasterAudio;
using EasyMobile;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResponseAdInfo
{
    public int status;
    public List<AdInfo> data;
    public string msg;
}


public class StatisticsController : MonoBehaviour
{
    public StatisticsController()
    {

    }


    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void OnEnable()
    {
        ApplicationModel.OnRankChange += rankChange;
    }

    void OnDisable()
    {
        ApplicationModel.OnRankChange -= rankChange;
    }

    void rankChange()
    {
        Umeng.GA.SetUserLevel(ApplicationModel.CurrentRankInfo.rank);
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(refreshRewardVideoCntDown());
        StartCoroutine(loadAdInfoCoroutine());
#if UNITY_ANDROID
        Debug.Log(" start umeng anilitics android");
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "huawei");
        Umeng.GA.StartLevel("start");
        Umeng.GA.ProfileSignIn(SystemInfo.deviceUniqueIdentifier);
        Umeng.GA.SetUserLevel(0);
#else
#endif

    }

    IEnumerator loadAdInfoCoroutine()
    {
        WWW www = new WWW("https://gameapi.example/ad/api/v1/adInfo?appId=YOUR_APP_ID&uuid=" + SystemInfo.deviceUniqueIdentifier);
        Debug.Log(www.url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string infoStr = www.text;
            Debug.Log(infoStr);
            yield return null;
            ResponseAdInfo resp = JsonConvert.DeserializeObject<ResponseAdInfo>(infoStr);
            if (resp.status != 0)
            {
                Debug.LogWarning("resp.status is not 0" + resp);
                yield break;
            }
            if (resp.data.Count > 0)
            {
                AdInfo adInfo = resp.data[0];
                Debug.Log("loadAdInfoCoroutine..." + adInfo.showInter + "  " + adInfo.interRatio);
                ApplicationModel.AdInfo = adInfo;
                yield break;
            }

        }
        else
        {
            Debug.LogError(www.error);
            yield break;
        }

        
    }

    IEnumerator refreshRewardVideoCntDown()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            ApplicationModel.VideoCntDown--;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
           
        }
    }
}
