/*
 * Holds one sound definition read from XML attributes. The clip is loaded from Resources on first
 * use and then cached.
 */
using UnityEngine;
using System.Xml.Serialization;

//音频对象
public class DortanorSoundPropVO:DortanorXMLItemInfo
{
	[XmlAttribute("name")]
	public string name;//音频名称
	[XmlAttribute("path")]
	public string path;//音乐目录
	[XmlAttribute("loop")]
	public bool loop;//是否循环播放
	[XmlAttribute("duration")]
	public float duration;//间隔时间
	[XmlAttribute("preload")]
	public bool preload;//是否预先加载
	
	//音频资源
	private AudioClip audioClip;

    public AudioClip GetAudioClip()
    {
        // A failed load leaves the field null, so each later call tries again and logs again.
        if (audioClip == null)
        {
            if (path != "")
            {
                audioClip = Resources.Load(path) as AudioClip;
            }
            if (audioClip == null)
            {
                DortanorLog.Error("声音不存在:" + path);
            }
        }
        return audioClip;
    }

    [XmlAttribute("priority")]
	public int priority = 5;//优先级
	/// <summary>
	/// A percentage: channels multiply the group volume by volume / 100, so 50 halves it.
	/// </summary>
	[XmlAttribute("volume")]
	public int volume = 100;//音量
    [XmlAttribute("minDistance")]
    public float minDistance = 5.0f;
    [XmlAttribute("maxDistance")]
    public float maxDistance = 100.0f;
}
