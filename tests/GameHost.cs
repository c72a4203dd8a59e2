using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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

    /// <summary>Points the game's connection at a listener on 127.0.0.1 that stands for the game server; returns the server's side.</summary>
    public static TcpClient ConnectToLocalServer()
    {
        TcpListener cListener = new TcpListener(IPAddress.Loopback, 0);
        cListener.Start();
        try
        {
            Assert.True(WL.GameManager.FConnect.DoConnect("127.0.0.1", ((IPEndPoint)cListener.LocalEndpoint).Port));
            TcpClient cServer = cListener.AcceptTcpClient();
            cServer.ReceiveTimeout = 3000;
            return cServer;
        }
        finally
        {
            cListener.Stop();
        }
    }

    /// <summary>The next framed packet ([2-byte length][main type][rest]) that the game sent, as a packet string.</summary>
    public static string ReadPacket(TcpClient cServer)
    {
        BinaryReader cReader = new BinaryReader(cServer.GetStream());
        StringBuilder sb = new StringBuilder();
        foreach (byte by in cReader.ReadBytes(cReader.ReadUInt16())) sb.Append((char)by);
        return sb.ToString();
    }

    public static void Step(int iFrames)
    {
        for (int i = 0; i < iFrames; i++)
        {
            Engine.Step(1f / 30);
        }
    }
}
