using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>dotnet run --project host [-- [--seed N] [--level NAME]], then one command a line.</summary>
        public static int Main(string[] args)
        {
            Runner runner = Runner.Start(args, Console.Out);
            if (runner == null) return 1;
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!runner.Execute(line)) break;
            }
            return 0;
        }
    }
}
