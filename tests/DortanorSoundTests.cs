/*
 * Tests the sound manager against sounds.xml. xUnit builds this class anew for each test, so each
 * test gets a fresh manager with the built-in groups plus a two-channel PAIR group, and standard
 * error captured for message checks. Dispose destroys the manager so the next Instance is new.
 * Time-based tests pump Update frames through RunUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

//DortanorSound是单例，测试不能并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//每个测试一个新的声音管理器，像引擎那样通过SendMessage逐帧调用Update
public class DortanorSoundTests : IDisposable
{
    private readonly DortanorSound sound = DortanorSound.Instance;
    private readonly StringWriter errors = new StringWriter();
    private readonly TextWriter stderr = Console.Error;

    public DortanorSoundTests()
    {
        Console.SetError(errors);
        // With no arguments the test expects the built-in groups MUSIC, UI and SOUND with 2, 8 and
        // 16 channels.
        sound.LoadGroup();
        sound.LoadGroup("PAIR", 2);
        // An entry in this file that names a missing clip is expected to log an error during
        // loading.
        sound.LoadProp(Path.Combine(AppContext.BaseDirectory, "sounds.xml"));
    }

    public void Dispose()
    {
        // Destroying the object runs OnDestroy, which clears the singleton. It happens before
        // standard error is restored, so messages logged on teardown still go to the capture.
        UnityEngine.Object.Destroy(sound.gameObject);
        Console.SetError(stderr);
    }

    //按名字找分组
    private DortanorSoundGroup Group(string name)
    {
        DortanorSoundGroup found = null;
        // The visitor keeps the last group with a matching name, or null when none matches.
        sound.WhereGroup(group => found = group.Name == name ? group : found);
        return found;
    }

    //按名字找声音配置
    private DortanorSoundPropVO Prop(string name)
    {
        DortanorSoundPropVO found = null;
        sound.WhereProp(prop => found = prop.name == name ? prop : found);
        return found;
    }

    //逐帧刷新直到条件成立，最多5秒
    private bool RunUntil(Func<bool> done)
    {
        // The 5 s limit makes a broken case return false and fail its assert instead of hanging.
        float end = UnityEngine.Time.realtimeSinceStartup + 5;
        while (!done())
        {
            if (UnityEngine.Time.realtimeSinceStartup > end)
            {
                return false;
            }
            // One frame about every 10 ms, driven as the engine would drive it.
            sound.gameObject.SendMessage("Update");
            System.Threading.Thread.Sleep(10);
        }
        return true;
    }

    [Fact]
    public void LoadsGroupsAndSoundConfig()
    {
        Assert.Equal(2, Group(DortanorSound.GROUP_MUSIC).GetChannelCount());
        Assert.Equal(8, Group(DortanorSound.GROUP_UI).GetChannelCount());
        Assert.Equal(16, Group(DortanorSound.GROUP_SOUND).GetChannelCount());
        Assert.Equal(2, Group("PAIR").GetChannelCount());

        DortanorSoundPropVO bgm = Prop("bgm");
        // Compares every loaded field of bgm in one tuple, e.g. clip long, looping, preloaded,
        // priority 3.
        Assert.Equal(("long", true, true, 3, 80, 1f, 50f),
            (bgm.path, bgm.loop, bgm.preload, bgm.priority, bgm.volume, bgm.minDistance, bgm.maxDistance));
        Assert.Equal(0.2f, Prop("intro").duration);
        DortanorSoundPropVO hit = Prop("hit");
        Assert.Equal((false, 0f, false, 5, 100, 5f, 100f),
            (hit.loop, hit.duration, hit.preload, hit.priority, hit.volume, hit.minDistance, hit.maxDistance));
        Assert.Contains("声音不存在:nowhere", errors.ToString());
    }

    [Fact]
    public void PlaysAndStopsAllAGroupOrOneSound()
    {
        DortanorSoundChannel channel = sound.Play("SOUND", "hit");
        sound.Play("SOUND", "low");
        sound.Play("UI", "hit");
        sound.Play("MUSIC", "bgm");
        Assert.True(channel.IsPlaying);
        Assert.True(sound.IsPlaying("SOUND", "hit"));
        // PAIR was never played, so its group reports nothing playing.
        Assert.False(sound.IsPlaying("PAIR"));

        // Stopping by name stops only that sound in that group; low keeps playing.
        sound.Stop("SOUND", "hit");
        Assert.False(sound.IsPlaying("SOUND", "hit"));
        Assert.True(sound.IsPlaying("SOUND", "low"));
        sound.Stop("UI");
        Assert.False(sound.IsPlaying("UI"));
        Assert.True(sound.IsPlaying("MUSIC"));
        sound.Stop();
        Assert.False(sound.IsPlaying("MUSIC") || sound.IsPlaying("SOUND"));
    }

    [Fact]
    public void PausedGroupRefusesPlaysUntilResumed()
    {
        sound.Play("MUSIC", "bgm");
        sound.Pause();
        // Pause with no group pauses every group; a paused group refuses new plays yet still
        // counts as playing.
        Assert.Null(sound.Play("MUSIC", "bgm"));
        Assert.True(sound.IsPlaying("MUSIC"));
        sound.Resume("MUSIC");
        Assert.NotNull(sound.Play("MUSIC", "bgm"));
        // Resume("MUSIC") resumes only MUSIC, so SOUND still refuses.
        Assert.Null(sound.Play("SOUND", "hit"));
    }

    [Fact]
    public void SetsGroupAndMasterVolume()
    {
        DortanorSoundChannel channel = sound.Play("UI", "hit");
        sound.SetVolume("UI", 0.5f);
        Assert.Equal(0.5f, sound.GetVolume("UI"));
        // The channel already playing takes the new group volume at once.
        Assert.Equal(0.5f, channel.Volume);
        Assert.Equal(1f, sound.GetVolume("MUSIC"));
        sound.SetVolume(0.25f);
        Assert.Equal(0.25f, sound.GetVolume());
        // After master 0.25, MUSIC at group volume 1 reads 0.25 and the UI channel reads 0.25, not
        // 0.5 × 0.25.
        Assert.Equal(0.25f, sound.GetVolume("MUSIC"));
        Assert.Equal(0.25f, channel.Volume);
    }

    [Fact]
    public void FullGroupReusesChannelsByPriority()
    {
        sound.Play("PAIR", "low");
        sound.Play("PAIR", "low");
        // Two lows fill PAIR's two channels; hit still gets one, and the other low keeps playing.
        Assert.NotNull(sound.Play("PAIR", "hit"));
        Assert.True(sound.IsPlaying("PAIR", "low"));
        sound.Play("PAIR", "hit");
        // With both channels on hit, low is refused but another hit is still placed.
        Assert.Null(sound.Play("PAIR", "low"));
        Assert.NotNull(sound.Play("PAIR", "hit"));

        sound.Stop("PAIR");
        sound.Play("PAIR", "bgm");
        sound.Play("PAIR", "bgm");
        // With both channels on bgm, high is refused.
        Assert.Null(sound.Play("PAIR", "high"));

        sound.Stop("PAIR");
        // Fills the group through its own Play with no follow-up sound, a 0 argument and an empty
        // callback.
        Group("PAIR").Play(Prop("low"), null, 0, () => { });
        Group("PAIR").Play(Prop("low"), null, 0, () => { });
        Assert.Null(sound.Play("PAIR", "high"));
    }

    [Fact]
    public void PlayRandomPlaysEachOfTheNames()
    {
        HashSet<string> played = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            played.Add(sound.PlayRandom("SOUND", new[] { "hit", "low" }).PlayingSoundProp.name);
            // Stopping after each pick keeps SOUND's 16 channels from filling over 40 plays.
            sound.Stop();
        }
        Assert.Equal(new HashSet<string> { "hit", "low" }, played);
    }

    [Fact]
    public void UnknownSoundLogsAndDestroyClearsTheManager()
    {
        Assert.Null(sound.Play("SOUND", "nope"));
        // An unknown name returns null and logs the not-found message with the name.
        Assert.Contains("找不到声音：nope", errors.ToString());

        DortanorSoundChannel channel = sound.Play("SOUND", "hit");
        UnityEngine.Object.Destroy(sound.gameObject);
        int groups = 0;
        sound.WhereGroup(group => groups++);
        // After destroy the manager holds no groups, the old channel reports free and Instance
        // builds a new manager.
        Assert.Equal(0, groups);
        Assert.True(channel.Available);
        Assert.NotSame(sound, DortanorSound.Instance);
    }

    [Fact]
    public void SoundPlaysToItsEndAndFreesItsChannel()
    {
        DortanorSoundChannel channel = sound.Play("SOUND", "hit");
        // hit must play to its end and free its channel within the 5 s of frames.
        Assert.True(RunUntil(() => channel.Available));
        Assert.False(sound.IsPlaying("SOUND"));
    }

    [Fact]
    public void IntroEndsAtItsDurationThenTheLoopPlays()
    {
        DortanorSoundPropVO loop = Prop("bgm");
        int calls = 0;
        float start = UnityEngine.Time.realtimeSinceStartup;
        float introEnd = 0;
        // Plays intro, then bgm as the follow-up on the same channel; the callback is expected
        // once, when the intro ends.
        DortanorSoundChannel channel = Group("MUSIC").Play(Prop("intro"), loop, 0, () =>
        {
            calls++;
            introEnd = UnityEngine.Time.realtimeSinceStartup;
        });
        Assert.True(RunUntil(() => calls > 0));
        Assert.True(introEnd - start < 1f);
        // Waiting until the loop passes 0.3 s shows the callback did not fire again and the
        // channel moved on to bgm.
        Assert.True(RunUntil(() => channel.Time > 0.3f));
        Assert.Equal(1, calls);
        Assert.Same(loop, channel.PlayingSoundProp);
        Assert.True(channel.IsPlaying);
    }

    [Fact]
    public void FadesInToPlayingAndOutToStopped()
    {
        DortanorSoundChannel channel = sound.Play("MUSIC", "bgm");
        bool fadedIn = false;
        bool fadedOut = false;
        channel.FadeIn(0.1f, () => fadedIn = true);
        Assert.True(RunUntil(() => fadedIn));
        Assert.True(channel.IsPlaying);

        channel.FadeOut(0.1f, () => fadedOut = true);
        // A pause and resume during the fade-out must not cancel it or its callback.
        channel.Pause();
        channel.Resume();
        Assert.True(RunUntil(() => fadedOut));
        Assert.True(channel.Available);

        //声音比淡出先结束，回调仍要调用
        fadedOut = false;
        sound.Play("SOUND", "hit").FadeOut(1f, () => fadedOut = true);
        Assert.True(RunUntil(() => fadedOut));
    }
}
