using System;
using UnityEngine;

/// <summary>
/// One AudioSource driven through an explicit state machine; the source stays disabled while Idle
/// and is enabled only when a clip starts.
/// </summary>
public class DortanorSoundChannel
{
	private SoundChannelMode mode;
	private SoundChannelMode modePrevPause;

	private float _volume = 1;
	public float Volume
	{
		get{ return _volume; }
		set{
			_volume = value;
			// While idle or fading, only the stored value changes; Play and the fade steps apply
			// it later.
			if(mode==SoundChannelMode.Playing||mode==SoundChannelMode.Paused)
			{
				// Effective volume is channel volume times the sound's 0-100 percentage, e.g. 0.5
				// * (80 / 100) = 0.4.
				audio.volume = _volume * (playingSoundProp.volume / 100.0f);
			}
		}
	}

	public float Pitch
	{
		get{return audio.pitch;}
		set{ audio.pitch=value;}
	}

	public float Time
	{
		get{return audio.time;}
		set{audio.time=value;}
	}

	private DortanorSoundPropVO intro;
	private Action introFinishedCallback;
	private bool introPlayed = false;
	private DortanorSoundPropVO loop;
	private Action fadeCompleteCallback;
	private float fadeInitialTime;
	private float fadeDuration;

	private AudioSource audio;
	private Transform audioTransform;

	private DortanorSoundPropVO playingSoundProp;
	private Transform transformToFollow;

	public DortanorSoundPropVO PlayingSoundProp
	{
		get{ return playingSoundProp; }
	}

	public DortanorSoundChannel (AudioSource audio)
	{
		this.audio = audio;
		audioTransform = audio.transform;
		//禁用Unity当中的音效配置，改为自己控制环境
		this.audio.playOnAwake = false;
		// Disabled until the first Play so an idle channel never sounds on its own.
		this.audio.enabled = false;
	}

	public void Play (DortanorSoundPropVO intro, DortanorSoundPropVO loop, float introOffset
	,Action introFinishedCallback, Vector3 position, Transform transformToFollow, bool followCamera)
	{
		// A missing intro or clip leaves the channel untouched and still in its previous mode.
		if(intro==null||intro.GetAudioClip()==null)
		{
			return;
		}
		if(!audio)
		{
			return;
		}

		this.loop=loop;

		// followCamera overrides any transform passed in, but only when a main camera exists.
		if(followCamera&&Camera.main)
		{
			transformToFollow=Camera.main.transform;
		}
		this.transformToFollow=transformToFollow;
		if(transformToFollow)
		{
			audioTransform.position=transformToFollow.position;
		}else
		{
			audioTransform.position=position;
		}

		this.intro=intro;
		this.introFinishedCallback=introFinishedCallback;
		// Reset so UpdatePlaying checks the new intro instead of treating it as already finished.
		introPlayed = false;

		//播放声音
		//播第一段前置音乐，并且指定offset
		PlaySoundInternal(intro,introOffset);

		//最后将状态修改为播放状态
		mode=SoundChannelMode.Playing;
	}

	public void Stop ()
	{
		if(!audio)
		{
			return;
		}
		//set it to idle mode
		audio.Stop ();
		audio.enabled = false;
		audio.clip = null;

		intro = null;
		loop = null;
		transformToFollow = null;
		playingSoundProp = null;
		introFinishedCallback=null;
		fadeCompleteCallback=null;
		mode = SoundChannelMode.Idle;
	}

	public void Pause ()
	{
		if(!audio)
		{
			return;
		}
		if(mode==SoundChannelMode.Paused||mode==SoundChannelMode.Idle)
		{
			return;
		}
		// Remembered so Resume returns to a fade rather than always to Playing.
		modePrevPause=mode;
		audio.Pause();
		mode=SoundChannelMode.Paused;

	}

	public void Resume ()
	{
		if(mode!=SoundChannelMode.Paused)
		{
			return;
		}
		mode=modePrevPause;
		audio.Play();
	}

	public void FadeOut (float time)
	{
		FadeOut(time,null);
	}

	public void FadeOut (float  time, Action completeCallback)
	{
		if(mode==SoundChannelMode.Idle)
		{
			return;
		}
		if(!audio)
		{
			return;
		}
		// A paused source is started again, or the next update would find it silent and stop it.
		Resume();
		// Fades start from the full effective volume, dropping any partial fade-in level.
		audio.volume = _volume * (playingSoundProp.volume / 100.0f);
		fadeDuration = time;
		fadeInitialTime= UnityEngine.Time.realtimeSinceStartup;
		fadeCompleteCallback=completeCallback;
		// Cleared so a fade-out that ends the intro early does not also fire the intro callback;
		// this also makes the channel reusable if no fade callback is given.
		introFinishedCallback=null;
		mode=SoundChannelMode.FadingOut;
	}

	public void FadeIn (float time)
	{
		FadeIn(time,null);
	}

	//使得声音有一个淡入的效果
	public void FadeIn (float time, Action completeCallback)
	{
		if(mode==SoundChannelMode.Idle)
		{
			return;
		}
		if(!audio)
		{
			return;
		}
		// A paused source is started again, or the next update would find it silent and stop it.
		Resume();
		// Volume rises from zero on the following updates; a zero duration jumps straight to full
		// volume on the next update.
		audio.volume = 0;//開始時為0的音量，漸入效果
		fadeDuration = time;
		fadeInitialTime= UnityEngine.Time.realtimeSinceStartup;
		fadeCompleteCallback=completeCallback;
		mode=SoundChannelMode.FadingIn;
	}

	public void Update ()
	{
		if(mode==SoundChannelMode.Idle)
		{
			return;
		}
		switch(mode)
		{
		case SoundChannelMode.Playing:
			UpdatePlaying ();
			break;
		case SoundChannelMode.FadingOut:
			UpdateFadingOut ();
			break;
		case SoundChannelMode.FadingIn:
			UpdateFadingIn ();
			break;
		case SoundChannelMode.Paused:
			break;
		}
	}

	public bool IsPlaying
	{
		get
		{
			return mode==SoundChannelMode.Playing;
		}
	}

	public bool Available
	{
		get
		{
			return mode==SoundChannelMode.Idle;
		}
	}


	/// <summary>
	/// Looping sounds, and channels with a pending intro or fade callback, are never stolen, so
	/// those callbacks are not lost.
	/// </summary>
	public bool CanBeReused 
	{
		get
		{
			return playingSoundProp==null
				||((!playingSoundProp.loop)
					&&introFinishedCallback==null
					&&fadeCompleteCallback==null
					);
		}
	}

	/// <summary>
	/// Returns true when the channel stopped itself this frame, so callers must not touch
	/// playingSoundProp, which Stop nulls.
	/// </summary>
	private bool UpdatePlaying ()
	{
		//如果已经锁定了角色，那么让音频播放器跟随角色
		bool noMoreRef=false;
		if(transformToFollow)
		{
			audioTransform.position=transformToFollow.position;
		}
		////////////////////
		//步骤1:检查前置音乐是否已经结束
		if(!introPlayed)
		{
			//if we have a duration
			//we won't check for isPlaying, that will overlap intro and the update cycle
			//this means that intro will be played more than once
			//and become an echo (bad!)
			if((intro.duration!=0&&(audio.time>=intro.duration))||(!audio.isPlaying))
			{
				//如果到了音乐播放的最大长度，那么意味着这段前置音乐播放完成

				//标记为前置音乐已经播放完成
				introPlayed=true;
				
				//回调
				//call introFinishedCallback if exists
				Action introFinishedCallback = this.introFinishedCallback;
				// Cleared before the call so a callback that restarts this channel keeps its new
				// callback.
				this.introFinishedCallback=null;

				//如果存在循环播放音乐那么直接播放它
				//如果不存在，那么直接退出
				if(loop!=null)
				{
					// The loop replaces the intro on the same source and starts from offset 0.
					PlaySoundInternal(loop,0);
				}else
				{
					//stop the playback
					Stop();
					noMoreRef=true;
				}
				if(introFinishedCallback!=null)
				{
					introFinishedCallback();
				}
			}
		}
		///////////////////
		//步骤2:判断循环播放的音乐是否播放过了
		if(!audio.isPlaying)
		{
			//stop the playback
			Stop();
			noMoreRef=true;
		}
		return noMoreRef;

	}

	//处理 声音音量淡出效果，当淡出效果播放结束后进行停止
	private void UpdateFadingOut ()
	{
		// Copied first because Stop nulls the field when the clip ends before the fade does.
		Action fadeCompleteCallback = this.fadeCompleteCallback;
		// Fade math reads playingSoundProp, so it must run after the playing step has confirmed
		// the channel is still active.
		if(UpdatePlaying())
		{
			if(fadeCompleteCallback!=null)
			{
				fadeCompleteCallback();
			}
			return;
		}
		//声音的播放长度
		float elapsed= UnityEngine.Time.realtimeSinceStartup-fadeInitialTime;

		//没超过淡出时间
		if(elapsed<fadeDuration)
		{
			//处理淡出效果，由最开始的音量逐渐变小，最小的时候停止
			audio.volume=Mathf.Lerp(_volume,0,elapsed/fadeDuration) * (playingSoundProp.volume / 100.0f);
		}else
		{
			audio.volume=0;
			// Cleared before Stop, which nulls the field; the copy taken above is called after it.
			this.fadeCompleteCallback=null;
			Stop ();//停止
			if(fadeCompleteCallback!=null)
			{
				fadeCompleteCallback();
			}
		}
	}

	//处理 声音音量淡入效果
	//如果淡入效果处理完成则切换为正常的播放模式
	private void UpdateFadingIn ()
	{
		if(UpdatePlaying())
		{
			return;
		}
		//声音开始播放的时间速度
		float elapsed= UnityEngine.Time.realtimeSinceStartup-fadeInitialTime;

		//没有超过淡入时间
		if(elapsed<fadeDuration)
		{
			//按照时间比例计算音量
			//处理淡入效果，由最低的音量逐渐上升到指定的音量大小
			audio.volume=Mathf.Lerp(0,_volume,elapsed/fadeDuration) * (playingSoundProp.volume / 100.0f);
		}else
		{
			//超过淡入时间，则使用正常的音量
			audio.volume=_volume * (playingSoundProp.volume / 100.0f);
			//播放完成，切换到正常播放状态播放状态
			mode=SoundChannelMode.Playing;
			//如果有回调那么直接播放回调
			Action fadeCompleteCallback = this.fadeCompleteCallback;
			this.fadeCompleteCallback=null;
			if(fadeCompleteCallback!=null)
			{
				fadeCompleteCallback();
			}
		}
	}

	private void PlaySoundInternal (DortanorSoundPropVO sp, float offset)
	{
		//将HowinSoundPropVO的声音设置值赋予给Unity的AudioSource组件
		playingSoundProp = sp;
		
		if(audio.enabled)
		{//if the audio is still playing, force it to stop , or the play will be ignored on some platforms
			
			// Restarting a source that is still playing can be ignored on some platforms, so it is
			// stopped first.
			audio.Stop ();
		}else
		{
			audio.enabled = true;
		}
		audio.clip = sp.GetAudioClip();
		audio.loop = sp.loop;

		audio.volume = _volume * (sp.volume / 100.0f);
		audio.pitch = 1;
		audio.dopplerLevel = 0;
		audio.minDistance = sp.minDistance;
		audio.maxDistance = sp.maxDistance;
		
		// An offset at or past the clip length falls back to the start, e.g. offset 12 on a 10 s
		// clip plays from 0.
		if(offset<audio.clip.length)
		{
			audio.time=offset;
		}else
		{
			audio.time=0;
		}

		audio.Play ();
	}
	enum SoundChannelMode
	{
		Idle,
		Playing,
		Paused,
		FadingOut,
		FadingIn
	}
}
