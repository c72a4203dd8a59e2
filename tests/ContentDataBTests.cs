using System;
using System.IO;
using Game.Data;
using Game.Type;
using UnityEngine;
using Xunit;

/// <summary>
/// The data files that ship in content/ (the download server's folder), each read by its own manager the way the
/// pre-game download hands it over (a bundle of the file's bytes).
/// </summary>
public class ContentDataBTests
{
    static bool LoadShipped(CDataBehaviour cMgr)
    {
        string strDir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(strDir, "content")))
            strDir = Path.GetDirectoryName(strDir);
        WWW www = GameHost.Fetch("file://" + Path.Combine(strDir, "content", "PC", "Data", cMgr.DataFileName + ".unity3d"));
        return cMgr.LoadBundleData(cMgr.DataFileName, www.assetBundle);
    }

    [Fact]
    public void ShippedDataFiles_ParseThroughTheirManagers()
    {
        GameHost.Boot();
        Assert.True(LoadShipped(DataMgrs.SkillData));
        COneSkillData cHeal = DataMgrs.SkillData.FindOne(13001);
        Assert.Equal(("Heal", (byte)E_TargetType.Both, (ushort)11001), (cHeal.Name, cHeal.TargetKind, DataMgrs.SkillData.FindIdByKey(2)));
        Assert.True(LoadShipped(DataMgrs.MotionData));
        Assert.Equal((ushort)10001, DataMgrs.MotionData.FindOneData(10001).SkillNameID);
        Assert.True(LoadShipped(DataMgrs.WemData));
        Assert.Equal((44, 48), (DataMgrs.WemData.GetDataPos("Tree"), DataMgrs.WemData.GetDataSize("Tree")));
        Assert.True(LoadShipped(DataMgrs.TransferPointData));
        Assert.Equal(("Field", (ushort)2), (DataMgrs.TransferPointData.GetData(2).MapName, DataMgrs.TransferPointData.GetData(2).SceneID));
        Assert.True(LoadShipped(DataMgrs.MissionGuideData));
        Assert.Equal("Guide", Game.Utility.gGuideMethods.GetResult_ShowTitle(DataMgrs.MissionGuideData.GetOneData(1).ResultList[0]));
        Assert.True(LoadShipped(DataMgrs.EveDoorLinkData));
        Assert.Equal(new ushort[] { 2 }, DataMgrs.EveDoorLinkData.GetLinkSceneID(1));
        Assert.True(LoadShipped(DataMgrs.TrafficSettingDataMgr));
        Assert.Equal(E_TrafficKind.Motor, DataMgrs.TrafficSettingDataMgr.GetTrafficKind(35001));
        Assert.True(LoadShipped(DataMgrs.FurnitureSettingDataMgr));
        Assert.Equal(1, DataMgrs.FurnitureSettingDataMgr.GetSeatCount(36001));
        Assert.True(LoadShipped(DataMgrs.RidePetSettingDataMgr));
        Assert.Equal(new Vector2(0, -20), DataMgrs.RidePetSettingDataMgr.GetRidePos(1, 1, 1, 1));
        Assert.True(LoadShipped(DataMgrs.OrgOccupiedBattleData));
        Assert.Equal((1, (ushort)20003), (DataMgrs.OrgOccupiedBattleData.miOpenContinentsNum, DataMgrs.OrgOccupiedBattleData.GetOne(1)[0].MakingID));
    }
}
