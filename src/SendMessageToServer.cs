/*
 * A persistent object, created on first use, posts click statistics to LoginController.NetworkApi
 * from coroutines. The static senders call Init when needed and then start a coroutine on that
 * instance. A scene click posts the user, scene and brand; on success it raises the cached count
 * in GlobeClass.SceneClicks and records it through DataHelper.AddSceneClick. A product click posts
 * the user and product id and ignores the reply.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;

/// <summary>
/// 向服务器发送登陆信息类
/// </summary>
public class SendMessageToServer: MonoBehaviour
{
    public static SendMessageToServer STS;

    /// <summary>
    /// Static callers need a MonoBehaviour instance to host coroutines; DontDestroyOnLoad lets
    /// requests already in flight finish after a scene change.
    /// </summary>
    public static void Init()
    {
        if(STS==null)
        {
            GameObject STSObject=new GameObject("STSObject");
            STSObject.AddComponent<SendMessageToServer>();
            DontDestroyOnLoad(STSObject);
            STS = STSObject.GetComponent<SendMessageToServer>();
        }
    }

    /// <summary>
    /// 场景点击量
    /// </summary>
    /// <param name="Scene_id">场景编号</param>
    public static void SendSceneMessage(string Scene_id)
    {
        if(STS==null)
        {
            Init();
        }
        STS.SceneClick(Scene_id);
    }

    public void SceneClick(string Scene_id)
    {
        StartCoroutine(Scene_Click(Scene_id));
    }

    /// <summary>
    /// 场景点击统计
    /// </summary>
    /// <param name="Scene_id">场景编号</param>
    /// <returns></returns>
    IEnumerator Scene_Click(string Scene_id)
    {
        WWWForm message = new WWWForm();
        message.AddField("a", "openscenenum");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("sceneid", Scene_id);
        message.AddField("brandid", UserDataHelper.Brand);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        if (String.IsNullOrEmpty(NetworkObject.error))
        {
            // Counts are stored as strings, so "7" becomes "8"; the id must already be in the
            // table with a numeric value, or ToString on null or int.Parse throws.
            GlobeClass.SceneClicks[Scene_id] = (int.Parse(GlobeClass.SceneClicks[Scene_id].ToString()) + 1).ToString();
            DataHelper.AddSceneClick(Scene_id);
        }
        // The request is released whether it succeeded or failed.
        NetworkObject.Dispose();
    }

    public static void SendProductMessage(string Product_Id)
    {
        if (STS == null)
        {
            Init();
        }
        STS.ProductClick(Product_Id);
    }

    /// <summary>
    /// 产品点击
    /// </summary>
    /// <param name="Product_Id"></param>
    public void ProductClick(string Product_Id)
    {
        StartCoroutine(Product_Click(Product_Id));
    }

    IEnumerator Product_Click(string Product_Id)
    {
        WWWForm message = new WWWForm();
        message.AddField("a", "productclick");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("productid", Product_Id);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        // The reply is awaited but never read.
        NetworkObject.Dispose();
    }
}
