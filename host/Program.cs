// Starts the game: dotnet run --project host -- [the number that the carrier's page answers with]
// Commands come one a line on standard input (see README); frames run about thirty times a second.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        using (CarrierPage page = new CarrierPage(args.Length > 0 ? args[0] : null))
        {
            Environment.SetEnvironmentVariable("http_proxy", page.ProxyAddress);
            Engine engine = new Engine();
            PlayerPrefs.Load(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!engine.Quit && !lines.IsCompleted)
            {
                string line;
                while (!engine.Quit && lines.TryTake(out line)) engine.Command(line);
                engine.Frames(1);
            }
        }
    }
}
