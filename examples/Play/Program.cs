// Host standing in for Unity's part: the start. Loads a scene (args[0], default 0 Menu) and runs input lines.
using System;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        Scenes.Register();
        UnityEngine.Random.InitState(1);
        StandIn.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
        if (StandIn.ExceptionCount > 0 || StandIn.ErrorCount > 0)
        {
            Console.Error.WriteLine("exceptions " + StandIn.ExceptionCount + ", errors " + StandIn.ErrorCount);
        }
    }
}
