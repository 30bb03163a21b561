/*
 * Keeps one controller alive across scene loads and runs two polling loops, each waiting 60
 * seconds per pass. CreatApplicationController builds it once and stores it in Init, and Start
 * launches both loops. One loop returns the user to the Login scene once
 * UserDataHelper.ExpirationTime has passed. The other fetches per-scene use counts from
 * LoginController.NetworkApi and hands the ones that differ from GlobeClass.SceneClicks to a
 * background thread, which writes them through DataHelper.UpdateSceneClick. It then replaces
 * GlobeClass.SceneClicks with the fetched table, and OnDestroy aborts the latest thread if one was
 * started.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Threading;
using System.Xml;


public class ApplicationController: MonoBehaviour
{
    public static void CreatApplicationController()
    {
        if(Init==null)
        {
            GameObject AppController=new GameObject();
            AppController.AddComponent<ApplicationController>();
            AppController.name="ApplicationController";
            Init=AppController.GetComponent<ApplicationController>();
            // DontDestroyOnLoad keeps this object and its running coroutines alive when another
            // scene loads.
            DontDestroyOnLoad(AppController);
        }
    }

    public static ApplicationController Init;

    private Thread UpdateClick;
    
    void Start()
    {
        // Both coroutines are started by name so that each can restart itself by the same name.
        StartCoroutine("GetUserExpirationTime");
        StartCoroutine("GetSceneClickCount");
    }

    IEnumerator GetUserExpirationTime()
    {
        yield return new WaitForSeconds(60f);
        // The check runs once a minute, so expiry is noticed up to 60 seconds late; after Destroy,
        // Init compares equal to null under Unity's object equality, so CreatApplicationController
        // can build a new instance.
        if (UserDataHelper.ExpirationTime < DateTime.Now)
        {
            Application.LoadLevel("Login");
            Destroy(this.gameObject);
        }
        else
        {
            yield return StartCoroutine("GetUserExpirationTime");
        }
    }

    IEnumerator GetSceneClickCount()
    {
        yield return new WaitForSeconds(60f);
        WWWForm message=new WWWForm();
        message.AddField("a","sceneuse");
        WWW NetworkObject=new WWW(LoginController.NetworkApi,message);
        yield return NetworkObject;
        if(string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XDT=new XmlDocument();
            XDT.LoadXml(NetworkObject.text);
            // The reply must have a root "note" element whose children carry id and usenum
            // attributes; Hashtable.Add throws if the same id appears twice.
            XmlNodeList nodes=XDT.SelectSingleNode("note").ChildNodes;
            Hashtable SceneCountList=new Hashtable();
            Hashtable UpdateList=new Hashtable();
            foreach(XmlNode node in nodes)
            {
                SceneCountList.Add(node.Attributes["id"].Value,node.Attributes["usenum"].Value);
                // An id missing from GlobeClass.SceneClicks, such as a newly added scene, reads as an
                // empty string and so counts as changed.
                if (node.Attributes["usenum"].Value != Convert.ToString(GlobeClass.SceneClicks[node.Attributes["id"].Value]))
                {
                    UpdateList.Add(node.Attributes["id"].Value, node.Attributes["usenum"].Value);
                }
            }
            // UpdateList is a new table on every pass, so the thread works on its own copy while
            // later passes build new ones.
            UpdateClick=new Thread(new ParameterizedThreadStart(UpdateSceneClick));
            UpdateClick.Start(UpdateList);
            // This assignment comes after the comparisons, so the next pass compares against this
            // fetch.
            GlobeClass.SceneClicks=SceneCountList;
        }
        // The loop repeats whether or not the request failed.
        yield return StartCoroutine("GetSceneClickCount");
    }
    
    private void UpdateSceneClick(object List)
    {
        Hashtable UpdateLs = (Hashtable)List;
        foreach (DictionaryEntry Node in UpdateLs)
        {
            DataHelper.UpdateSceneClick(Node.Key.ToString(), Node.Value.ToString());
        }
    }

    void OnDestroy()
    {
        if (UpdateClick != null)
        {
            UpdateClick.Abort();
        }
    }
}
