// Stand-in for the phone's side: Unity's Java player class and the phone's activity that opens this
// scene. The activity keeps the calls it got, reports an answer back to the scene, and reads its
// strings from strings.xml beside it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        // One activity for the process.
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject.Find(gameObjectName).SendMessage(methodName, message);
        }
    }

    public class UnityPlayerActivity
    {
        public readonly List<string> calls = new List<string>();

        public bool finished => calls.Contains("finishSelf");

        public void answerCall()
        {
            calls.Add("answerCall");
            UnityPlayer.UnitySendMessage("HomeController", "AnswerAnimation", string.Empty);
        }

        public void refuseCall() => calls.Add("refuseCall");

        public void finishSelf() => calls.Add("finishSelf");

        public string getStringByName(string name) =>
            XDocument.Load(Path.Combine(AppContext.BaseDirectory, "strings.xml")).Root.Elements("string")
                .FirstOrDefault(s => (string)s.Attribute("name") == name)?.Value;

        public string getSystemLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }
}
