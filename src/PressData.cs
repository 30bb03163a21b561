/*
 * Converts a MySceneFile, which is a byte payload plus a version string, to and from bytes with
 * BinaryFormatter. Reading goes through a binder that resolves only MySceneFile, byte[] and string
 * by full type name and throws for anything else. ByteToStruct turns any read failure into an
 * empty result.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Cryptography;
[Serializable]
public struct MySceneFile
{
    public byte[] AbByte;
    public string Version;

    public MySceneFile(byte[] abbyte,string version)
    {
        AbByte = abbyte;
        Version = version;
    }
}
public class PressData
{
    /// <summary>
    /// 只允许反序列化场景文件所需的类型
    /// </summary>
    sealed class MySceneFileBinder : SerializationBinder
    {
        /// <summary>
        /// The assembly name is ignored; only the full type name is compared.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(MySceneFile).FullName)
                return typeof(MySceneFile);
            if (typeName == typeof(byte[]).FullName)
                return typeof(byte[]);
            if (typeName == typeof(string).FullName)
                return typeof(string);
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }

    #region 字节与结构体转换
    /// <summary>
    /// 序列化
    /// </summary>
    /// <param name="temp">要转化的实例</param>
    /// <returns>返回流</returns>
    public static byte[] Serialization(MySceneFile temp)
    {
        byte[] arr = null;
        BinaryFormatter format = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        // Serializing uses no binder, and the resulting bytes are the form that DescSerialization
        // reads back.
        format.Serialize(ms, temp);
        arr = ms.ToArray();
        ms.Close();
        ms.Dispose();
        return arr;
    }

    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="temp">实例化</param>
    /// <returns></returns>
    public static MySceneFile DescSerialization(byte[] temp)
    {
        MemoryStream ms = new MemoryStream();
        ms = new MemoryStream(temp);
        ms.Position = 0;
        MySceneFile msf;
        BinaryFormatter format = new BinaryFormatter();
        format.Binder = new MySceneFileBinder();
        // This throws SerializationException for any type outside the binder's list, and it also
        // throws on formatter errors caused by malformed data.
        msf = (MySceneFile)format.Deserialize(ms);
        ms.Close();
        ms.Dispose();
        return msf;
    }

    /// <summary>
    /// 字节流转化为结构体
    /// </summary>
    /// <param name="data">要转化的字节流</param>
    /// <returns></returns>
    public static MySceneFile ByteToStruct(byte[] data)
    {
        try
        {
            // Any exception yields a MySceneFile with a null AbByte and an empty Version, so
            // callers must check AbByte before using it.
            return DescSerialization(data);
        }
        catch
        {
            return new MySceneFile(null, string.Empty);
        }
    }
    /// <summary>
    /// 结构体转化为字节流
    /// </summary>
    /// <param name="msf">要转化的结构体</param>
    /// <returns></returns>
    public static byte[] StructToByte(MySceneFile msf)
    {
        return Serialization(msf);
    }
    #endregion
}
