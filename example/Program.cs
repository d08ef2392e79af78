using System;

/// <summary>Builds the scene, then reads the player's input lines and prints the screen after each.</summary>
public static class Program
{
    public static void Main()
    {
        var host = new Host();
        Console.WriteLine(host.Screen());
        string line;
        while (!host.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            host.Do(line);
            if (!host.quit)
                Console.WriteLine(host.Screen());
        }
    }
}
