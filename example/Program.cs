/*
 * Builds the in-call scene on the engine classes, then drives it one input line at a time and
 * prints a text picture of the screen after each line. Build clears all old objects and
 * Phone.calls, creates the HomeController object with its canvas children and fills its fields,
 * then runs the first frame, so every Awake and Start sees a fully wired scene. Execute turns a
 * command into a queued SendMessage, a pointer event on a button, a head direction, a pause
 * message or a real-time wait, and then runs one more frame. Screen reads back the texts, what is
 * visible, the button depths, animator state, reticle position, playing sounds and Phone.calls.
 * Main repeats this until Phone.finished is set or input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using com.unity3d.player;
using HVR;
using HVRCORE;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the in-call scene as Unity would load it, runs frames, and feeds the
/// phone's and the gaze's events from standard input, printing the screen after each line.
/// </summary>
public class Scene
{
    /// <summary>
    /// Kept so that Execute can target the buttons and Screen can read the scene back.
    /// </summary>
    public HomeController home;
    public GameObject answerButton, refuseButton;
    public Crosshair3D crosshair;
    public CameraPosition cameraPosition;

    public static UnityPlayerActivity Phone => UnityPlayer.currentActivity;

    //像Unity加载场景一样：先清掉旧场景，再建对象、设字段，然后跑第一帧
    public static Scene Build()
    {
        // Unload destroys every object and calls OnDestroy, so a second Build starts from an empty
        // scene.
        Frames.Unload();
        Phone.calls.Clear();
        Scene scene = new Scene();
        GameObject homeObject = new GameObject("HomeController");
        homeObject.AddComponent<AudioSource>();
        HomeController home = scene.home = homeObject.AddComponent<HomeController>();
        home.m_Animator = homeObject.AddComponent<Animator>();
        // The canvas sits 3 units along +z; its 4 x 3 x 0.02 box spans z 2.99 to 3.01, so a ray
        // from the origin along +z meets it at distance 2.99.
        GameObject canvas = Child("Canvas", homeObject, 0f, 0f, 3f);
        canvas.layer = LayerMask.NameToLayer("UI");
        home.m_Canvas = canvas.AddComponent<Canvas>();
        canvas.AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 0.02f);
        home.m_Title = Child("Title", canvas, 0f, 1f, 0f).AddComponent<Text>();
        home.m_InCallName = Child("Name", canvas, 0f, 0.6f, 0f).AddComponent<Text>();
        home.m_InCallNumber = Child("Number", canvas, 0f, 0.4f, 0f).AddComponent<Text>();
        home.m_Time = Child("Time", canvas, 0f, 0.2f, 0f).AddComponent<Text>();
        home.vrPhone = Child("VrPhone", canvas, 0f, -0.5f, 0f);
        home.callingImage = Child("CallingImage", home.vrPhone, 0f, 0f, 0f).AddComponent<Image>();
        GameObject ring = Child("Ring", home.vrPhone, 0f, 0f, 0f);
        // With Ring inactive, HoverImage is not activeInHierarchy, and Screen leaves out "ring
        // fill" until the ring is switched on.
        ring.SetActive(false);
        home.hoverImage = Child("HoverImage", ring, 0f, 0f, 0f).AddComponent<Image>();
        GameObject message = Child("OtherPhoneMessage", canvas, 0f, 0f, 0f);
        message.SetActive(false);
        home.otherPhoneMessage = message.transform;
        Child("Text", message, 0f, 0f, 0f).AddComponent<Text>();
        // The length decides how long Screen lists a sound after Play; for example, "click" shows
        // for 0.3 s.
        home.menuHighlightSound = new AudioClip { name = "highlight", length = 0.3f };
        home.menuClickSound = new AudioClip { name = "click", length = 0.3f };
        home.confirmSound = new AudioClip { name = "confirm", length = 0.5f };
        home.returnSound = new AudioClip { name = "return", length = 0.5f };
        // Answer sits at x = -1 and refuse at x = 1, each at local y -0.5 under VrPhone, which is
        // itself at y -0.5.
        scene.answerButton = Button("AnswerButton", home.vrPhone, -1f, ButtonEventHandler.ButtonType.PHONE_ANSWER);
        scene.refuseButton = Button("RefuseButton", home.vrPhone, 1f, ButtonEventHandler.ButtonType.PHONE_REFUSE);
        new GameObject("HVRLayout").AddComponent<HVRLayout>();
        new GameObject("HVRRenderMgr").AddComponent<HVRRenderMgr>();
        GameObject reticle = new GameObject("Crosshair3D");
        reticle.AddComponent<Renderer>();
        scene.crosshair = reticle.AddComponent<Crosshair3D>();
        scene.cameraPosition = new GameObject("CameraPosition").AddComponent<CameraPosition>();
        // Nothing is awake before this call; the first frame runs Awake and Start in creation
        // order, so HomeController comes before the objects created after it.
        Frames.Run();
        return scene;
    }

    static GameObject Child(string name, GameObject parent, float x, float y, float z)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    static GameObject Button(string name, GameObject parent, float x, ButtonEventHandler.ButtonType type)
    {
        // Screen later reports this object's local z, which tweens on the button can move.
        GameObject button = Child(name, parent, x, -0.5f, 0f);
        button.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0.75f);
        button.AddComponent<ButtonEventHandler>().quickType = type;
        Child("Icon", button, 0f, 0f, 0f);
        return button;
    }

    /// <summary>
    /// Carries out one line of input and runs a frame; false for a line it does not know.
    /// </summary>
    public bool Execute(string line)
    {
        // Splitting on single spaces turns doubled spaces into empty words, which then fail to
        // parse and print as unknown.
        string[] words = line.Trim().Split(' ');
        // "refuse" as the second word picks the refuse button; any other word, or none, picks
        // answer.
        GameObject button = words.Length > 1 && words[1] == "refuse" ? refuseButton : answerButton;
        switch (words[0])
        {
            case "send":
                // Everything after the method name stays one value, spaces included: "send M a b"
                // gives method M and value "a b", and "send M" alone gives null.
                string text = line.Trim().Split(' ', 3).ElementAtOrDefault(2);
                HomeController.RegisterSendMessage(new SendMessageContext(words[1], text, SendMessageOptions.RequireReceiver));
                break;
            case "enter":
                button.GetComponent<EventTrigger>().OnPointerEnter(new BaseEventData());
                break;
            case "exit":
                button.GetComponent<EventTrigger>().OnPointerExit(new BaseEventData());
                break;
            case "click":
                button.GetComponent<EventTrigger>().OnPointerClick(new BaseEventData());
                break;
            case "look":
                // Needs three numbers; fewer throw IndexOutOfRangeException, which Main reports as
                // unknown.
                HVRLayoutCore.m_CamCtrObj.forward = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                break;
            case "pause":
            case "resume":
                // True for pause and false for resume; RequireReceiver logs an error when no
                // component has the method.
                home.gameObject.SendMessage("OnApplicationPause", words[0] == "pause");
                break;
            case "wait":
                // Runs frames for that many real seconds, then one more frame below.
                Frames.RunFor(Number(words[1]));
                break;
            default:
                return false;
        }
        // Every known command runs one frame, so a queued message is sent in this frame's Update.
        Frames.Run();
        return true;
    }

    /// <summary>
    /// Invariant culture keeps "0.5" valid on every locale; "0,5" throws FormatException.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public string Screen()
    {
        // Each part is listed only while it is active in the hierarchy.
        string shown = home.callingImage.gameObject.activeInHierarchy ? "calling image x=" + Format(home.callingImage.transform.localPosition.x) + " " : "";
        shown += home.hoverImage.gameObject.activeInHierarchy ? "ring fill=" + Format(home.hoverImage.fillAmount) + " " : "";
        shown += home.vrPhone.activeInHierarchy ? "phone " : "";
        shown += home.otherPhoneMessage.gameObject.activeInHierarchy ? "message \"" + home.otherPhoneMessage.FindChild("Text").GetComponent<Text>().text + "\"" : "";
        return "title: " + home.m_Title.text + " | name: " + home.m_InCallName.text + " | number: " + home.m_InCallNumber.text + " | time: " + home.m_Time.text
            + "\nshown: " + shown
            + "\nbutton z: answer " + Format(answerButton.transform.localPosition.z) + ", refuse " + Format(refuseButton.transform.localPosition.z)
            + " | animator: " + home.m_Animator.state + " | reticle: " + crosshair.transform.position
            + "\nsounds: " + string.Join(", ", home.gameObject.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name))
            + " | phone calls: " + string.Join(", ", Phone.calls);
    }

    /// <summary>
    /// Two decimals, invariant: -1 gives "-1.00" and 0.5 gives "0.50".
    /// </summary>
    static string Format(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    public static void Main()
    {
        Scene scene = Build();
        Console.WriteLine(scene.Screen());
        string line;
        // The flag is checked before each read, so input stops as soon as a command sets it.
        while (!Phone.finished && (line = Console.ReadLine()) != null)
        {
            bool known;
            try
            {
                // Exceptions thrown inside frame callbacks are logged by Frames.Invoke; only
                // errors from parsing the line itself reach this handler.
                known = scene.Execute(line);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                known = false;
            }
            Console.WriteLine(known ? scene.Screen() : "unknown: " + line);
        }
    }
}
