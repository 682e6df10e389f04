// The start: does the Unity engine's part for the game's scripts. It builds the scene, then reads
// commands, one a line (wait S, key K, click Type.Method, set Type.field VALUE, play), and prints the
// screen after each; a script's exception is printed and the game goes on, as in Unity.
using System;

var scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null)
{
	try { Console.Write(scene.Run(line)); }
	catch (Exception e) { Console.WriteLine("error: " + e.GetBaseException().Message); }
}
