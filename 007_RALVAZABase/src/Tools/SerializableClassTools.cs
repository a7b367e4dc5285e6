/*
 * Copies and converts objects of type T. Clone makes a deep copy by binary serialization into a
 * memory stream and back. The XML methods use XmlSerializer to turn a T into an XML string and
 * back, and ReadFromXMLFile reads a file's text and passes it through CreateFromXMLString. The
 * reading path returns default(T), which is null for reference types, on empty input, a missing
 * file or any deserialization error, so callers must check for it.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;

namespace RALVAZA.Base.Tools
{
    public class SerializableClassTools<T>
    {
        /// <summary>
        /// 序列化克隆对象
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public T Clone(T obj)
        {
            // T and every object it references must be marked Serializable, or Serialize throws.
            BinaryFormatter b = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            //进行序列化
            //将对象序列化到流中
            try
            {
                b.Serialize(stream, obj);
                // Rewinds so Deserialize reads from the start of the bytes just written.
                stream.Seek(0, SeekOrigin.Begin);
                //把刚才存储在流文件中的对象数据反序列化成一个新的对象   
                return (T)b.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="strInfo">要转换的字符串</param>
        /// <returns>转换后对象</returns>
        public T CreateFromXMLString(string strInfo)
        {

            T NW;
            NW = default(T);
            // Null or empty text returns default(T) without creating a serializer.
            if (!string.IsNullOrEmpty(strInfo))
            {
                StringReader string_reader = new StringReader(strInfo);

                XmlSerializer reader = new XmlSerializer(typeof(T));
                try
                {
                    // Deserializes the XML document contained by the specified StringReader.
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Prohibiting DTDs and clearing the resolver stops the reader from processing
                    // document type definitions or fetching external resources named in the XML.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader xml_reader = XmlReader.Create(string_reader, settings))
                    {
                        // Any exception here, such as malformed XML or a root element that does
                        // not match T, is swallowed by the empty catch, and NW stays default(T).
                        NW = (T)reader.Deserialize(xml_reader);
                    }


                }
                catch
                {
                }
                finally
                {
                    string_reader.Close();
                }
            }

            return NW;
        }

        /// <summary>
        /// 从XML文件反序列化
        /// </summary>
        /// <param name="fileName">XML文件名</param>
        /// <returns>转换后对象，文件不存在时为默认值</returns>
        public T ReadFromXMLFile(string fileName)
        {
            if (!File.Exists(fileName))
                return default(T);
            // ReadAllText detects the encoding from a byte order mark and otherwise reads UTF-8.
            return CreateFromXMLString(File.ReadAllText(fileName));
        }

        /// <summary>
        /// 序列化转换
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>转换后的xml字符串</returns>
        public string ToXMLString(object value)
        {
            MemoryStream ms = new MemoryStream();
            string s = "";
            // The serializer is built for T while value is typed object, so value must be of type
            // T or Serialize throws.
            XmlSerializer szr = new XmlSerializer(typeof(T));
            StringWriter results = null;
            try
            {
                results = new StringWriter();
                // Serializes the object instance to a textwriter
                szr.Serialize(results, value);
                // StringWriter reports UTF-16, so the XML declaration in the result names utf-16.
                s = results.ToString();
            }
            finally
            {
                ms.Close();
                results.Close();
            }
            return s;
        }
    }

}
