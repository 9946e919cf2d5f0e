// A stand-in for the Unity engine's audio, not the engine: nothing is heard; a source keeps its
// play position on the real clock, and clips are WAV files read for their length only.
using System;
using System.IO;

namespace UnityEngine
{
	//A sound's data; only its length in seconds is kept
	public class AudioClip : Object
	{
		public float length { get; }

		internal AudioClip(float length)
		{
			this.length = length;
		}
	}

	//Loads assets from the Resources folder beside the running program
	public static class Resources
	{
		//Reads Resources/<path>.wav into an AudioClip, or returns null when there is no such file
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
			if (!File.Exists(file))
			{
				return null;
			}
			using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
			{
				reader.ReadBytes(12);
				int byteRate = 0;
				while (true)
				{
					string chunk = new string(reader.ReadChars(4));
					int size = reader.ReadInt32();
					if (chunk == "data")
					{
						return new AudioClip(size / (float)byteRate);
					}
					byte[] body = reader.ReadBytes(size + (size & 1));
					if (chunk == "fmt ")
					{
						byteRate = BitConverter.ToInt32(body, 8);
					}
				}
			}
		}
	}

	//Plays a clip: the position moves on with the real clock times pitch while playing
	public class AudioSource : Behaviour
	{
		private float _time;
		private float _pitch = 1;
		private float _lastStep;
		private bool _playing;

		public bool playOnAwake { get; set; } = true;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public float dopplerLevel { get; set; } = 1;
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;

		public float pitch
		{
			get { return _pitch; }
			set { Step(); _pitch = value; }
		}

		public float time
		{
			get { Step(); return _time; }
			set { Step(); _time = value; }
		}

		public bool isPlaying
		{
			get { Step(); return _playing; }
		}

		//Starts, or goes on from a pause or a set time
		public void Play()
		{
			Step();
			_playing = true;
		}

		public void Pause()
		{
			Step();
			_playing = false;
		}

		//Stops and goes back to the start
		public void Stop()
		{
			_playing = false;
			_time = 0;
		}

		//Moves the position on to now; a clip that does not loop stops at its end, a looping one wraps
		private void Step()
		{
			float now = Time.realtimeSinceStartup;
			if (_playing)
			{
				_time += (now - _lastStep) * _pitch;
				if (clip != null && _time >= clip.length)
				{
					if (loop)
					{
						_time %= clip.length;
					}
					else
					{
						Stop();
					}
				}
			}
			_lastStep = now;
		}
	}
}
