using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added by HomeController.Awake: writes every log message to a fresh outLog.txt in
/// Application.persistentDataPath, and shows the last one in HomeController's m_LogText where the
/// scene gives one.
/// </summary>
public class OutLog : MonoBehaviour
{
    private string m_LogPath;

    void Awake()
    {
        m_LogPath = Path.Combine(Application.persistentDataPath, "outLog.txt");
        File.WriteAllText(m_LogPath, string.Empty);
        Application.logMessageReceived += HandleLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        File.AppendAllText(m_LogPath, type + ": " + condition + "\n");
        Text logText = GetComponent<HomeController>().m_LogText;
        if (logText != null)
        {
            logText.text = condition;
        }
    }
}
