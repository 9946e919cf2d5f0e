/*
 * Routes sound requests from game code to named channel groups and holds the sound definitions
 * read from XML, keyed by name. LoadGroup must run before a group is named, and LoadProp before a
 * sound is named. A lookup of an unknown name logs an error, and each group call then works
 * directly on the looked-up group. Every frame, Update forwards to each group, which drives its
 * channels' fades, intro-to-loop switches and end-of-clip stops. Volume, pause, resume and stop
 * can be applied to all groups or to one group.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//声音处理终端
public class DortanorSound : DortanorInstanceMono<DortanorSound>
{
    //声音文件组--音乐
    public const string GROUP_MUSIC = "MUSIC";
    //声音文件组--音效
    public const string GROUP_SOUND = "SOUND";
    //声音文件组--用户界面
    public const string GROUP_UI = "UI";

    private Dictionary<string, DortanorSoundGroup> groupDic = new Dictionary<string, DortanorSoundGroup>();
    /// <summary>
    /// Definitions are keyed by their name attribute. Play passes the same instance on to the
    /// group, whose Stop and IsPlayingSound compare by reference.
    /// </summary>
    private Dictionary<string, DortanorSoundPropVO> propDic = new Dictionary<string, DortanorSoundPropVO>();

    /// <summary>
    /// Master volume. SetVolume copies it into each group rather than multiplying, so it replaces
    /// any per-group value set earlier.
    /// </summary>
    private float volume = 1.0f;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Stops every channel in every group before emptying both maps, so no source keeps playing
        // a cleared definition.
        Clear();
    }

    //每一帧刷新全部分组的播放状态
    private void Update()
    {
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            kp.Value.Update();
        }
    }

    private void Clear()
    {
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            kp.Value.Clear();
        }
        groupDic.Clear();
        propDic.Clear();
    }

    public void WhereGroup(Action<DortanorSoundGroup> groupItem)
    {
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            groupItem(kp.Value);
        }
    }

    public void WhereProp(Action<DortanorSoundPropVO> propItem)
    {
        foreach (KeyValuePair<string, DortanorSoundPropVO> kp in propDic)
        {
            propItem(kp.Value);
        }
    }

    //加载音乐文件对象组  不同组之间的文件可以进行同时播放
    public void LoadGroup()
    {
        // Channel counts cap how many sounds each group plays at once: 2 music, 8 UI and 16 effect
        // sources, each its own AudioSource.
        LoadGroup(GROUP_MUSIC, 2);
        LoadGroup(GROUP_UI, 8);
        LoadGroup(GROUP_SOUND, 16);
    }

    //为不同的声音组添加声音播放器
    public void LoadGroup(int musicCount, int UICount, int soundCount)
    {
        LoadGroup(GROUP_MUSIC, musicCount);
        LoadGroup(GROUP_UI, UICount);
        LoadGroup(GROUP_SOUND, soundCount);
    }

    public void LoadGroup(string nameStr, int count)
    {
        ////////////////////////////
        //在执行器Sound下面生成玩家声音播放组
        GameObject go = new GameObject("Group_" + nameStr);
        // Parenting under this object places the group, and the channel objects created beneath
        // it, under this object in the hierarchy, so Unity destroys them together with it.
        go.transform.parent = transform;

        // Dictionary.Add throws on a name already loaded, so loading the same group name twice
        // fails until Clear runs.
        groupDic.Add(nameStr, new DortanorSoundGroup(go, nameStr, count));
    }

    //声音配置文件
    public void LoadProp(string propPathVal)
    {
        //read the XML file and load the audio items
        CreateSoundProp(DortanorInstanceEasy<DortanorXMLLoader>.Instance.Load<DortanorSoundPropVO>(propPathVal));
    }

	//propConfigList为从配置文件读取的HowinSoundPropVO对象列表
    private void CreateSoundProp(DortanorSoundPropVO[] propConfigList)
    {
        // A repeated name throws in Add and ends the loop, leaving the earlier entries in the map.
        for (int i = 0; i < propConfigList.Length; i++)
        {
            DortanorSoundPropVO spv = propConfigList[i];
            propDic.Add(spv.name, spv);

            //将将要使用的音乐预先加载出来，防止出现播放卡顿问题
            if (spv.preload)
            {
                // GetAudioClip caches the loaded clip on the definition, so later plays skip the
                // Resources load.
                spv.GetAudioClip();
            }
        }
    }

    #region volume set
    //获取总的音量配置
    public float GetVolume()
    {
        return volume;
    }

    //获取一个指定分组的总音量配置
    public float GetVolume( string groupName)
    {
        // Returns the group's own stored value, which SetVolume(float) overwrites with the master
        // value.
        return GetGroup(groupName).Volume;
    }

    //设置总的音量配置
    public void SetVolume(float volumeVal)
    {
        volume = volumeVal;
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            // Example: SetVolume("MUSIC", 0.5f) followed by SetVolume(0.8f) leaves MUSIC at 0.8,
            // not 0.4.
            kp.Value.Volume = volume;
        }
    }

    //设置一个分组的音量配置
    public void SetVolume(string groupName, float volumeVal)
    {
        GetGroup(groupName).Volume = volumeVal;
    }
    #endregion

    //返回一个指定的分组是否在播放音乐
    public bool IsPlaying(string groupName)
    {
        return GetGroup(groupName).IsPlaying();
    }

    //暂停播放
    #region pause和resume
    //把全部的分组都暂停
    public void Pause()
    {
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            // A paused group also refuses new Play calls until Resume, because the group returns
            // null while paused.
            kp.Value.Pause();
        }
    }

    //暂停一个分组
    public void Pause(string groupName)
    {
        GetGroup(groupName).Pause();
    }

    //取消暂停全部分组
    public void Resume()
    {
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            kp.Value.Resume();
        }
    }

    //取消暂停一个指定分组
    public void Resume(string groupName)
    {
        GetGroup(groupName).Resume();
    }
    #endregion

    //关闭声音播放
    #region 关闭声音播放
    //关闭全部分组的声音播放
    public void Stop()
    {
        foreach (KeyValuePair<string, DortanorSoundGroup> kp in groupDic)
        {
            kp.Value.Stop();
        }
    }

    //关闭指定分组的声音播放
    public void Stop(string groupName)
    {
        GetGroup(groupName).Stop();
    }
    #endregion


    #region private method
    //判断指定的分组是否存在
    private DortanorSoundGroup GetGroup(string groupName)
    {
        DortanorSoundGroup group;
        if (groupDic.TryGetValue(groupName, out group))
        {
            return group;
        }
        else
        {
            // Callers use the result at once, so the name must match a group already loaded.
            DortanorLog.Error("找不到声音组：" + groupName);
            return null;
        }
    }

    //判断指定播放的音乐是否配置
    private DortanorSoundPropVO GetSoundProp(string sndName)
    {
        DortanorSoundPropVO prop;
        if (propDic.TryGetValue(sndName, out prop))
        {
            return prop;
        }
        else
        {
            DortanorLog.Error("找不到声音：" + sndName);
            // A null result is passed on to the group, whose Play returns null, whose
            // IsPlayingSound returns false and whose Stop does nothing.
            return null;
        }
    }
    #endregion

    #region play
    //在指定的分组下面播放指定的声音
    public DortanorSoundChannel Play(string groupName, string sndName)
    {
        // Returns null when the name is unknown, the group is paused, or no channel is free or
        // replaceable. Otherwise the sound plays at the main camera's position when a main camera
        // exists.
        return GetGroup(groupName).Play(GetSoundProp(sndName));
    }

    public DortanorSoundChannel Play(string groupName, string sndName, Vector3 position)
    {
        // Places the source at the fixed world position given, not at the camera.
        return GetGroup(groupName).Play(GetSoundProp(sndName), position);
    }

    public DortanorSoundChannel Play(string groupName, string sndName, Transform transformToFollow)
    {
        // The source is moved to the transform's position every frame while it plays.
        return GetGroup(groupName).Play(GetSoundProp(sndName), transformToFollow);
    }

    //播放多个音乐中的一个
    public DortanorSoundChannel PlayRandom(string groupName, string[] sndName)
    {
        // Random.Range with int bounds excludes the upper bound, so each index from 0 to Length-1
        // can be picked. The array must not be empty. Example: 3 names give index 0, 1 or 2.
        string randomSndName = sndName[UnityEngine.Random.Range(0, sndName.Length)];
        return Play(groupName, randomSndName);
    }

    public DortanorSoundChannel PlayRandom(string groupName, string[] sndName, Vector3 position)
    {
        string randomSndName = sndName[UnityEngine.Random.Range(0, sndName.Length)];
        return Play(groupName, randomSndName, position);
    }

    //判断指定的分组当中是否有指定的声音正在播放
    public bool IsPlaying(string groupName, string sndName)
    {
        // Also true for a paused or fading channel holding this definition, since the group
        // compares only the channel's current definition.
        return GetGroup(groupName).IsPlayingSound(GetSoundProp(sndName));
    }
    #endregion


    #region Stop
    //关闭指定的分组中的指定的一段音乐
    public void Stop(string groupName, string sndName)
    {
        // Stops every channel of the group playing this definition and leaves the other channels
        // untouched.
        GetGroup(groupName).Stop(GetSoundProp(sndName));
    }
    #endregion
}
