using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the program on a PlayerPrefs file of the test's own: start, commands, output.
public class Session : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Output = new StringWriter();

    public Session()
    {
        Directory.CreateDirectory(Folder);
        Player.Out = Output;
    }

    // Starts (or restarts) the program on this session's saved progress.
    public Session Start(int scene = 0)
    {
        Player.Start(Folder, scene);
        return this;
    }

    public void Run(params string[] lines)
    {
        foreach (string l in lines)
            Player.Run(l);
    }

    public string Screen()
    {
        var w = new StringWriter();
        Player.Out = w;
        Player.Show();
        Player.Out = Output;
        return w.ToString();
    }

    public void Dispose()
    {
        Player.Out = Console.Out;
        Directory.Delete(Folder, true);
    }
}
