using System;
using UnityEngine;

namespace Host
{
    // Unity's part: loads the "LoadingScreen" scene, runs the loop until the game has started, then reads commands.
    public static class Program
    {
        public static void Main()
        {
            Commands.Start();
            string line;
            while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(Commands.Run(line));
        }
    }
}
