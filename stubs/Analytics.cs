// Stand-in for the analytics plug-in: no analytics service here; each event is printed and recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
	public static readonly List<string> events = new List<string>();

	public void pSetEventStr(string name)
	{
		events.Add(name);
		Console.WriteLine("Analytics event: " + name);
	}
}
