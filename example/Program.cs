/*
 * Loads group and sound configs from the first two arguments and starts each later GROUP/name
 * sound. It then drives the manager's Update by hand every 20 ms and reports each sound as it
 * stops; the manager's object is destroyed at the end.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

//示例：在控制台中代替引擎启动声音管理器，并逐帧驱动它
public static class Program
{
    //参数：分组配置文件、声音配置文件，之后每一个要播放的声音写作 GROUP/name
    public static void Main(string[] args)
    {
        DortanorSound sound = DortanorSound.Instance;
        foreach (DortanorSoundGroupVO group in DortanorInstanceEasy<DortanorXMLLoader>.Instance.Load<DortanorSoundGroupVO>(args[0]))
        {
            sound.LoadGroup(group.name, group.count);
        }
        sound.LoadProp(args[1]);

        float start = UnityEngine.Time.realtimeSinceStartup;
        List<string[]> playing = new List<string[]>();
        for (int i = 2; i < args.Length; i++)
        {
            // Each argument must hold a slash: the part before it is the group, the part after it
            // the sound.
            string[] names = args[i].Split('/');
            DortanorSoundChannel channel = sound.Play(names[0], names[1]);
            Console.WriteLine(args[i] + ": " + (channel == null ? "null" : "playing on a channel"));
            if (channel != null)
            {
                // Only sounds that got a channel are tracked, so a refused play never keeps the
                // loop running.
                playing.Add(names);
            }
        }

        //每20毫秒一帧，直到没有声音在播放，最多约10秒
        while (playing.Count > 0)
        {
            float elapsed = UnityEngine.Time.realtimeSinceStartup - start;
            if (elapsed > 10)
            {
                sound.Stop();
            }
            else
            {
                // SendMessage invokes Update on each MonoBehaviour of the manager's object, as one
                // engine frame would.
                sound.gameObject.SendMessage("Update");
            }
            playing.RemoveAll(names =>
            {
                bool stopped = !sound.IsPlaying(names[0], names[1]);
                if (stopped)
                {
                    Console.WriteLine(string.Join("/", names) + " stopped at " + elapsed.ToString("0.00") + " s");
                }
                return stopped;
            });
            Thread.Sleep(20);
        }
        UnityEngine.Object.Destroy(sound.gameObject);
    }
}
