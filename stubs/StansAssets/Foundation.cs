// Stand-in for the Stan's Assets foundation: results, settings singletons, events and extensions.
using System;
using UnityEngine;

namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public int Code { get; }
        public string Message { get; }
        public string FullMessage => Code + "::" + Message;
        public SA_Error(int code, string message) { Code = code; Message = message; }
    }

    public class SA_Result
    {
        public SA_Error Error { get; }
        public bool IsSucceeded => Error == null;
        public SA_Result() { }
        public SA_Result(SA_Error error) { Error = error; }
    }

    public class SA_Event<T>
    {
        Action<T> m_listeners;
        public void AddListener(Action<T> listener) => m_listeners += listener;
        public void RemoveListener(Action<T> listener) => m_listeners -= listener;
        public void RemoveAllListeners() => m_listeners = null;
        public void Invoke(T arg) => m_listeners?.Invoke(arg);
    }
}

namespace SA.Foundation.Patterns
{
    // A settings asset made on first use and shared for the rest of the run.
    public abstract class SA_ScriptableSingleton<T> : ScriptableObject where T : SA_ScriptableSingleton<T>
    {
        static T s_instance;
        /// <summary>
        /// Always makes a fresh instance with default field values, whereas the real singleton
        /// loads the settings asset saved in the project's Resources.
        /// </summary>
        public static T Instance => s_instance ??= CreateInstance<T>();
    }
}

namespace SA_Extensions
{
    public static class MaterialExtensions
    {
        public static void SetAlpha(this Material material, float alpha)
        {
            var color = material.color;
            color.a = alpha;
            material.color = color;
        }
    }
}
