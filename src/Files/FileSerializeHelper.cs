/*
 * Saves objects to files and loads them back, using XmlSerializer for XML and BinaryFormatter for
 * binary. Overloads that take a path create the directory before working on fileName. On a missing
 * file, the readers create an empty file and return default(T), and an empty file also reads as
 * default(T). Exceptions are shown through NoticeBoxService.ShowException and turned into false or
 * default(T).
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using GallaNix.Extensions;
using GallaNix.Service;

namespace GallaNix.Files
{
    public static class FileSerializeHelper
    {
        #region xml 序列化与反序列化

        /// <param name="obj">对象</param>
        /// <param name="fileName">本地文件绝对路径</param>
        public static bool WriteToXml<T>(T obj, string filePath, string fileName)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (!File.Exists(fileName))
            {
                // Dispose releases the handle from File.Create so the writer can open the same
                // file.
                File.Create(fileName).Dispose();
            }

            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,//缩进,换行
                Encoding = Encoding.UTF8,
            };
            try
            {
                // XmlWriter.Create opens the file for writing, replacing whatever it held.
                writer = XmlWriter.Create(fileName, settings);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, obj);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
            finally
            {
                // The finally block closes the writer on both the success and failure paths, which
                // flushes what was serialized.
                writer?.Close();
            }
            // Reached only when serialization did not throw.
            return true;
        }

        /// <summary> 序列化至XML文件</summary>
        /// <param name="obj">对象</param>
        /// <param name="fileName">本地文件绝对路径</param>
        public static bool WriteToXml<T>(T obj, string fileName)
        {
            if (!File.Exists(fileName))
            {
                File.Create(fileName).Dispose();
            }

            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,//缩进,换行
                Encoding = Encoding.UTF8,
            };
            try
            {
                writer = XmlWriter.Create(fileName, settings);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, obj);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
            finally
            {
                writer?.Close();
            }
            return true;
        }

        /// <summary> xml反序列化  从文件中读取XML信息
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="fileName">本地文件绝对路径</param>
        public static T ReadFromXml<T>(string fileName)
        {
            try
            {
                // A missing file makes ReadAllText throw, which the catch turns into default(T)
                // rather than creating the file.
                string xml = File.ReadAllText(fileName);
                if (string.IsNullOrEmpty(xml))
                {
                    // An empty file returns default(T), which is null for reference types.
                    return default(T);//""  后续使用问题
                }
                using Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return default(T);
            }
        }
        /// <summary>
        /// xml反序列化  从文件中读取XML信息
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="fileName">本地文件绝对路径是否存在，不存在则创建</param>
        public static T ReadFromXml<T>(string path, string fileName)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // 是否存在文件  不存在则创建
            if (!File.Exists(fileName))
            {
                File.Create(fileName).Dispose();
                // The new file is empty, so later reads keep returning default(T) until something
                // is written.
                return default(T);
            }
            try
            {
                string xml = File.ReadAllText(fileName);
                if (string.IsNullOrEmpty(xml))
                {
                    return default;//""  后续使用问题
                }
                using Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return default;
            }
        }

        #endregion xml 序列化与反序列化

        #region 二进制 序列化与反序列化

        /// <summary> Bin 序列化写入 </summary>
        public static bool WriteToBin<T>(T obj, string fileName)
        {
            if (!File.Exists(fileName))
            {
                // Unlike the path overload, this overload does not create a missing file; it
                // returns false instead.
                return false;
            }
            try
            {
                using FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, obj);
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }
        /// <summary> Bin 序列化写入 </summary>
        public static bool WriteToBin<T>(T obj, string path, string fileName)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (!File.Exists(fileName))
            {
                File.Create(fileName).Dispose();
            }

            try
            {
                using FileStream fs = new FileStream(fileName, FileMode.Create);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, obj);
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        /// <summary>
        /// Bin 反序列化读取
        /// </summary>
        public static T ReadFromBin<T>(string path, string fileName)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // 是否存在文件  不存在则创建
            if (!File.Exists(fileName))
            {
                File.Create(fileName).Dispose();
                return default(T);
            }
            try
            {
                T obj = default;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // A zero-length file returns default(T) without calling Deserialize.
                    if (fs.Length == 0)
                    {
                        return default(T);
                    }

                    // Type resolution during Deserialize goes through the TypeGraphBinder built
                    // from typeof(T).
                    BinaryFormatter bf = new BinaryFormatter { Binder = new TypeGraphBinder(typeof(T)) };
                    fs.Seek(0, SeekOrigin.Begin);
                    obj = (T)bf.Deserialize(fs);
                    fs.Close();
                }
                return obj;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return default(T);
            }
        }
        /// <summary> 从BinFile文件反序列化</summary>
        public static T ReadFromBin<T>(string fileName)
        {
            // 是否存在文件  不存在则创建
            if (!File.Exists(fileName))
            {
                // A missing file is created empty, and default(T) is returned.
                File.Create(fileName).Dispose();
                return default(T);
            }
            try
            {
                T obj = default;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    if (fs.Length == 0)
                    {
                        return default(T);
                    }

                    BinaryFormatter bf = new BinaryFormatter { Binder = new TypeGraphBinder(typeof(T)) };
                    fs.Seek(0, SeekOrigin.Begin);
                    obj = (T)bf.Deserialize(fs);
                    fs.Close();
                }
                return obj;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return default(T);
            }
        }

        #endregion 二进制 序列化与反序列化
    }
}
