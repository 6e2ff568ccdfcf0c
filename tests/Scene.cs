// Test helper: starts a scene of examples/Play on a clean engine and feeds it input lines.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    public static void Load(int index)
    {
        StandIn.Reset();
        Random.InitState(1);
        Scenes.Register();
        StandIn.LoadScene(index);
        StandIn.Step();
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    public static PlayerController Player => PlayerController.getInstance();
}
