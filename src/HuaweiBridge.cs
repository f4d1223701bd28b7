/*
 * Bridges the game to the current Android activity for payments. Awake keeps the object across
 * scenes and records the first one as the static Instance. Start fetches the activity from
 * UnityPlayer. CheckOrders and PayForProduct call the activity by method name, so they need Start
 * to have run first. The public string callbacks re-raise results as static events, doing nothing
 * when no one is subscribed.
 */
using UnityEngine;

public class HuaweiBridge : MonoBehaviour {

    private AndroidJavaClass clazz;
    private AndroidJavaObject obj;

    // Use this for initialization
    void Start () {
        clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        obj = clazz.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void OnSuccess(string msg)
    {
        if (OnPaymentSuccess != null)
        {
            OnPaymentSuccess(msg);
        }
    }

    public void OnFail(string msg)
    {
        if (OnPaymentFail != null)
        {
            OnPaymentFail(msg);
        }
    }

    public void OnBuDan(string msg)
    {
        Debug.Log("budan : " + msg);
        if (null != OnPaymentBudan)
        {
            OnPaymentBudan(msg);
        }
    }

    
    public void CheckOrders()
    {
        obj.Call("checkOrders");
    }
    

    

    public void PayForProduct(float price, string productName, string productDesp, string amount)
    {
        // The four arguments are passed in this order to the Java method, so their order and types
        // must match its signature.
        obj.Call("payForProduct", price, productName, productDesp, amount);
    }

    public void TestPayment()
    {
        
    }

    // Update is called once per frame
    void Update () {
		
	}

    public static HuaweiBridge Instance;
    private void Awake()
    {
        // Every bridge is kept across scene loads, even when Instance is already set; a later one
        // survives but does not become the Instance.
        DontDestroyOnLoad(this);
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public delegate void PaymentSuccess(string msg);
    public static event PaymentSuccess OnPaymentSuccess;

    public delegate void PaymentCancel(string msg);
    public static event PaymentCancel OnPaymentCancel;

    public delegate void PaymentFail(string msg);
    public static event PaymentFail OnPaymentFail;

    public delegate void PaymentBudan(string msg);
    public static event PaymentBudan OnPaymentBudan;
}
