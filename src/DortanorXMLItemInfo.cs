/*
 * Empty serializable base, mapped to the XML element item, that the sound definitions extend.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;


[Serializable]
[XmlRoot("item")]
public class DortanorXMLItemInfo
{
	public DortanorXMLItemInfo ()
	{
	}
}
