using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using HVRCORE;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Tests of the in-call scene, each on the example's scene as the example drives it.
public class SceneTests
{
    /// <summary>
    /// xUnit makes a new SceneTests for each test, so every test starts on its own freshly built
    /// scene.
    /// </summary>
    private Scene scene = Scene.Build();

    private Scene Ring(string callerInfo = "{\"callerName\":\"Ann\",\"callerNumber\":\"5550100\"}")
    {
        scene.Execute("send handleCallerInfo " + callerInfo);
        return scene;
    }

    [Fact]
    public void IncomingCallShowsCaller()
    {
        Assert.Equal("Incoming call", scene.home.m_Title.text);
        Ring();
        Assert.Equal("Ann 5550100", scene.home.m_InCallName.text + " " + scene.home.m_InCallNumber.text);
        Assert.Equal(HomeController.PhoneState.RINGING, scene.home.GetPhoneState());
        // Caller info that arrives while already ringing leaves the shown caller unchanged.
        Ring("{\"callerName\":\"Bob\"}");
        Assert.Equal("Ann", scene.home.m_InCallName.text);
        scene.Execute("send handleEndCall");
        // Empty info shows "Unknown caller" and keeps the number shown before.
        Ring("{}");
        Assert.Equal("Unknown caller 5550100", scene.home.m_InCallName.text + " " + scene.home.m_InCallNumber.text);
        // Resetting to NONE shows that handleRinging alone also moves the phone to RINGING.
        scene.home.SetPhoneState(HomeController.PhoneState.NONE);
        scene.Execute("send handleRinging");
        Assert.Equal(HomeController.PhoneState.RINGING, scene.home.GetPhoneState());
    }

    [Fact]
    public void AnswerByGazeStartsTimerAndRing()
    {
        // AnswerAnimation before any call leaves the calling image shown and the animator
        // untouched.
        scene.Execute("send AnswerAnimation");
        Assert.True(scene.home.callingImage.gameObject.activeInHierarchy);
        Assert.Null(scene.home.m_Animator.state);
        Stopwatch watch = Stopwatch.StartNew();
        Ring().Execute("click answer");
        Assert.Equal(new[] { "answerCall" }, Scene.Phone.calls);
        Assert.False(scene.home.callingImage.gameObject.activeInHierarchy);
        Assert.Equal("In call 00:00 PhoneAnswer", scene.home.m_Title.text + " " + scene.home.m_Time.text + " " + scene.home.m_Animator.state);
        Assert.Equal(HomeController.PhoneState.ANSWERING, scene.home.GetPhoneState());
        scene.Execute("wait 1.1");
        Assert.Equal("00:01", scene.home.m_Time.text);
        Assert.True(scene.home.hoverImage.gameObject.activeInHierarchy);
        // The fill maps one minute onto 0.06 to 0.94. After 1.1 s it is at least 0.06 + 1.1 / 60 *
        // 0.88 ≈ 0.0761. Real elapsed time caps it.
        Assert.InRange(scene.home.hoverImage.fillAmount, 0.06f + 1.1f / 60f * 0.88f, 0.06f + (float)watch.Elapsed.TotalSeconds / 60f * 0.88f);
    }

    [Fact]
    public void RefuseByGazeFinishesAfterDelay()
    {
        Ring().Execute("click refuse");
        Assert.Equal(new[] { "refuseCall" }, Scene.Phone.calls);
        // finishSelf follows refuseCall only after a delay of at most 0.35 s.
        scene.Execute("wait 0.35");
        Assert.Equal(new[] { "refuseCall", "finishSelf" }, Scene.Phone.calls);
    }

    [Fact]
    public void RemoteHangUpFinishesOnlyDuringACall()
    {
        // A hang-up while idle makes no phone call.
        scene.Execute("send handleEndCall");
        Assert.Empty(Scene.Phone.calls);
        Ring().Execute("send handleEndCall");
        Assert.Equal(new[] { "finishSelf" }, Scene.Phone.calls);
    }

    private string ButtonLook(GameObject button) =>
        button.transform.localPosition.z + " " + button.transform.FindChild("Icon").localPosition.z + " " + button.GetComponent<Image>().color.a;

    [Fact]
    public void HoverTweensButtonAndExitReplacesIt()
    {
        scene.Execute("enter answer");
        Assert.Equal("highlight", scene.home.gameObject.GetComponents<AudioSource>()[1].clip.name);
        scene.Execute("wait 0.3");
        // After the 0.3 s tween, the button is at z -30, its icon at -50 and its alpha at 0.3.
        Assert.Equal("-30 -50 0.3", ButtonLook(scene.answerButton));
        scene.Execute("enter refuse");
        // Exiting straight after entering replaces the enter tween, so the button settles back at
        // rest.
        scene.Execute("exit refuse");
        scene.Execute("wait 0.3");
        Assert.Equal("0 0 0.75", ButtonLook(scene.refuseButton));
    }

    [Fact]
    public void CallingImageSweepsUntilAnswered()
    {
        scene.Execute("wait 0.3");
        float x = scene.home.callingImage.transform.localPosition.x;
        Assert.InRange(x, -322f, -1f);
        Ring().Execute("click answer");
        x = scene.home.callingImage.transform.localPosition.x;
        scene.Execute("wait 0.1");
        // Answering freezes the sweep where it stands.
        Assert.Equal(x, scene.home.callingImage.transform.localPosition.x);
    }

    [Fact]
    public void OtherPhoneStatusPanel()
    {
        scene.Execute("send ShowPhoneStateMessage Line busy");
        Assert.Equal("Line busy", scene.home.otherPhoneMessage.FindChild("Text").GetComponent<Text>().text);
        Assert.False(scene.home.vrPhone.activeInHierarchy);
        scene.Execute("send DismissPhoneStateMessage");
        Assert.False(scene.home.otherPhoneMessage.gameObject.activeInHierarchy);
        Assert.True(scene.home.vrPhone.activeInHierarchy);
        scene.Execute("send ShowPhoneStateMessage Line busy");
        // RefreshPhoneState in between makes the next dismiss leave the panel shown.
        scene.Execute("send RefreshPhoneState");
        scene.Execute("send DismissPhoneStateMessage");
        Assert.True(scene.home.otherPhoneMessage.gameObject.activeInHierarchy);
    }

    [Fact]
    public void QueuedMessageIsSentOnNextFrame()
    {
        // A registered message waits for the next frame rather than being sent at once.
        HomeController.RegisterSendMessage(new SendMessageContext("handleRinging", null, SendMessageOptions.RequireReceiver));
        Assert.Equal(HomeController.PhoneState.NONE, scene.home.GetPhoneState());
        Frames.Run();
        Assert.Equal(HomeController.PhoneState.RINGING, scene.home.GetPhoneState());
    }

    [Fact]
    public void SoundsReuseIdleSources()
    {
        scene.home.PlayHighLightSound();
        scene.home.PlayClickSound();
        AudioSource[] sources = scene.home.gameObject.GetComponents<AudioSource>();
        Assert.Equal("highlight click", sources[1].clip.name + " " + sources[2].clip.name);
        // After 0.35 s both sources are idle and are reused, so no third sound source is added.
        scene.Execute("wait 0.35");
        scene.home.PlaySound(HomeController.Sound.CONFIRM);
        scene.home.PlaySound(HomeController.Sound.RETURN);
        sources = scene.home.gameObject.GetComponents<AudioSource>();
        Assert.Equal("confirm return", sources[1].clip.name + " " + sources[2].clip.name);
        Assert.Equal(3, sources.Length);
    }

    [Fact]
    public void PhoneAnimationStates()
    {
        scene.home.PlayPhoneAnim(HomeController.PhoneAnim.REFUSE);
        Assert.Equal("RefusePhoneAfterAnswer", scene.home.m_Animator.state);
        scene.home.m_Animator = null;
        // m_Time stands in as the log text, so the message for a null animator can be read.
        scene.home.m_LogText = scene.home.m_Time;
        scene.home.PlayPhoneAnim(HomeController.PhoneAnim.ANSWER);
        Assert.Equal("PlayPhoneAnim m_Animator is null！", scene.home.m_LogText.text);
    }

    private static void Near(Vector3 expected, Vector3 actual) => Assert.InRange((actual - expected).magnitude, 0f, 0.01f);

    [Fact]
    public void EyeCamerasAndYawReset()
    {
        foreach (Transform eyeObject in new[] { HVRLayoutCore.m_LeftCamObj, HVRLayoutCore.m_RightCamObj })
        {
            Camera eye = eyeObject.GetComponent<Camera>();
            // Every layer but 5, Unity's UI layer, is drawn.
            Assert.Equal(~(1 << 5), eye.cullingMask);
            Assert.Equal(CameraClearFlags.Color, eye.clearFlags);
            Assert.Equal(Color.black, eye.backgroundColor);
        }
        // Pause keeps the head's 45° up-right gaze. Resume drops the yaw, leaving 45° up straight
        // ahead.
        scene.Execute("look 1 1 0");
        scene.Execute("pause");
        Near(new Vector3(0.71f, 0.71f, 0f), HVRLayoutCore.m_CamCtrObj.forward);
        scene.Execute("resume");
        Near(new Vector3(0f, 0.71f, 0.71f), HVRLayoutCore.m_CamCtrObj.forward);
    }

    [Fact]
    public void CameraPositionFollowsHead()
    {
        HVRLayoutCore.m_CamCtrObj.localPosition = new Vector3(1f, 2f, 3f);
        scene.Execute("look 1 0 0");
        Near(new Vector3(1f, 2f, 3f), scene.cameraPosition.transform.position);
        Near(new Vector3(1f, 0f, 0f), scene.cameraPosition.transform.forward);
        // isCamera is private. With it cleared, the object sits 0.1 beyond the head on z: (1, 2,
        // 3) becomes (1, 2, 3.1).
        typeof(CameraPosition).GetField("isCamera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene.cameraPosition, false);
        scene.Execute("look 0 1 0");
        Near(new Vector3(1f, 2f, 3.1f), scene.cameraPosition.transform.position);
        Near(new Vector3(0f, 1f, 0f), scene.cameraPosition.transform.forward);
    }

    [Fact]
    public void CrosshairModes()
    {
        Transform reticle = scene.crosshair.transform;
        // In the starting mode the reticle stays at depth 2.89 wherever the head looks.
        Assert.Equal("(0.00, 0.00, 2.89)", reticle.position.ToString());
        scene.Execute("look 0 0 -1");
        Assert.Equal("(0.00, 0.00, 2.89)", reticle.position.ToString());
        scene.crosshair.mode = Crosshair3D.CrosshairMode.FixedDepth;
        scene.Execute("look 0 0 1");
        Assert.Equal("(0.00, 0.00, 3.00)", reticle.position.ToString());
        scene.crosshair.mode = Crosshair3D.CrosshairMode.DynamicObjects;
        scene.Execute("look 0 0 1");
        Renderer renderer = scene.crosshair.GetComponent<Renderer>();
        // Dynamic mode hides the reticle when the gaze hits nothing.
        Assert.False(renderer.enabled);
        Material material = renderer.material;
        Object.Destroy(scene.crosshair.gameObject);
        // Destroying the crosshair also destroys the material instance it used.
        Assert.False(material);
    }

    [Fact]
    public void OutLogWritesEveryLine()
    {
        Debug.Log("a line to find");
        // Every Debug.Log line is appended to outLog.txt as "Log: " plus the message and a
        // newline.
        Assert.Contains("Log: a line to find\n", File.ReadAllText(Path.Combine(Application.persistentDataPath, "outLog.txt")));
    }

    [Fact]
    public void LanguageAndFont()
    {
        Assert.False(scene.home.IsLanguageZH);
        Assert.Equal("Roboto", scene.home.m_InCallName.font.name);
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        try
        {
            // The language is read when the scene is built, so a new scene is needed after
            // changing the culture.
            Assert.True(Scene.Build().home.IsLanguageZH);
        }
        finally
        {
            // Other tests expect English, which is safe to restore here because tests never run in
            // parallel.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        }
    }
}
