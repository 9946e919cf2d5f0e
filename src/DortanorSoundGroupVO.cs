/*
 * Holds an XML-read sound group definition: its id, channel count and name.
 */
using System.Xml.Serialization;

//声音组的定义
public class DortanorSoundGroupVO:DortanorXMLItemInfo
{
	[XmlAttribute("id")]
	public int id;
	[XmlAttribute("count")]
	public int count;
	[XmlAttribute("name")]
	public string name;//组名
	
	public DortanorSoundGroupVO ()
	{
	}
}
