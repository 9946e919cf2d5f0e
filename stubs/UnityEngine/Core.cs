// A stand-in for the Unity engine's maths, clock, random numbers and log, not the engine.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	//A point in space
	public struct Vector3
	{
		public float x, y, z;

		public static Vector3 zero
		{
			get { return new Vector3(); }
		}
	}

	//Maths helpers
	public static class Mathf
	{
		//Goes from a to b as t goes from 0 to 1; t is clamped to that range
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	//Random numbers
	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		//An int from min up to max, max excluded
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	//The clock
	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		//Seconds on a real clock since the program started
		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}
	}

	//The log
	public static class Debug
	{
		//Writes the message to standard error
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
