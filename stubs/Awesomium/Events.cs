// Stands in for Awesomium.Core's event types and its JavaScript binding types (JSValue, JSObject).
using System;
using System.Collections.Generic;

namespace Awesomium.Core
{
    public class UrlEventArgs : EventArgs
    {
    }

    public delegate void UrlEventHandler(object sender, UrlEventArgs e);

    public class LoadingFrameFailedEventArgs : EventArgs
    {
    }

    public delegate void LoadingFrameFailedEventHandler(object sender, LoadingFrameFailedEventArgs e);

    public class JavascriptMethodEventArgs : EventArgs
    {
        public string MethodName { get; internal set; }
        public JSValue[] Arguments { get; internal set; }
    }

    public delegate void JavascriptMethodEventHandler(object sender, JavascriptMethodEventArgs e);

    /// <summary>A JavaScript value: a string or number argument, or a global object.</summary>
    public struct JSValue
    {
        private readonly object value;

        internal JSValue(object value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value == null ? "undefined" : value.ToString();
        }

        public static explicit operator JSObject(JSValue v)
        {
            return (JSObject)v.value;
        }
    }

    /// <summary>A global JavaScript object whose methods are bound to C# handlers.</summary>
    public class JSObject
    {
        internal readonly Dictionary<string, JavascriptMethodEventHandler> Methods = new Dictionary<string, JavascriptMethodEventHandler>();

        public void Bind(string methodName, bool hasReturnValue, JavascriptMethodEventHandler handler)
        {
            Methods[methodName] = handler;
        }
    }
}
