/*
 * Connects pointer click, enter and exit on a UI element to phone call actions, a highlight sound
 * and a tween. Start registers the three handlers as EventTrigger entries. On enter, the handler
 * plays the highlight sound through the HomeController singleton and runs the tween. On exit, it
 * calls the same tween method with other arguments. On click, it branches on quickType, and only
 * the two phone values do anything.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Unity adds the EventTrigger when this component is added in the editor, so the null check in
/// InitEventListener only covers objects built some other way.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class ButtonEventHandler : MonoBehaviour
{
    private EventTrigger m_EventTrigger;

    [SerializeField]
    private bool needEnterExitAnimation;

    /// <summary>
    /// OnClick has cases only for PHONE_ANSWER and PHONE_REFUSE, so a button set to any other value
    /// does nothing when clicked.
    /// </summary>
    public enum ButtonType
    {
        NONE,
        PLAYROOM,
        VIDEO,
        HOME,
        STORE,
        CINEMA,
        TUTORIAL_FLOWER,
        TUTORIAL_CAKE,
        TUTORIAL_CONGRAST,
        TABCONTROL_ALL,
        TABCONTROL_GAMES,
        TABCONTROL_APPS,
        TABCONTROL_DOWNLOADING,
        PHOTOS,
        GALVORIO_3D_VIEWER,
        ONLINEVIDEO,
        PANORAMAVIDEO,
        PANORAMAPICTURE,
        GAME,
        TUTORIAL,

        PHONE_ANSWER,
        PHONE_REFUSE
    };

    public ButtonType quickType;
    private RectTransform m_Rect;
    public GameObject[] gameObjects;
    bool isPlayroomTitleSelected = false;
    void Start()
    {
        // Listeners are attached in Start, so pointer events that arrive before Start runs reach
        // no handler here.
        InitEventListener();
        m_Rect = this.GetComponent<RectTransform>();
    }

    void Update ()
    {
        
    }

    void InitEventListener()
    {
        Debug.Log("InitEventListener ");
        m_EventTrigger = this.gameObject.GetComponent<EventTrigger>();
        if (m_EventTrigger == null)
        {
            Debug.Log("InitEventListener m_EventTrigger is null");
            m_EventTrigger = this.gameObject.AddComponent<EventTrigger>();
        }

        // Each call appends a new entry to the trigger list, so running InitEventListener a second
        // time would make every handler fire twice per event.
        SetupEventListener(EventTriggerType.PointerClick, OnPointerClick);
        SetupEventListener(EventTriggerType.PointerEnter, OnPointerEnter);
        SetupEventListener(EventTriggerType.PointerExit, OnPointerExit);
        
    }

    /// <summary>
    /// Each entry gets its own TriggerEvent, so removing one listener leaves the other event types
    /// untouched.
    /// </summary>
    void SetupEventListener(EventTriggerType eventID, UnityEngine.Events.UnityAction<BaseEventData> listener)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventID;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(listener);
        m_EventTrigger.triggers.Add(entry);
    }

    /* EventTrigger.PointerEvent */
    public void OnPointerClick(BaseEventData baseEvent)
    {
        Debug.Log("ButtonEventHandler OnPointerClick ");
        OnClick();
    }

    public void OnPointerEnter(BaseEventData baseEvent)
    {
        Debug.Log("ButtonEventHandler OnPointerEnter ");
        HomeController.Instance().PlaySound(HomeController.Sound.MENU_HIGHLIGHT);

        TweenPlayer tweenPlayer = TweenPlayer.GetTweenPlayer(this.gameObject);
        tweenPlayer.CongrastButtonAnimation(-30f, -50f, 0.3f, 0.16f);
    }
    
    public void OnPointerExit(BaseEventData baseEvent)
    {
        Debug.Log("ButtonEventHandler OnPointerExit ");
        TweenPlayer tweenPlayer = TweenPlayer.GetTweenPlayer(this.gameObject);
        tweenPlayer.CongrastButtonAnimation(0f, 0f, 0.75f, 0.16f);
    }

    void OnClick()
    {
        switch (quickType)
        {
            // This only asks the Android side to answer. The on-screen switch to the in-call view
            // happens in HomeController.AnswerAnimation, which is not called here.
            case ButtonType.PHONE_ANSWER:
                Debug.Log("OnClick PHONE_ANSWER");
                HomeController.Instance().AnswerCall();

                break;
            case ButtonType.PHONE_REFUSE:
                Debug.Log("OnClick PHONE_REFUSE phoneState = " + HomeController.Instance().GetPhoneState());
                // ACTIVE marks the refusal as made by the user. HomeController then notifies
                // Android and finishes itself after 0.3 seconds.
                HomeController.Instance().RefuseCall(HomeController.PhoneRefuse.ACTIVE);
                break;
        }
    }
}
