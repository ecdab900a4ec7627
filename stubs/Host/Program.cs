// Stands in for the Unity player: loads a scene and plays it, a frame every 1/60 s, from MIDI notes
// and keys typed on standard input, printing a status line after each command.
using System;
using System.Globalization;
using System.Linq;
using MidiJack;
using UnityEngine;

const float Frame = 1 / 60f;
Func<string> status;
try
{
	status = Scenes.Load(args.Length > 0 ? args[0] : "game");
}
catch (ArgumentException e)
{
	Console.Error.WriteLine(e.Message);
	return 2;
}
Engine.Step(Frame);
Console.WriteLine(status());

for (string line; (line = Console.ReadLine()) != null;)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	try
	{
		int frames = 1;
		switch (words[0])
		{
			case "on":
				MidiDevice.Push(0x90, Number(words, 1, 0), words.Length > 2 ? Number(words, 2, 1) : (byte)100);
				break;
			case "off":
				MidiDevice.Push(0x80, Number(words, 1, 0), 0);
				break;
			case "cc":
				MidiDevice.Push(0xB0, Number(words, 1, 0), Number(words, 2, 0));
				break;
			case "keys":
				Engine.keysHeld.Clear();
				foreach (string key in words.Skip(1))
					Engine.keysHeld.Add(key == "[" ? KeyCode.LeftBracket : key == "]" ? KeyCode.RightBracket : throw new FormatException("no key " + key));
				break;
			case "wait":
				frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame);
				break;
			default:
				throw new FormatException("no command " + words[0]);
		}
		for (int i = 0; i < frames; i++) Engine.Step(Frame);
		Console.WriteLine(status());
	}
	catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
	{
		Console.WriteLine($"cannot read \"{line}\": on NOTE [VELOCITY], off NOTE, cc KNOB VALUE, keys [ ], wait SECONDS");
	}
}
return 0;

// A note, velocity or value from 0 (or min) to 127.
static byte Number(string[] words, int index, int min)
{
	int n = int.Parse(words[index], CultureInfo.InvariantCulture);
	return n >= min && n <= 127 ? (byte)n : throw new FormatException();
}
