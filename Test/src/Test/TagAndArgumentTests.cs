/*
 * Exercises two helpers by hand and prints their results: an ID3TagInfo filled by matching a name
 * against a %-pattern and then read back through an MP3 variable, and a CommandLineParser whose
 * parameters are registered before Parse runs.
 */
using System;
using mp3;

namespace Test
{
	class TagAndArgumentTests
	{
		public static void TestID3TagInfo() 
		{
			ID3TagInfo id3 = new ID3TagInfo("./", "Su e giù dal palco.mp3");
			id3.GetID3TagFromString("Ligabue - Su e giù dal palco - 01 - Bar Mario", "%S - %A - %T - %N");
			Console.WriteLine(id3.ToString());
			// The tag info is assigned to an MP3 variable, so the parsed title and track number
			// are read back through that type.
			MP3 mp3 = id3;
			Console.WriteLine("Title:"+mp3.id3Title);
			Console.WriteLine("Track#:"+mp3.id3TrackNumber);
		}
		public static void TestCmdLine()
		{
			string[] args = {"-param1", "val1", "--param2", "val2", "-flag1", "arg1", "arg2", "arg3"};			
			com.solrofen.common.CommandLineParser cl = new com.solrofen.common.CommandLineParser(args);
			cl.AddParam("param1", false);
			cl.AddParam("param2", false);
			cl.AddParam("flag1", true);
			// Parse runs only after every AddParam call, so all three names are registered when
			// args is scanned.
			cl.Parse();
			Console.WriteLine("param1="+cl.GetParamValue("param1"));
			Console.WriteLine("param2="+cl.GetParamValue("param2"));
			Console.WriteLine("flag1="+cl.GetParamValue("flag1"));
			System.Collections.ArrayList arguments = cl.GetArguments();
			for(int k = 0; k < arguments.Count; k++)
				Console.WriteLine("arg"+k+"="+arguments[k]);
		}
	}
}
