/*
 * Owns a fixed set of playback channels, each on its own child GameObject with an AudioSource, and
 * hands out one channel per play request. The Play overloads pick a channel through
 * GetFreeChannel. They start it following the camera, at a fixed position or following a
 * transform. A paused flag blocks new plays until Resume. Volume, stop, pause and fade calls are
 * applied to every channel in turn.
 */
using System;
using UnityEngine;

public class DortanorSoundGroup
{
	private string name;

	/// <summary>
	/// Sized once in the constructor; its length is the most sounds this group can play at once.
	/// </summary>
	private DortanorSoundChannel[] _channels;
	private bool paused = false;
	
	private float _volume = 1.0f;

	public int GetChannelCount()
	{
		return _channels.Length;
	}
	
	public string Name
	{
		get{return  name;}
	}

	/// <summary>
	/// Overwrites each channel's own volume; each channel scales this value by its definition's
	/// volume percentage.
	/// </summary>
	public float Volume
	{
		get{ return _volume;}
		set{
			_volume = value;
			for (int i = 0; i < _channels.Length; i++)
			{
				_channels [i].Volume = _volume;
			}
		}
	}
	
	public DortanorSoundGroup (GameObject go, string nameStr, int channelsCount)
	{
		name = nameStr;
		//根据数量创建播放器
		_channels = new DortanorSoundChannel[channelsCount];
		for (int i = 0; i < channelsCount; i++)
		{
			//创建游戏对象，每一个游戏对象上都有一个AudioSource组件，这个组件用来播放和展示音频
			GameObject emitter = new GameObject ("Channel_" + i);
			emitter.transform.parent=go.transform;

			//创建播放器
			_channels [i] = new DortanorSoundChannel (emitter.AddComponent<AudioSource> ());

		}

	}
		
	//每一帧刷新声音播放器的播放状态
	public void Update ()
	{
		for (int i = 0; i < _channels.Length; i++)
		{
			_channels [i].Update ();
		}
	}
	
	//根据前置后循环进行播放
	public DortanorSoundChannel Play (DortanorSoundPropVO intro, DortanorSoundPropVO loop , float introOffset, Action introFinishedCallback)
	{
		// A null intro or a paused group returns null without touching any channel.
		if(intro == null||paused)
		{
			return null;
		}
		//查找出空闲的播放器
		DortanorSoundChannel channel = GetFreeChannel (intro);
		if (channel != null)
		{
			//如果存在空闲的播放器，那么使用指定的播放器播放指定的前置音轨然后播放后置音轨
			channel.Play (intro, loop, introOffset, introFinishedCallback,Vector3.zero,null,true);
		}
		return channel;
	}

	public DortanorSoundChannel Play (DortanorSoundPropVO sound)
	{
		if(sound == null||paused)
		{
			return null;
		}
		DortanorSoundChannel channel = GetFreeChannel (sound);
		if (channel != null)
		{
			channel.Play (sound,null,0,null, Vector3.zero, null, true);
		}
		return channel;
	}
	
	public DortanorSoundChannel Play (DortanorSoundPropVO sound, Vector3 position)
	{
		if(sound == null||paused)
		{
			return null;
		}
		DortanorSoundChannel channel = GetFreeChannel (sound);
		if (channel != null)
		{
			channel.Play (sound,null, 0, null, position, null, false);
		}
		return channel;
	}
	
	public DortanorSoundChannel Play (DortanorSoundPropVO sound, Transform transformToFollow)
	{
		if(sound == null||paused)
		{
			return null;
		}
		DortanorSoundChannel channel = GetFreeChannel (sound);
		if (channel != null)
		{
			channel.Play (sound,null,0,null,Vector3.zero,transformToFollow,false);
		}
		return channel;
	}
	
	public void Stop (DortanorSoundPropVO sound)
	{
		if(sound==null)
		{
			return;
		}
		for (int i = 0; i < _channels.Length; i++)
		{
			// Reference comparison: only the same definition instance matches, so two definitions
			// that share a name count as different sounds.
			if (_channels [i].PlayingSoundProp == sound)
			{
				_channels [i].Stop ();
			}
		}
	}

	public void Stop ()
	{
		for (int i = 0; i < _channels.Length; i++)
		{
			_channels [i].Stop ();
		}
	}

	public void Pause ()
	{
		// Set before the channels pause, so Play calls made while paused return null.
		paused=true;
		for (int i = 0; i < _channels.Length; i++)
		{
			_channels [i].Pause ();
		}
	}

	public void Resume ()
	{
		paused=false;
		for (int i = 0; i < _channels.Length; i++)
		{
			_channels [i].Resume ();
		}
	}

	public void FadeOutAll(float time)
	{
		for (int i = 0; i < _channels.Length; i++)
		{
			_channels [i].FadeOut (time);
		}
	}

	public bool IsPlaying()
	{
		for (int i = 0; i < _channels.Length; i++)
		{
			// Any non-idle channel counts, so paused and fading channels also report as playing.
			if(!_channels[i].Available)
			{
				return true;
			}
		}
		
		return false;
	}

	public bool IsPlayingSound(DortanorSoundPropVO sound)
	{
		if(sound==null)
		{
			return false;
		}
		for (int i = 0; i < _channels.Length; i++)
		{
			if(_channels[i].PlayingSoundProp==sound)
			{
				return true;
			}
		}
		return false;
	}

	public DortanorSoundChannel GetFirstPlayingChannel()
	{
		for (int i = 0; i < _channels.Length; i++)
		{
			// Only channels in plain Playing mode match; fading and paused channels are skipped.
			if(_channels[i].IsPlaying)
			{
				return _channels[i] ;
			}
		}
		return null;
	}

	private DortanorSoundChannel GetFreeChannel (DortanorSoundPropVO sp)
	{
		//找闲置的
		//show the first media channel available
		for (int i = 0; i < _channels.Length; i++)
		{
			// Stage one: the first idle channel in index order.
			if (_channels [i].Available)
			{
				return _channels [i];
			}
		}

		//如果没有闲置的，那么选择没有关闭的音乐，能够顶替掉低优先级的音乐
		//if no channel available, check for channels playing at lower priorities, they could be replaced
		for (int i = 0; i < _channels.Length; i++)
		{
			// Stage two: evict a reusable channel whose sound has lower priority. Reusable means
			// not looping and with no pending intro or fade callback. Example: all 8 channels are
			// busy with priority-5 sounds, and a priority-7 request stops and takes the first
			// reusable one.
			if (sp.priority > _channels [i].PlayingSoundProp.priority && _channels [i].CanBeReused)
			{
				_channels [i].Stop ();
				return _channels [i];
			}
		}

		//如果仍旧没有那么选择没有关闭的相同优先级的音乐顶替掉
		//if no channel found yet, check for channels with same priority, who are playing a looped sound
		for (int i = 0; i < _channels.Length; i++)
		{
			// Stage three: a reusable channel with equal priority. A priority-3 request in the
			// example above skips both stages and gets null.
			if (sp.priority == _channels [i].PlayingSoundProp.priority && _channels [i].CanBeReused)
			{
				_channels [i].Stop ();
				return _channels [i];
			}
		}

		//找不到就返回空
		//still not found, return null
		return null;
	}

	/// <summary>
	/// Only stops the channels; their GameObjects remain in place.
	/// </summary>
	public void Clear ()
	{
		//关闭本组内的所有声音播放
		Stop ();
	}
}
