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

    // The form object the warning box looks up by MyObjName ("Prefabs/Form_WarningMsg"): test data.
    public static GameObject WarningPrefab()
    {
        GameObject oRoot = Engine.CreatePrefab("Form_WarningMsg");
        oRoot.AddComponent<UIPanel>();
        Child(oRoot, "Background").AddComponent<UISprite>();
        Child(oRoot, "Lab_Msg").AddComponent<UILabel>();
        foreach (string strBtn in new[] { "Btn_Confirm", "Btn_Cancel" })
        {
            GameObject oBtn = Child(oRoot, strBtn);
            oBtn.AddComponent<UISprite>();
            oBtn.AddComponent<UIButton>();
        }
        return oRoot;
    }

    public static GameObject Child(GameObject oParent, string strName)
    {
        GameObject go = new GameObject(strName);
        go.transform.SetParent(oParent.transform);
        return go;
    }

    public static void Step(int iFrames)
    {
        for (int i = 0; i < iFrames; i++)
        {
            Engine.Step(1f / 30);
        }
    }
}
