/*
 * Starts the game through Launcher with an optional data folder and first scene, runs 600 frames,
 * then drives it with text commands read line by line from standard input. Each handled command
 * runs frames on Engine and then prints the active scene. The loop ends on quit, on end of input,
 * or when Engine.QuitRequested is set, and Engine.Shutdown runs before exit in every case.
 */
using System;
using UnityEngine.StandIn;

namespace BattleDefineStart
{
    /// <summary>
    /// Launches the game on the Unity stand-in and reads commands from standard input:
    /// tap NAME, frames N, quit. Option --data DIR names the data folder; --scene NAME loads that scene first.
    /// </summary>
    public static class Program
    {
        const int FramesAfterCommand = 120;

        public static int Main(string[] args)
        {
            string data = Launcher.DefaultDataPath, scene = Launcher.FirstScene;
            // The loop stops one short of the end, so a trailing flag with no value is ignored; if
            // a flag is repeated, the last one wins.
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--scene") scene = args[i + 1];

            Launcher.Setup(data, scene);
            Engine.RunFrames(600);
            Console.WriteLine("[start] in " + Launcher.ActiveScene + "; commands: tap NAME, frames N, quit");

            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Splits into at most two parts, so a tap name may contain spaces: "tap Start
                // Button" taps "Start Button".
                string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                switch (words[0])
                {
                    case "quit":
                        Engine.Shutdown();
                        return 0;
                    case "frames":
                        // A missing or non-numeric count runs one frame: "frames" and "frames x"
                        // each advance 1.
                        Engine.RunFrames(words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1);
                        break;
                    case "tap":
                        if (words.Length < 2 || !Launcher.Tap(words[1]))
                            Console.WriteLine("[start] nothing to tap: " + (words.Length > 1 ? words[1] : ""));
                        // Runs 120 frames even when nothing was tapped, so time passes after every
                        // tap command.
                        Engine.RunFrames(FramesAfterCommand);
                        break;
                    default:
                        Console.WriteLine("[start] commands: tap NAME, frames N, quit");
                        // Unknown commands skip the scene line below, because continue jumps
                        // straight to the next input.
                        continue;
                }
                Console.WriteLine("[start] in " + Launcher.ActiveScene);
            }
            // Reached on end of input or when Engine.QuitRequested is set, so shutdown also
            // happens without an explicit quit.
            Engine.Shutdown();
            return 0;
        }
    }
}
