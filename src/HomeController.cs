/*
 * Central singleton for the incoming call overlay: it holds the call state, the call UI texts, the
 * UI sounds and a queue of named messages. RegisterSendMessage queues contexts from any caller,
 * and Update dispatches them with SendMessage by method name, which can reach the private handlers
 * below. handleCallerInfo and handleRinging move the state to RINGING. AnswerAnimation moves
 * RINGING to ANSWERING, and RefuseCall returns it to NONE. Sounds go through the nested
 * AudioSourceManager, which reuses idle AudioSources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HVRCORE;
using UnityEngine;
using UnityEngine.UI;

public class HomeController : MonoBehaviour
{
    public enum Sound
    {
        MENU_HIGHLIGHT,
        MENU_CLICK,
        CONFIRM,
        RETURN,
    }

    public enum PhoneAnim
    {
        ANSWER,
        REFUSE
    }
  
    public enum PhoneRefuse
    {
        ACTIVE,//主动拒绝电话
        PASSIVE//打电话的对方主动挂掉电话
    }

    public enum PhoneState
    {
        NONE,
        RINGING,//正在响铃
        ANSWERING//接通中
    }

    //phone_calling
    public Text m_Title;
    public Text m_InCallName;
    public Text m_InCallNumber;
    public Text m_Time;

    //phone answer and refuse animator
    public Animator m_Animator;

    public Image callingImage;
    public Image hoverImage;

    /// <summary>
    /// Read by the message handlers to decide whether a caller, answer or end event applies.
    /// </summary>
    private PhoneState m_PhoneState = PhoneState.NONE;//初始化为无电话状态

    public Canvas m_Canvas;

    public Text m_LogText;

    //HomeController单例
    private static HomeController m_HomeController;

    //class for context of SendMessage
    private static Queue<SendMessageContext> m_QueuedMessages
        = new Queue<SendMessageContext>();

    //全局音效
    private AudioSource audioEmitter;
    public AudioClip menuHighlightSound;
    public AudioClip menuClickSound;
    public AudioClip confirmSound;
    public AudioClip returnSound;


	//全局文本字体
	private static Font allTextFont = null;

    //设置其他手机的状态信息
    public GameObject vrPhone;
    public Transform otherPhoneMessage;
    Text messageText;
    bool isFirstCallEnd = false;
    private string language=string.Empty;
    /// <summary>
    /// True only for the exact string "zh". Values such as "zh-CN" give false, and so does the
    /// empty default before Awake sets the language.
    /// </summary>
    public bool IsLanguageZH
    {
        get
        {
            if (language.Equals("zh"))
            {
                return true;
            }
            return false;
        }

    }

    void Awake()
    {
        // Without a canvas, none of the setup below runs, so fonts, audio, messageText and the
        // audio manager's GameObject stay unset.
        if (m_Canvas == null)
        {
            Debug.LogError("No UICanvas");
            return;
        }
		// The font is kept in a static field that every SetTextFont call reads, so it must be
		// loaded before those calls.
		allTextFont=Resources.Load<Font>("Font/Roboto");

		audioEmitter = GetComponent<AudioSource> ();
		gameObject.AddComponent<OutLog>();
        language = ConnectAndroid.GetSystemLanguage();

		SetTextFont (m_Title);
        m_Title.text = ConnectAndroid.GetStringByName(ResourceUtils.PHONE_INCOMING);

		SetTextFont (m_Time);

		SetTextFont (m_InCallName);
		SetTextFont (m_InCallNumber);

        // Needs a child named "Text" under otherPhoneMessage. If that child is missing, Find
        // returns null and GetComponent throws.
        messageText = otherPhoneMessage.FindChild("Text").GetComponent<Text>();
		SetTextFont (messageText);

        // Must run before any Play call, because Play adds new AudioSources to this GameObject.
        HomeController.AudioSourceManager.Instance.Init(gameObject);
    
    }


    public static HomeController Instance()
    {
        // Unity's bool conversion is false for a destroyed object too, so a destroyed instance
        // triggers a fresh scene search.
        if (!m_HomeController)
        {
            m_HomeController = FindObjectOfType(typeof(HomeController)) as HomeController;
            if (!m_HomeController)
                Debug.LogError("There needs to be one active HomeController script on a GameObject in your scene.");
        }

        return m_HomeController;
    }


    void Start()
    {
        HVRPluginCore.HVR_ResetSensorOrientation();
        HVRPluginCore.HVR_ResetSensorYaw();
		InitCameraProperties (HVRLayoutCore.m_LeftCamObj);
		InitCameraProperties (HVRLayoutCore.m_RightCamObj);

        TweenPlayer tweenPlayer = TweenPlayer.GetTweenPlayer(callingImage.gameObject);
        tweenPlayer.CrossBySelf(38, -322, 2);
    }

    
	void InitCameraProperties(Transform cameraTransform)
	{
		Camera eyeCamera = cameraTransform.GetComponent<Camera>();
		eyeCamera.clearFlags = CameraClearFlags.Color;
		eyeCamera.backgroundColor = Color.black;
        eyeCamera.cullingMask = -1;
        // A mask of -1 shows every layer, and this clears the UI layer's bit. With the UI on layer
        // 5, only bit 5 is cleared. If the name is unknown, NameToLayer gives -1, and -1 & 31 = 31
        // clears layer 31 instead.
        eyeCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer(HVRCORE.HVRDefCore.m_UILayerName) & 31));
    }

    private void OnDisable()
    {
    }

    //SetPhoneState
    public void SetPhoneState(PhoneState state) 
    {
        m_PhoneState = state;
    }

    //GetPhoneState
    public PhoneState GetPhoneState()
    {
        return m_PhoneState;
    }

    //播放phone动画
    public void PlayPhoneAnim(PhoneAnim anim)
    {
        Debug.Log("PlayPhoneAnim animType is " + anim);

        if (m_Animator == null)
        {
            Debug.Log("PlayPhoneAnim m_Animator is null！");
            return;
        }
        switch (anim)
        {
            case PhoneAnim.ANSWER:
                // The strings must match state names in the Animator controller, or Play finds
                // nothing to run.
                m_Animator.Play("PhoneAnswer");
                break;
            case PhoneAnim.REFUSE:
                m_Animator.Play("RefusePhoneAfterAnswer");
                break;
        }
    }
    public void PlayHighLightSound()
    {
        PlaySound(HomeController.Sound.MENU_HIGHLIGHT);
    }

    public void PlayClickSound()
    {
        PlaySound(HomeController.Sound.MENU_CLICK);
    }

    public void PlaySound(HomeController.Sound sound)
    {
        Debug.Log("HomeController PlaySound: " + sound);

        AudioClip clip = null;

        switch (sound)
        {
            case HomeController.Sound.MENU_HIGHLIGHT:
                clip = menuHighlightSound;
                break;
            case HomeController.Sound.MENU_CLICK:
                clip = menuClickSound;
                break;
            case HomeController.Sound.CONFIRM:
                clip = confirmSound;
                break;
            case HomeController.Sound.RETURN:
                clip = returnSound;
                break;
            default:
                // Unknown values return early. Null clips for known values are dropped inside
                // AudioSourceManager.Play.
                return;
        }

        // Play clip
        HomeController.AudioSourceManager.Instance.Play(clip);
    }

    //////////////////////以下为弹出自身打电话的相关处理
    void handleCallerInfo(string callerInfo)
    {
        //当电话状态为NONE的时候
        if (m_PhoneState == PhoneState.NONE)
        {
            Debug.Log("handleCallerInfo ");
            m_PhoneState = PhoneState.RINGING;
            // Expects a JSON object. If callerNumber is absent, the number text keeps whatever
            // value it showed before.
            Dictionary<string, object> info = MiniJSON.Json.Deserialize(callerInfo) as Dictionary<string, object>;
            if (info.ContainsKey("callerName"))
            {
                m_InCallName.text = info["callerName"] as string;
            }
            else {
                m_InCallName.text = ConnectAndroid.GetStringByName(ResourceUtils.PHONE_CALLER_NAME);
            }
            if (info.ContainsKey("callerNumber"))
            {
                m_InCallNumber.text = info["callerNumber"] as string;
            }
        }
    }

    void handleRinging(string info) 
    {
        Debug.Log("handleRinging ");
        // Sets RINGING unconditionally, even when a call is already being answered.
        m_PhoneState = PhoneState.RINGING;
        
    }

    void handleEndCall(string info)
    {
        Debug.Log("handleEndCall ");
        // An end event while idle is ignored, so an end that follows RefuseCall does nothing.
        if (m_PhoneState == PhoneState.RINGING || m_PhoneState == PhoneState.ANSWERING)
        {
            RefuseCall(PhoneRefuse.PASSIVE);
        }
    }
    /// <summary>
    /// 接听电话
    /// </summary>
    public void AnswerCall()
    {
        Debug.Log("HomeController AnswerCall state = " + m_PhoneState);
        //接听电话由通话app实现
        ConnectAndroid.AnswerCall();
    }

    /// <summary>
    /// 接听的同时处理动画等
    /// </summary>
    public void AnswerAnimation()
    {
        // The RINGING guard stops a second call from starting duplicate timer coroutines.
        if (m_PhoneState == PhoneState.RINGING)
        {
            callingImage.gameObject.SetActive(false);
            hoverImage.transform.parent.gameObject.SetActive(true);
            StartCoroutine(CallingTimerCoroutine());
            StartCoroutine(CallingTimerCrossCoroutine());
            HomeController.Instance().PlayPhoneAnim(PhoneAnim.ANSWER);
            HomeController.Instance().SetPhoneState(PhoneState.ANSWERING);
        }
    }

    /// <summary>
    /// 拒绝电话
    /// </summary>
    /// <param name="refuseFlag">Whether the call is refused actively or passively.</param>
    public void RefuseCall(PhoneRefuse refuseFlag)
    {
        Debug.Log("HomeController RefuseCall state = " + m_PhoneState + " flag = " + refuseFlag);
       
        // The state is reset first, so an end event that arrives after a refusal finds NONE and is
        // ignored.
        m_PhoneState = PhoneState.NONE;
        if (refuseFlag == PhoneRefuse.ACTIVE)
        {
            ConnectAndroid.RefuseCall();
            // An active refusal tells Android, then finishes after 0.3 seconds through Invoke by
            // method name. A passive end finishes at once.
            Invoke("FinishSelf",0.3f);
        }
        else if (refuseFlag == PhoneRefuse.PASSIVE)
        {
            FinishSelf();
        }
    }

    /////////////////////通话动画///////////////
    private IEnumerator CallingTimerCoroutine()
    {
        DateTime startTime = DateTime.Now;
        m_Title.text = ConnectAndroid.GetStringByName(ResourceUtils.PHONE_INCALL);
        while (true)
        {
            // Worked example: 3725 s gives hour 1, minutes 62 % 60 = 2, seconds 5, so "01:02:05".
            // 65 s gives "01:05".
            float time = (float)(DateTime.Now - startTime).TotalSeconds;
            int hour = (int)(time / 60 / 60);
            int minutes = (int)(time / 60) % 60;
            int seconds = (int)(time % 60);
            string strTime = hour == 0 ? string.Format("{0:00}:{1:00}", minutes, seconds) : string.Format("{0:00}:{1:00}:{2:00}", hour, minutes, seconds);
			Debug.Log("CallingTimerCoroutine strTime = " + strTime);
			m_Time.text = strTime;
            // The loop never exits by itself; Unity stops it when the GameObject is deactivated or
            // destroyed.
            yield return new WaitForSeconds(1);
        }
    }

    /////////////////////通话动画///////////////
    private IEnumerator CallingTimerCrossCoroutine()
    {
        DateTime startTime = DateTime.Now;
        hoverImage.fillAmount = 0f;
        while (true)
        {
            float time = (float)(DateTime.Now - startTime).TotalSeconds;
            // The fill runs from 0.06 to just under 0.94 and restarts every minute. For example,
            // 30 s gives 0.06 + 0.44 = 0.5.
            float factor = time % 60 / 60.0f * 0.88f;
            hoverImage.fillAmount = 0.06f + factor;

            yield return null;
        }
    }
    

    private void FinishSelf()
    {
        //结束自己
        ConnectAndroid.FinishSelf();
    }

    void Update()
    {
        // Drains the whole queue each frame on the main thread. Because the queue is static,
        // messages registered before this object exists wait until its Update runs.
        while (m_QueuedMessages.Count > 0)
        {
            var context = m_QueuedMessages.Dequeue();
            SendMessage(context.m_MethodName, context.m_Value, context.m_Options);
        }
    }

    public static void RegisterSendMessage(SendMessageContext context)
    {
        m_QueuedMessages.Enqueue(context);
    }
    void OnApplicationPause(bool pauseState)
    {
        Debug.Log("HomeController OnApplicationPause " + pauseState);

        // The yaw is reset only on resume, not when the app pauses.
        if (!pauseState)
        {
            HVRPluginCore.HVR_ResetSensorYaw();
        }
        
    }

	public void SetTextFont(Text text)
	{
		// Assigns null if Awake returned before the font was loaded.
		text.font = allTextFont;
	}

    void ShowPhoneStateMessage(string message)
    {
        if (otherPhoneMessage != null) {
            Debug.Log("HomeController ShowPhoneStateMessage ");
            otherPhoneMessage.gameObject.SetActive(true);
            if (messageText != null)
            {
                messageText.text = message;
            }
            // Hides the phone UI while the other-phone message is shown. DismissPhoneStateMessage
            // restores it.
            vrPhone.SetActive(false);
        }
    }
    
    void DismissPhoneStateMessage(string message)
    {
        // After RefreshPhoneState sets this flag, dismissing is blocked for good, because nothing
        // in the class clears it.
        if (isFirstCallEnd)
        {
            return;
        }
        Debug.Log("HomeController DismissPhoneStateMessage ");
        // Acts only while the panel is visible, so a dismiss without a prior show leaves vrPhone
        // unchanged.
        if (otherPhoneMessage != null && otherPhoneMessage.gameObject.activeInHierarchy) {
            if (messageText != null)
            {
                messageText.text = message;
            }
            otherPhoneMessage.gameObject.SetActive(false);
            vrPhone.SetActive(true);
            
        }

    }

    private void RefreshPhoneState(string freshInfo)
    {
        isFirstCallEnd = true;
    }

	/// <summary>
	/// A lazily created singleton that pools AudioSources on one GameObject, so overlapping sounds
	/// each get their own source.
	/// </summary>
	private sealed class AudioSourceManager
	{
		private List<AudioSource> audioSources;
		private GameObject mGameObject;

        private AudioSourceManager()
		{
			audioSources = new List<AudioSource>();
		}

		static AudioSourceManager instance = null;

		public static AudioSourceManager Instance
		{
			get 
			{
				if (instance == null)
				{
                    instance = new AudioSourceManager();
				}
				return instance;
			}
		}


        public void Init(GameObject gameobject)
        {
            mGameObject = gameobject;
        }

        public void Play(AudioClip clip)
		{
			if (clip == null) 
			{
				return;
			}

			AudioSource source = null;

			// Takes the first idle source. If all are busy, a new one is added, so the pool grows
			// to the peak number of overlapping sounds and never shrinks.
			foreach (AudioSource audioSource in audioSources)
			{
				// The null check skips sources whose component has been destroyed.
				if (audioSource != null && !audioSource.isPlaying)
				{
					source = audioSource;
					break;
				}
			}

			if (source == null)
			{
                source = mGameObject.AddComponent<AudioSource>();
				audioSources.Add(source);
			}

			source.clip = clip;
			source.Play();
		}
	}
}
