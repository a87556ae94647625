using UnityEngine;

/// <summary>
/// A SendMessage call that HomeController.RegisterSendMessage queues; HomeController sends it on its
/// next Update.
/// </summary>
public class SendMessageContext
{
    public string m_MethodName;
    public object m_Value;
    public SendMessageOptions m_Options;

    public SendMessageContext(string methodName, object value, SendMessageOptions options)
    {
        m_MethodName = methodName;
        m_Value = value;
        m_Options = options;
    }
}
