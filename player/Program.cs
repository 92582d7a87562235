/*
 * Starts the game with a save folder under local application data, runs each console line until
 * end of input or quit, then saves PlayerPrefs.
 */
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SchoolDay"));
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
        UnityEngine.PlayerPrefs.Save();
    }
}
