using System;
using System.Collections.Generic;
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
    // A new process of the game: the engine stand-in's scene and the game's static form records of the last boot go.
    static void ResetGame()
    {
        try { Game.Logic.UIHandle.OnGameFinalize(); }
        catch (Exception e) { Debug.LogException(e); }
        Engine.Reset();
    }

    public static CGame Boot()
    {
        ResetGame();
        Program.RegisterScenes();
        Engine.LoadFirstScene("0_Game");
        Step(3);
        return WL.GameManager;
    }

    /// <summary>
    /// Boots with the download address on the shipped content/ (what the download server serves; here a file URL, or
    /// strUrl) and runs the pre-game downloads as far as they go (to the login page). The downloaded DOWNLOADURLPATH.txt
    /// names the download server (127.0.0.1:8080): the address is put back on the content each frame.
    /// </summary>
    public static CGame BootFromContent(string strUrl = null)
    {
        ResetGame();
        Program.RegisterScenes();
        Engine.LoadFirstScene("0_Game");
        CGame cGame = WL.GameManager;
        Action fUseContent = () =>
        {
            cGame.DownloadManager.SetInUseUrlPath(true, strUrl ?? ContentUrl());
            cGame.DownloadManager.SetInUseUrlPath(false, strUrl ?? ContentUrl());
        };
        fUseContent();
        Step(1);    // the handler's Start clears IsComplete
        StepUntil(() => { fUseContent(); return UH_CBeforeGameStartDownloadsHandler.IsComplete || Game.Logic.UIHandle.WarningMsgForm.Visible; }, 2);
        return cGame;
    }

    /// <summary>
    /// Boots from the shipped content to the login page, makes the player as the login does, and enters scene wScene at
    /// (wX, wY) with the server's entry packet 63/6 [ID][scene][x][y]; returns when the map is in and shown.
    /// </summary>
    public static CGame EnterScene(ushort wScene, ushort wX, ushort wY)
    {
        CGame cGame = BootFromContent();
        Assert.True(UH_CBeforeGameStartDownloadsHandler.IsComplete);
        cGame.HumManage.LoginCallCreatePlayer();
        cGame.FConnect.RevPacket(Packet(63, 6, 4711, wScene, wX, wY));
        StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage, 3);
        Assert.Equal(("Map", wScene), (Application.loadedLevelName, cGame.MapManage.CurrentGround.uNewID));
        return cGame;
    }

    // Runs fAct with the error log (Console.Error) captured; returns the log.
    public static string ErrorLog(Action fAct)
    {
        TextWriter cOld = Console.Error;
        StringWriter cErr = new StringWriter();
        Console.SetError(cErr);
        try { fAct(); }
        finally { Console.SetError(cOld); }
        return cErr.ToString();
    }

    public static void AssertNoFault(string strLog)
    {
        Assert.DoesNotContain("[Exception]", strLog);
        Assert.DoesNotContain("[Error]", strLog);
    }

    // The project's content/ folder as a file URL.
    public static string ContentUrl()
    {
        return "file://" + ContentDir() + "/";
    }

    // A view that ships in content/PC/<strPath>.unity3d, as the engine stand-in reads it from the downloaded bundle.
    public static GameObject ShippedView(string strPath)
    {
        return (GameObject)Fetch(ContentUrl() + "PC/" + strPath + ".unity3d").assetBundle.mainAsset;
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

    /// <summary>
    /// Enters the Map scene with a scene table and a ground built here (test data), served from strDir (made and kept
    /// by the caller); the player must exist. Left for ChatTests' marquee test only: it goes, with SceneTable and
    /// GroundFile, once that test enters the shipped town with EnterScene.
    /// </summary>
    public static void EnterMap(CGame cGame, string strDir, ushort wScene, byte[,] aryBlock)
    {
        WL.InGamePlayer.SceneNum = wScene;
        Directory.CreateDirectory(Path.Combine(strDir, "PC", "Ground"));
        File.WriteAllBytes(Path.Combine(strDir, "SceneData.dat"), SceneTable((4, "", "BGM0001"), (wScene, "Town", "BGM0001")));
        Assert.True(Game.Data.DataMgrs.SceneData.LoadBundleData("SceneData.dat", Fetch(Path.Combine(strDir, "SceneData.dat")).assetBundle));
        File.WriteAllBytes(Path.Combine(strDir, "PC", "Ground", "Ground" + wScene + ".unity3d"), GroundFile(wScene, aryBlock));
        cGame.DownloadManager.SetInUseUrlPath(true, "file://" + strDir + "/");
        cGame.DownloadManager.SetInUseUrlPath(false, "file://" + strDir + "/");
        cGame.StartChangePlayerGameScene(Game.Type.E_ChangePlrSceneNeed.MapData);
        StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage, 3);
        Assert.Equal("Map", Application.loadedLevelName);
    }

    /// <summary>The shipped content folder (content/ beside Game.sln), which the download server serves.</summary>
    public static string ContentDir()
    {
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "Game.sln"))) d = d.Parent;
        return Path.Combine(d.FullName, "content");
    }

    /// <summary>A packet as the game server sends it: main type, sub type, then the fields (byte, ushort, int or string) coded as CBaseConnect reads them.</summary>
    public static string Packet(byte byType, byte byKind, params object[] aryFields)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append((char)byType).Append((char)byKind);
        foreach (object o in aryFields)
        {
            byte[] ary = o is byte by ? new[] { by } : o is ushort w ? BitConverter.GetBytes(w) : o is int i ? BitConverter.GetBytes(i) : Encoding.Latin1.GetBytes((string)o);
            foreach (byte b in ary) sb.Append((char)b);
        }
        return sb.ToString();
    }

    public static void Step(int iFrames)
    {
        for (int i = 0; i < iFrames; i++)
        {
            Engine.Step(1f / 30);
        }
    }

    // Runs frames until the condition holds (downloads finish on other threads), at most about two seconds, then iThen more.
    public static void StepUntil(Func<bool> fDone, int iThen = 0)
    {
        for (int i = 0; i < 400 && !fDone(); i++)
        {
            System.Threading.Thread.Sleep(5);
            Step(1);
        }
        Step(iThen);
    }

    // A WWW of the path, waited for (at most about five seconds).
    public static WWW Fetch(string strPath)
    {
        WWW www = new WWW(strPath);
        for (int i = 0; i < 500 && !www.isDone; i++) System.Threading.Thread.Sleep(10);
        return www;
    }

    // SceneData.dat (test data) in the order COneSceneData reads it: the first record (the head) unkeyed, the rest coded as the readers decode, (v + 9) ^ key, strings reversed.
    public static byte[] SceneTable(params (ushort wId, string strName, string strMusic)[] aryScenes)
    {
        List<byte> l = new List<byte>();
        for (int iRec = 0; iRec < aryScenes.Length; iRec++)
        {
            bool bKeyed = iRec > 0;
            byte byX = (byte)(bKeyed ? 44 : 0), byB = (byte)(bKeyed ? 9 : 0);
            ushort wX = (ushort)(bKeyed ? 60012 : 0);
            int iX = bKeyed ? 103512999 : 0;
            Action<int, int> W = (v, n) => { for (int i = 0; i < n; i++) l.AddRange(BitConverter.GetBytes((ushort)((v + byB) ^ wX))); };
            Action<int, int> Bt = (v, n) => { for (int i = 0; i < n; i++) l.Add((byte)((v + byB) ^ byX)); };
            Action<string, int> S = (s, n) => { byte[] a = new byte[n]; Encoding.ASCII.GetBytes(s).CopyTo(a, 0); Array.Reverse(a); l.AddRange(a); };
            W(aryScenes[iRec].wId, 1); S(aryScenes[iRec].strName, 21); Bt(0, 2); S(aryScenes[iRec].strMusic, 8); Bt(0, 3); W(0, 30); Bt(0, 5); W(0, 5);
            for (int i = 0; i < 5; i++) l.AddRange(BitConverter.GetBytes((0 + byB) ^ iX));
        }
        return l.ToArray();
    }

    // A map's ground file (Ground/Ground<scene>, test data) as COneGroundData.LoadGround reads it; aryBlock[x, y] (1-based) are the blocks.
    public static byte[] GroundFile(ushort wScene, byte[,] aryBlock)
    {
        int iW = aryBlock.GetLength(0) - 1, iH = aryBlock.GetLength(1) - 1;
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        bw.Write(wScene); bw.Write(iW * 32); bw.Write(iH * 32); bw.Write((ushort)iW); bw.Write((ushort)iH);
        bw.Write(new byte[3]);
        for (int y = 1; y <= iH; y++) for (int x = 1; x <= iW; x++) bw.Write(aryBlock[x, y]);
        bw.Write((ushort)0);
        return ms.ToArray();
    }
}
