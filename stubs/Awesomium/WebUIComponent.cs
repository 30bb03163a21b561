// Stands in for Awesomium.Unity's WebUIComponent: a web view that loads its Source and renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Awesomium.Core;
using UnityEngine;

namespace Awesomium.Unity
{
    public class WebUIComponent : MonoBehaviour
    {
        private Uri source;
        private bool loadPending;
        private bool disposed;
        private readonly Dictionary<string, JSObject> globalObjects = new Dictionary<string, JSObject>();

        public WebSession WebSession { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public GUIAnchor Anchor { get; set; }

        public event UrlEventHandler DocumentReady;
        public event LoadingFrameFailedEventHandler LoadingFrameFailed;

        /// <summary>Setting it starts loading the page; the outcome is raised on the next frame.</summary>
        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                loadPending = true;
            }
        }

        void Update()
        {
            if (!loadPending || disposed)
            {
                return;
            }
            loadPending = false;
            string error = Load(source);
            if (error == null)
            {
                if (DocumentReady != null)
                {
                    DocumentReady(this, new UrlEventArgs());
                }
            }
            else
            {
                Debug.Log("LoadingFrameFailed: " + source + ": " + error);
                if (LoadingFrameFailed != null)
                {
                    LoadingFrameFailed(this, new LoadingFrameFailedEventArgs());
                }
            }
        }

        /// <summary>
        /// Reads the page: a file from disk, anything else through System.Net (so
        /// WebRequest.DefaultWebProxy applies). Returns null on success, else the reason.
        /// </summary>
        private static string Load(Uri uri)
        {
            try
            {
                if (uri.IsFile)
                {
                    File.ReadAllBytes(uri.LocalPath);
                    return null;
                }
                using (WebResponse response = WebRequest.Create(uri).GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    stream.CopyTo(Stream.Null);
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public JSValue CreateGlobalJavascriptObject(string name)
        {
            JSObject obj;
            if (!globalObjects.TryGetValue(name, out obj))
            {
                obj = new JSObject();
                globalObjects[name] = obj;
            }
            return new JSValue(obj);
        }

        /// <summary>
        /// For the host: acts as the page's script calling objectName.methodName(args) on a global
        /// object made by CreateGlobalJavascriptObject; false if nothing is bound there.
        /// </summary>
        public bool CallJavascript(string objectName, string methodName, params object[] args)
        {
            JSObject obj;
            JavascriptMethodEventHandler handler;
            if (disposed || !globalObjects.TryGetValue(objectName, out obj) || !obj.Methods.TryGetValue(methodName, out handler))
            {
                return false;
            }
            JSValue[] values = new JSValue[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = new JSValue(args[i]);
            }
            handler(this, new JavascriptMethodEventArgs { MethodName = methodName, Arguments = values });
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            globalObjects.Clear();
        }
    }
}
