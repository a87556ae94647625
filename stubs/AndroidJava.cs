// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject): by reflection onto C# classes of
// the same full name; a missing class or method throws.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly Type m_Type;
        private readonly object m_Object;

        internal AndroidJavaObject(Type type, object target)
        {
            m_Type = type;
            m_Object = target;
        }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            MethodInfo method = m_Type.GetMethod(methodName) ?? throw new MissingMethodException(m_Type.FullName, methodName);
            return (T)method.Invoke(m_Object, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// Resolves a C# type by reflection on that name, where Unity's AndroidJavaClass loads a
        /// Java class through JNI.
        /// </summary>
        public AndroidJavaClass(string className)
            : base(Type.GetType(className, true), null)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            object value = (m_Type.GetField(fieldName) ?? throw new MissingFieldException(m_Type.FullName, fieldName)).GetValue(null);
            return value is T field ? field : (T)(object)new AndroidJavaObject(value.GetType(), value);
        }
    }
}
