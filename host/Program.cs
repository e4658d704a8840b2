// The start program: reads the options, sets up the engine stand-in, then runs commands from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Returns 2 after printing usage for an unknown option or language, otherwise 0 when input
		/// ends or a command asks to quit.
		/// </summary>
		public static int Main(string[] args)
		{
			string data = "data";
			int[] screen = null;
			bool joystick = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": data = args[++i]; break;
					// "1280x720" gives width 1280, height 720.
					case "--screen": screen = Array.ConvertAll(args[++i].Split('x'), int.Parse); break;
					case "--language":
						SystemLanguage language;
						if (!Enum.TryParse(args[++i], true, out language)) goto default;
						Application.systemLanguage = language;
						break;
					case "--joystick": joystick = true; break;
					default:
						Console.Error.WriteLine("usage: host [--data DIR] [--screen WxH] [--language NAME] [--joystick]");
						return 2;
				}
			}
			// Made absolute and created before Player.Reset reads it.
			data = Path.GetFullPath(data);
			Directory.CreateDirectory(data);
			Player.Reset(data);
			if (screen != null)
			{
				Screen.width = screen[0];
				Screen.height = screen[1];
			}
			Player.SetJoystick(joystick);
			Commands.Start();
			string line;
			// Stops at end of input or when Run returns false.
			while ((line = Console.ReadLine()) != null && Commands.Run(line))
			{
			}
			return 0;
		}
	}
}
