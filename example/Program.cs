// The start: builds the scene of the build index given (1, the levels, by default; 2, the editor), then
// takes one command a line and prints the screen after each.
using System;

const string Usage = "commands: level N | down PANEL ROW COL | drag PANEL ROW COL | up | quit (PANEL: board, backpack, shop, spawner)";

var scene = new GameScene(args.Length > 0 ? int.Parse(args[0]) : 1);
Console.WriteLine(scene.Screen());

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            case "level": scene.Click(int.Parse(words[1])); break;
            case "down": scene.Down(words[1], int.Parse(words[2]), int.Parse(words[3])); break;
            case "drag": scene.Drag(words[1], int.Parse(words[2]), int.Parse(words[3])); break;
            case "up": scene.Up(); break;
            default: Console.WriteLine(Usage); continue;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is System.Collections.Generic.KeyNotFoundException)
    {
        Console.WriteLine(Usage);
        continue;
    }
    Console.WriteLine(scene.Screen());
}
scene.Quit();
