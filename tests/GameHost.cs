using UnityEngine;
using Xunit;

// The game's static state (the engine stand-in, WL, UIHandle) is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the start does: the start's scenes, the first scene, then frames of the engine stand-in.
/// </summary>
public static class GameHost
{
    public static CGame Boot()
    {
        Engine.Reset();
        Program.RegisterScenes();
        Engine.LoadFirstScene("0_Game");
        Step(3);
        return WL.GameManager;
    }

    public static void Step(int iFrames)
    {
        for (int i = 0; i < iFrames; i++)
        {
            Engine.Step(1f / 30);
        }
    }
}
