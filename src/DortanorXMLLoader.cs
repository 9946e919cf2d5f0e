/*
 * Turns each child element of an XML file's root into a T, keeping file order, and returns them as
 * an array.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

//XML配置文件读取器
public class DortanorXMLLoader
{
    //读取根节点下的每一个item节点，按文件顺序转成T对象
    public T[] Load<T>(string path)
    {
        //XmlRoot不会被子类继承，所以这里指定根节点名为item
        XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute("item"));
        List<T> items = new List<T>();
        using (XmlReader reader = XmlReader.Create(path))
        {
            reader.MoveToContent();
            // Steps inside the root; each child must be named item to match the serializer's root
            // name.
            reader.ReadStartElement();
            // The loop ends at the root's end tag, so a root with no children gives an empty
            // array.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                items.Add((T)serializer.Deserialize(reader));
            }
        }
        return items.ToArray();
    }
}
