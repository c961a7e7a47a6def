// The start: boots the game's first scene and reads commands from standard input, one a line, until EOF or quit.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var host = new GameHost();
        host.Boot();
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) host.Execute(line);
    }
}
