// The start program: does the Unity player's part. Loads Splash, runs 60 frames a second of real
// time and carries out the commands typed on standard input between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using com.iwolong.ads.unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// An optional first argument sets the screen size as WIDTHxHEIGHT: "720x1280" splits on 'x'
    /// into Screen.width 720 and Screen.height 1280, before the scenes are registered and Splash
    /// loads.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            string[] size = args[0].Split('x');
            Screen.width = int.Parse(size[0]);
            Screen.height = int.Parse(size[1]);
        }
        Scenes.Register();
        SceneManager.LoadScene("Splash");

        // Input is read on its own thread, so frames keep running while no line comes.
        // CompleteAdding at end of input lets the loop see IsCompleted, and as a background thread
        // the reader does not keep the process alive after Main returns.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        long frames = 0;
        // The Time.time before which queued commands are held back; frames still run meanwhile.
        double waitUntil = 0;
        while (true)
        {
            // After each command the loop continues without a frame, so every line already queued
            // runs before the next frame unless one of them starts a wait.
            if (Time.time >= waitUntil && lines.TryTake(out string command))
            {
                if (!Run(command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries), ref waitUntil))
                {
                    return;
                }
                continue;
            }
            // IsCompleted is true only once input has ended and the queue is empty; also waiting
            // for waitUntil lets a final "wait 2" still play its two seconds.
            if (lines.IsCompleted && Time.time >= waitUntil)
            {
                return;
            }
            Engine.Frame();
            frames++;
            // Frame n is due at n*1000/60 ms of real time: after 60 frames at 950 ms, ahead is 50
            // and the loop sleeps 50 ms. When behind, frames run back to back until they catch up.
            int ahead = (int)(frames * 1000 / 60 - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
    }

    /// <summary>
    /// Carries out one command; false on quit.
    /// </summary>
    static bool Run(string[] words, ref double waitUntil)
    {
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "tap":
                    string refused = Commands.Tap(words[1]);
                    if (refused != null)
                    {
                        Console.WriteLine(refused);
                    }
                    break;
                case "drag":
                    Commands.Drag(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "back":
                    Commands.Back();
                    break;
                case "closebanner":
                    PolyProxy.closeBanner();
                    break;
                case "wait":
                    // The target is absolute, so a second wait replaces the first rather than
                    // adding to it.
                    waitUntil = Time.time + double.Parse(words[1], CultureInfo.InvariantCulture);
                    break;
                case "show":
                    Console.Write(Commands.Show());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: tap NAME, drag X Y TOX, back, closebanner, wait S, show, quit");
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // Only a missing word or an unparsable number lands here; returning true keeps the
            // program running.
            Console.WriteLine("usage: tap NAME, drag X Y TOX, wait S");
        }
        return true;
    }
}
