/*
 * Deep copy, serialization and deserialization helpers built on BinaryFormatter and XmlSerializer,
 * each working through a MemoryStream. Every method catches failures, shows the exception through
 * MsgBoxService and returns null or default instead of throwing. The binary helpers need types
 * marked serializable. The XML helpers need a public type with a public parameterless constructor
 * and carry only its public read/write state.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using GallaNix.Service;

namespace GallaNix.Extensions;

public static class SerializerExtension
{
    /// <summary>
    /// 基于BinaryFormatter的深度拷贝对象
    /// </summary>
    public static T? DeepCopyByBin<T>(this T source)
    {
        T? r = default;

        try
        {
            using (var ms = new MemoryStream())
            {
                var bFormatter = new BinaryFormatter();
                // Serializing, rewinding and then deserializing the same stream produces a
                // separate object graph, so nested references are copied too.
                bFormatter.Serialize(ms, source!);
                ms.Seek(0, SeekOrigin.Begin);
                r = (T) bFormatter.Deserialize(ms);
                ms.Close();
            }

            return r;
        }
        catch (Exception ex)
        {
            MsgBoxService.ShowException(ex);
            return default;
        }
    }

    /// <summary>
    /// 序列化（基于BinaryFormatter）
    /// </summary>
    public static byte[]? SerializeByBin<T>(this T obj)
    {
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj!);
                // GetBuffer exposes the stream's whole backing array, which can be longer than the
                // data written; ToArray below returns only the written bytes.
                byte[] obuf = ms.GetBuffer();
                // When IsAll(0) holds for that buffer, the method returns null instead of the
                // bytes.
                if (obuf.IsAll(0))
                {
                    return null;
                }

                return ms.ToArray();
            } 
        }
        catch (Exception ex)
        {
            MsgBoxService.ShowException(ex);
            return default;
        }
    }

    /// <summary>
    /// 反序列化（基于BinaryFormatter）
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static T? DeserializeByBin<T>(this byte[]? bytes)
    {
        
        try
        {
            // A null bytes argument throws here and is handled by the catch like any other
            // failure; the doubled capacity is only an initial size.
            using (var ms = new MemoryStream(bytes!.Length * 2))
            {
                ms.Write(bytes, 0, bytes.Length);
                ms.Seek(0, SeekOrigin.Begin);

                // The binder, built from typeof(T), is consulted to resolve each type name read
                // from the stream.
                var serializer = new BinaryFormatter { Binder = new TypeGraphBinder(typeof(T)) };
                return (T)serializer.Deserialize(ms);
            }
        }
        catch (Exception ex)
        {
            MsgBoxService.ShowException(ex);
            return default;
        }
    }

    /// <summary>
    /// 基于Xml的载体的实例深度拷贝方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <returns></returns>
    public static T? DeepCopyByXml<T>(this T source)
    {
        try
        {
            using (var ms = new MemoryStream())
            {
                var xz = new XmlSerializer(typeof(T));
                xz.Serialize(ms, source!);

                ms.Seek(0, SeekOrigin.Begin);
                // In the copy, members that XmlSerializer skips keep the values set by the
                // constructor.
                T r = (T) xz.Deserialize(ms)!;
                ms.Close();
                return r;
            }
        }
        catch (Exception ex)
        {
            MsgBoxService.ShowException(ex);
            return default;
        }
    }
    
    /// <summary>
    /// 序列化（XmlXz）
    /// </summary>
    public static byte[]? SerializeByXml<T>(this T obj)
    {
        try
        {
            using (var ms = new MemoryStream())
            {
                var xz = new XmlSerializer(typeof(T));
                xz.Serialize(ms, obj!);
                return ms.ToArray();
            }
        }
        catch (Exception ex)
        {
            MsgBoxService.ShowException(ex);
            return null;
        }
    }

    /// <summary>
    /// 反序列化（XmlXz）
    /// </summary>
    public static T? DeserializeByXml<T>(this byte[]? bytes)
    {
        try
        {
            // The stream reads over the given array; a null array falls into the catch and gives
            // default.
            using (var ms = new MemoryStream(bytes!))
            {
                ms.Seek(0, SeekOrigin.Begin);
                var xz = new XmlSerializer(typeof(T));
                return (T)xz.Deserialize(ms)!;
            }
        }
        catch (Exception ex)
        {
            MsgBoxService.ShowException(ex);
            return default;
        }
    }
}
