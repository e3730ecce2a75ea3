// Stand-in for the Unity player: loads the scene, then runs one typed command a line from standard
// input until the input ends.
using System;

var scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        scene.Run(line, Console.Out);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine($"cannot read: {line}");
    }
}
