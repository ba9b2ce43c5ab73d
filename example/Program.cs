// The start: one console program playing the host's part. The data folder is the first argument,
// else the variable GAME_DATA, else ./data. Commands come one a line from standard input.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA") ?? "data";
        Directory.CreateDirectory(dataPath);
        Host.Start(Path.GetFullPath(dataPath));
        Console.Write(Host.View());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "")
                continue;
            Console.WriteLine("$ " + line.Trim());
            Console.Write(Host.Execute(line));
        }
    }
}
