/*
 * Relays hammer events. onSpark plays a click sound and spawns an effect offset 0.8 left and 0.8
 * up from the hammer. onChangeState and onHammerBack forward to whatever subscribers are currently
 * registered.
 */
using UnityEngine;
using DarkTonic.MasterAudio;


public class HammerController : MonoBehaviour
{
    [SerializeField]
    private GameObject eff_hammer;


    public delegate void StateChange();
    public event StateChange OnStateChange;
    public void onSpark()
    {
        MasterAudio.PlaySound("hammerClick");

        var effect = Instantiate(eff_hammer, transform);
        effect.transform.localPosition -= Vector3.right * 0.8f;
        effect.transform.localPosition += Vector3.up * 0.8f;
    }



    public void onChangeState()
    {
        if (OnStateChange != null)
        {
            OnStateChange();
        }
    }
    




    public delegate void HammerBack();
    // Hammer中心节点，到达最大时invoke执行
    public event HammerBack OnHammerBack;
    public void onHammerBack()
    {
        if (OnHammerBack != null)
        {
            // 每次敲击的回调只用一次，下一次敲击重新注册
            var back = OnHammerBack;
            // Both events are cleared before the saved copy runs, so a handler that subscribes
            // again for the next strike keeps its new registration.
            OnStateChange = null;
            OnHammerBack = null;
            back(); 
        }
    }



    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
