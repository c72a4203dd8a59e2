/*
 * Caches NGUI UIAtlas assets by category, one dictionary per category, and loads each atlas the
 * first time it is requested. A load first tries Resources and, if that fails, a prefab the game's
 * stream manager already holds. Most getters return the cached entry, otherwise call CommLoadAtlas
 * and cache only a non-null result. Some getters also start WL.CallDownload on a miss so a later
 * call can find the prefab. Item atlases are deferred: GetAtlas_Item2 queues the requesting sprite
 * and returns null, and AfterItemAtlasDownload or FailDonwloadItemAtlas later settles that queue.
 * The release methods free downloaded streams by atlas name and clear dictionaries; OnDestroy
 * releases everything, then nulls most dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Logic;
using Game.Type;

/*
 * Atlas管理
 * 
 * 依需求讀入Atlas貼圖，
 * 建立成Dictionary快取，
 * 以供調用。
 * 
 * m_Atlas_RoleDict:   Role Atlas
 * m_Atlas_MapDict:    Map Atlas
 * 
 * GetAtlas_Role:       讀取Role Atlas
 * GetAtlas_Map:        讀取Map Atlas
 * GetAtlas_MapForMovie: 讀取Map Atlas for電影
 * FreeAtlas_Map:       砍掉Map Atlas
 * 
 */

public class CAtlasManager : MonoBehaviour
{
    /// <summary>
    /// Resources root that every CommLoadAtlas path starts with, e.g. "Atlas/" + "Role/" +
    /// "3000/Atlas_Role_3125".
    /// </summary>
    private const string C_ResourcePath = "Atlas/";
    private const string C_AssetDataBasePath = "Assets/ExResources/Atlas/";

    private const string C_PrefabSubName = ".prefab";

    /// <summary>
    /// Role atlases keyed by their numeric id. GetAtlas_MovieBath writes to this dictionary as
    /// well, so both getters share an entry for the same number.
    /// </summary>
    private Dictionary<int, UIAtlas> m_Atlas_RoleDict = new Dictionary<int, UIAtlas>();
    /// <summary>
    /// Keyed "number_xy" by GetAtlas_Map and GetAtlas_MapForMovie, which therefore share entries.
    /// GetAtlas_PlayerTitle also stores here under its raw name.
    /// </summary>
    private Dictionary<string, UIAtlas> m_Atlas_MapDict = new Dictionary<string, UIAtlas>();
    /// <summary>
    /// Keyed by the full atlas name. DoReleaseAll only clears this dictionary and frees no streams
    /// for it.
    /// </summary>
    private Dictionary<string, UIAtlas> m_Atlas_PreloadMapDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_LightDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_NpcDict = new Dictionary<string, UIAtlas>();
    /// <summary>
    /// Keys here, and in the equip dictionary below, are the file names produced by
    /// gGameRuleFunc.CombineNumAndColorToFileName, not the raw number.
    /// </summary>
    private Dictionary<string, UIAtlas> m_Atlas_NpcFaceDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_EquipDict = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// Fight backgrounds keyed by map id; layer 3 uses the separate dictionary on the next line.
    /// </summary>
    private Dictionary<ushort, UIAtlas> m_Atlas_FightBGDict = new Dictionary<ushort, UIAtlas>();
    private Dictionary<ushort, UIAtlas> m_Atlas_FightBGLayer3Dict = new Dictionary<ushort, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_FightLightDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_StarDict = new Dictionary<string, UIAtlas>();
    
    private Dictionary<string, UIAtlas> m_Atlas_ElementDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_MazeElmDict = new Dictionary<string, UIAtlas>();
    /// <summary>
    /// Keyed by "Atlas_Item_" + name and filled only by AfterItemAtlasDownload, which can store a
    /// null value.
    /// </summary>
    private Dictionary<string, UIAtlas> m_Atlas_ItemDict = new Dictionary<string, UIAtlas>();
    /// <summary>
    /// Also holds the emotion atlas under the key "Emotions", so releasing skills releases that
    /// atlas too.
    /// </summary>
    private Dictionary<string, UIAtlas> m_Atlas_SkillsDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_MiniMapDict = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIAtlas> m_Atlas_MovieCGDict = new Dictionary<string, UIAtlas>();
    /// <summary>
    /// Sprites waiting for an item atlas, keyed by the same "Atlas_Item_" name that was passed to
    /// WL.CallDownload. A key exists only while a download is pending.
    /// </summary>
    private Dictionary<string, List<UISprite>> m_NeedGetAtlasSprite = new Dictionary<string, List<UISprite>>();
    /// <summary>
    /// At most one callback per sprite, run once that sprite receives its atlas. A later
    /// registration for the same sprite is ignored while the first one is pending.
    /// </summary>
    private Dictionary<UISprite, ProcOfVoidWihtSprite> m_AfterAtlasDownloadDo = new Dictionary<UISprite, ProcOfVoidWihtSprite>();

    /// <summary>
    /// Thousand-group folder plus number, e.g. "3000" and 3125 give "3000/Atlas_Role_3125".
    /// </summary>
    private const string C_RoleAtlasLoadFmt = "{0:G}/Atlas_Role_{1:D}";
    /// <summary>
    /// Prefixes "1000" to the optional "_Color" suffix, e.g. "1000_Color/Atlas_Role_" followed by
    /// the combined file name.
    /// </summary>
    private const string C_NpcAtlasLoadFmt = "1000{0:G}/Atlas_Role_{1:G}";
    private const string C_NpcFaceAtlasLoadFmt = "{0:G}/Atlas_Role_{1:G}";
    private const string C_EquipAtlasLoadFmt = "{0:G}/Atlas_Role_{1:G}";
    /// <summary>
    /// E.g. iNumber 12 with xy "3_4" gives "Atlas_Map12_3_4", which is also the name passed to the
    /// map download.
    /// </summary>
    private const string C_MapAtlasLoadFmt = "Atlas_Map{0:G}_{1:G}";
    /// <summary>
    /// The leading slash joins onto "Fight/Background", which has no trailing slash, e.g. mapID 7
    /// loads "Atlas/Fight/Background/Atlas_Scene_7".
    /// </summary>
    private const string C_FightBGAtlasLoadFmt = "/Atlas_Scene_{0:D}";
    private const string C_FightLayer3BGAtlasLoadFmt = "/Atlas_Scene_Layer3_{0:D}";
    private const string C_FightLightAtlasLoadFmt = "Atlas_Light_{0:G}";
    private const string C_StarAtlasLoadFmt = "Atlas_Star_{0:D}";
    /// <summary>
    /// Element, maze and minimap names arrive as strings. A string is not IFormattable, so the D
    /// specifier is ignored and the name is inserted unchanged, e.g. "12" gives "/Atlas_Elm_12".
    /// </summary>
    private const string C_WemAtlasLoadFmt = "/Atlas_Elm_{0:D}";
    private const string C_MazeAtlasLoadFmt = "/Atlas_Maze_{0:D}";
    private const string C_MiniMapAtlasLoadFmt = "/Atlas_MiniMap_{0:D}";

    /// <summary>
    /// Shared by the role, NPC, NPC face, equip and movie-bath loads.
    /// </summary>
    private const string C_RoleFolderName = "Role/";
    private const string C_RoleFolderNameEx = "Jma/";
    private const string C_MapFolderName = "Map/";
    private const string C_PreloadMapFolderName = "Map/PreloadMap/";
    private const string C_FightFolderName = "Fight/";
    private const string C_WemFolderName = "Wem/";
    /// <summary>
    /// Shared by the light, player title, fight light and star loads.
    /// </summary>
    private const string C_LightFolderName = "Light/";
    private const string C_MazeFolderName = "Maze/";
    private const string C_MiniMapFolderName = "MiniMap/";
    private const string C_CGFolderName = "CG/";

    /// <summary>
    /// Has no trailing slash, so the fight format strings supply it.
    /// </summary>
    private const string C_BackgroundSubFolder = "Background";
    /// <summary>
    /// Static loader used by every getter except the skills, emotions and icon-sign ones. It
    /// formats the atlas name, tries Resources.Load under Atlas/ plus the folder, then falls back
    /// to a prefab held by the stream manager. Returns null when both fail or the prefab has no
    /// UIAtlas component. It starts no download itself; the calling getters decide that.
    /// </summary>
    public static UIAtlas CommLoadAtlas(string FolderName, string FmtStr, object var1 = null, object var2 = null)
    {
        UIAtlas atlas = null;
        // Null arguments format as empty strings, so a format with no placeholders, like the
        // preload map name, passes through unchanged.
        string strAtlasName = string.Format(FmtStr, var1, var2);
        string strAtlasPath = C_ResourcePath + FolderName + strAtlasName;
        atlas = Resources.Load(strAtlasPath, typeof(UIAtlas)) as UIAtlas;
        if (atlas == null)
        {
            string strWithOutPath = strAtlasName;

            // For the map folder, the stream lookup key keeps the folder, e.g.
            // "Map/Atlas_Map12_3_4". For other folders, a name containing "/" is trimmed at that
            // key by g_Func.CutStrBeforeKey before the lookup.
            if (FolderName != C_MapFolderName)
            {
                if (strAtlasName.Contains("/"))
                {
                    g_Func.CutStrBeforeKey(ref strWithOutPath, "/");
                }
            }
            else
            {
                strWithOutPath = FolderName + strWithOutPath;
            }

            // The fallback is skipped when no stream manager exists, and the method then returns
            // null.
            if (WL.GameManager.StreamManager != null)
            {
                GameObject obj = WL.GameManager.StreamManager.GetPrefabObj(strWithOutPath, false);

                if (obj != null)
                {
                    atlas = obj.GetComponent<UIAtlas>();
                    // The prefab exists but carries no UIAtlas. The result stays null, and a
                    // warning is logged only in debug builds.
                    if (atlas == null)
                    {
                        if (WL.IsDebug)
                        {
                            WL.DebugLog.AddWarningLog("雖然成功下載，但是下載檔有誤! 請確認 " + obj.name + "此檔案!! Prefab建議Reimport後重新打包上傳!!");
                        }
                    }
                }
            }
        }
        return atlas;
    }

    /// <summary>
    /// Frees the downloaded stream of each non-null atlas with a non-empty name. It counts only the
    /// frees the stream manager reports as successful and leaves the collection itself unchanged,
    /// so callers clear it afterwards.
    /// </summary>
    int subDoFreeAtlasStream(ICollection<UIAtlas> cColls)
    {
        if (cColls.Count <= 0)
            return 0;

        int iFreeCounter = 0;
        foreach (UIAtlas atlas in cColls)
        {
            if (atlas != null)
            {
                string strAtlasName = atlas.name;
                if (string.IsNullOrEmpty(strAtlasName) == false)
                {
                    if (WL.GameManager.StreamManager.FreeDownloadedStream(strAtlasName))
                    {
                        iFreeCounter++;
                    }
                }
            }
        }

        return iFreeCounter;
    }

    /// <summary>
    /// Frees and clears every category except the preload maps, which are cleared without freeing.
    /// Nothing at all happens when GameManager or StreamManager is missing. Memory is sampled in
    /// whole MB before and after, e.g. 157,286,400 bytes gives 150.
    /// </summary>
    public void DoReleaseAll()
    {
        if (WL.GameManager != null && WL.GameManager.StreamManager != null)
        {
            long iPreU = GC.GetTotalMemory(false) / (1024L * 1024);
            int iReleaseOpBeleft = 0;

            if (m_Atlas_RoleDict != null)
            {
                // Streams are freed before Clear, because the atlas names are read from the cached
                // objects.
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_RoleDict.Values);
            }
            m_Atlas_RoleDict.Clear();
            
            if (m_Atlas_MapDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_MapDict.Values);
            }
            m_Atlas_MapDict.Clear();


            if (m_Atlas_PreloadMapDict != null)
            {
                m_Atlas_PreloadMapDict.Clear();
            }

            if (m_Atlas_LightDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_LightDict.Values);
            }
            m_Atlas_LightDict.Clear();

            if (m_Atlas_NpcDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_NpcDict.Values);
            }
            m_Atlas_NpcDict.Clear();

            if (m_Atlas_NpcFaceDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_NpcFaceDict.Values);
            }
            m_Atlas_NpcFaceDict.Clear();

            if (m_Atlas_EquipDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_EquipDict.Values);
            }
            m_Atlas_EquipDict.Clear();
            
            if (m_Atlas_FightBGDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_FightBGDict.Values);
            }
            m_Atlas_FightBGDict.Clear();

            if (m_Atlas_FightBGLayer3Dict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_FightBGLayer3Dict.Values);
            }
            m_Atlas_FightBGLayer3Dict.Clear();

            if (m_Atlas_FightLightDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_FightLightDict.Values);
            }
            m_Atlas_FightLightDict.Clear();

            if (m_Atlas_ElementDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_ElementDict.Values);
            }
            m_Atlas_ElementDict.Clear();

            if (m_Atlas_MazeElmDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_MazeElmDict.Values);
            }
            m_Atlas_MazeElmDict.Clear();

            if (m_Atlas_ItemDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_ItemDict.Values);
            }
            m_Atlas_ItemDict.Clear();
            
            if (m_Atlas_SkillsDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_SkillsDict.Values);
            }
            m_Atlas_SkillsDict.Clear();

            if (m_Atlas_MiniMapDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_MiniMapDict.Values);
            }
            m_Atlas_MiniMapDict.Clear();

            if (m_Atlas_MovieCGDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_MovieCGDict.Values);
            }
            m_Atlas_MovieCGDict.Clear();

            // Runs before the second memory sample so the logged figure includes its effect.
            g_Func.DoOnceTryReleaseMem(false);

            // Passing true forces a collection before measuring; the first sample passed false and
            // did not.
            long iAftU = GC.GetTotalMemory(true) / (1024L * 1024);
            if (WL.LogMemoryMsg)
            {
                Debug.Log("Atlas管理總共釋放了" + iReleaseOpBeleft.ToString() + "個Atlas" + "釋放前=" + iPreU.ToString() + "MB" + "釋放後=" + iAftU.ToString() + "MB");
            }
        }
    }
    
	/// <summary>
	/// Registers this instance as WL.GameManager.AtlasManager. Without a GameManager the instance
	/// stays unregistered.
	/// </summary>
	void Awake () 
    {
        if (WL.GameManager != null)
        {
            WL.GameManager.AtlasManager = this;
        }
    }

    /// <summary>
    /// Releases while the dictionaries still exist, then nulls them, so the getters that use these
    /// dictionaries must not run after destruction.
    /// </summary>
    void OnDestroy()
    {
        DoReleaseAll();
        m_Atlas_RoleDict = null;
        m_Atlas_MapDict = null;
        m_Atlas_PreloadMapDict = null;
        m_Atlas_LightDict = null;
        m_Atlas_NpcDict = null;
        m_Atlas_NpcFaceDict = null;
        m_Atlas_EquipDict = null;
        m_Atlas_FightBGDict = null;
        m_Atlas_FightBGLayer3Dict = null;
        m_Atlas_FightLightDict = null;
        m_Atlas_ElementDict = null;
        m_Atlas_MazeElmDict = null;
        m_Atlas_ItemDict = null;
        m_Atlas_SkillsDict = null;
        m_Atlas_MiniMapDict = null;
        m_Atlas_MovieCGDict = null;
    }

    /// <summary>
    /// Groups ids by thousand using integer division, e.g. 3125 / 1000 * 1000 = 3000, giving folder
    /// "3000". A failed load is not cached and no download starts, so every later call retries it.
    /// </summary>
    public UIAtlas GetAtlas_Role(int iNumber)
    {
        UIAtlas atlas = null;
        if (m_Atlas_RoleDict.ContainsKey(iNumber) == true)
        {
            return m_Atlas_RoleDict[iNumber];
        }


        atlas = CommLoadAtlas(C_RoleFolderName, C_RoleAtlasLoadFmt, (iNumber / 1000 * 1000).ToString(), iNumber);

        if (atlas != null)
        {
            m_Atlas_RoleDict.Add(iNumber, atlas);
        }
        

        return atlas;
    } // End of GetAtlas_Role

    public UIAtlas GetAtlas_Npc(int iNumber, string strColorTab = "")
    {
        UIAtlas atlas = null;

        string strAtlasName = string.Empty;
        // The returned flag selects the "_Color" folder suffix, and strAtlasName becomes both the
        // cache key and the file name.
        bool bNeedCombineColor = gGameRuleFunc.CombineNumAndColorToFileName(iNumber, strColorTab, out strAtlasName);

        if (m_Atlas_NpcDict.ContainsKey(strAtlasName) == true)
        {
            return m_Atlas_NpcDict[strAtlasName];
        }

        atlas = CommLoadAtlas(C_RoleFolderName, C_NpcAtlasLoadFmt, bNeedCombineColor ? "_Color" : string.Empty, strAtlasName); ;

        if (atlas != null)
        {
            m_Atlas_NpcDict.Add(strAtlasName, atlas);
        }
        else
        {
            // The role fallback is cached in the role dictionary, not here, so the next NPC call
            // tries the NPC load again first.
            atlas = GetAtlas_Role(iNumber);
        }


        return atlas;
    }

    /// <summary>
    /// Only ids 2001 through 6000 inclusive are accepted; any other id returns null without a
    /// lookup.
    /// </summary>
    public UIAtlas GetAtlas_Equip(int iNumber, string strColorTab = "")
    {
        if (iNumber < 2001 || iNumber > 6000)
        {
            return null;
        }

        UIAtlas atlas = null;

        string strAtlasName = string.Empty;
        bool bNeedCombineColor = gGameRuleFunc.CombineNumAndColorToFileName(iNumber, strColorTab, out strAtlasName);

        if (m_Atlas_EquipDict.ContainsKey(strAtlasName) == true)
        {
            return m_Atlas_EquipDict[strAtlasName];
        }

        // E.g. 2500 with a colour table that needs combining loads from folder "2000_Color";
        // without colour it loads from "2000".
        atlas = CommLoadAtlas(C_RoleFolderName, C_EquipAtlasLoadFmt, (iNumber / 1000 * 1000).ToString() + (bNeedCombineColor ? "_Color" : string.Empty), strAtlasName);

        if (atlas != null)
        {
            m_Atlas_EquipDict.Add(strAtlasName, atlas);
        }
        else if (strColorTab == "444444444444444444444444444444444444" || strColorTab == string.Empty)
        {
            atlas = GetAtlas_Role(iNumber);
        }


        return atlas;
    } // End of GetAtlas_Equip

    /// <summary>
    /// Only ids 8000 through 9999 inclusive are accepted. Loading and fallback follow
    /// GetAtlas_Equip, except that the role fallback always applies on a miss.
    /// </summary>
    public UIAtlas GetAtlas_NpcFace(int iNumber, string strColorTab)
    {
        if (iNumber < 8000 || iNumber > 9999)
        {
            return null;
        }

        UIAtlas atlas = null;

        string strAtlasName = string.Empty;
        bool bNeedCombineColor = gGameRuleFunc.CombineNumAndColorToFileName(iNumber, strColorTab, out strAtlasName);

        if (m_Atlas_NpcFaceDict.ContainsKey(strAtlasName) == true)
        {
            return m_Atlas_NpcFaceDict[strAtlasName];
        }
        atlas = CommLoadAtlas
        (
            C_RoleFolderName,
            C_NpcFaceAtlasLoadFmt,
            (iNumber / 1000 * 1000).ToString() + (bNeedCombineColor ? "_Color" : string.Empty),
	        strAtlasName
        );

        if (atlas != null)
        {
            m_Atlas_NpcFaceDict.Add(strAtlasName, atlas);
        }
        else
        {
            atlas = GetAtlas_Role(iNumber);
        }
        return atlas;
    } // End of GetAtlas_NpcFace
    /// <summary>
    /// Keys the cache as "number_xy", e.g. "12_3_4". On a miss it requests a download with use type
    /// MapAtlas and returns null now, so a later call may find the prefab through the stream
    /// fallback.
    /// </summary>
    public UIAtlas GetAtlas_Map(int iNumber, string xy)
    {
        UIAtlas atlas = null;
        string strMapKey = string.Format("{0}_{1}", iNumber, xy);

        if (m_Atlas_MapDict.ContainsKey(strMapKey) == true)
        {
            return m_Atlas_MapDict[strMapKey];
        }
        atlas = CommLoadAtlas(C_MapFolderName, C_MapAtlasLoadFmt, iNumber, xy);
        if (atlas != null)
        {
            m_Atlas_MapDict.Add(strMapKey, atlas);
        }
        else
        {
            WL.CallDownload(string.Format(C_MapAtlasLoadFmt, iNumber, xy), C_MapFolderName, (int)E_PrefabUseType.MapAtlas);
        }
        return atlas;
    } // End of GetAtlas_Map

    /// <summary>
    /// The full name is passed as the format string with null arguments, so it is loaded as-is. No
    /// download is started on a miss.
    /// </summary>
    public UIAtlas GetAtlas_PreloadMap(string strFullAtlasName)
    {
        if (m_Atlas_PreloadMapDict.ContainsKey(strFullAtlasName) == true)
        {
            return m_Atlas_PreloadMapDict[strFullAtlasName];
        }

        UIAtlas atlas = CommLoadAtlas(C_PreloadMapFolderName, strFullAtlasName, null);

        if (atlas)
        {
            m_Atlas_PreloadMapDict.Add(strFullAtlasName, atlas);
        }

        return atlas;
    }

    /// <summary>
    /// Identical to GetAtlas_Map, sharing its cache and keys; only the download use type, MovieMap,
    /// differs.
    /// </summary>
    public UIAtlas GetAtlas_MapForMovie(int iNumber, string xy)
    {
        UIAtlas atlas = null;
        string strMapKey = string.Format("{0}_{1}", iNumber, xy);

        if (m_Atlas_MapDict.ContainsKey(strMapKey) == true)
        {
            return m_Atlas_MapDict[strMapKey];
        }

        atlas = CommLoadAtlas(C_MapFolderName, C_MapAtlasLoadFmt, iNumber, xy);

        if (atlas != null)
        {
            m_Atlas_MapDict.Add(strMapKey, atlas);
        }
        else
        {
            WL.CallDownload(string.Format(C_MapAtlasLoadFmt, iNumber, xy), C_MapFolderName, (int)E_PrefabUseType.MovieMap);
        }
        return atlas;
    }

    /// <summary>
    /// Drops the cache entry only. Unlike DoReleaseAll, it does not free the downloaded stream.
    /// </summary>
    public void FreeAtlas_Map(int iNumber, string xy)
    {
        if (m_Atlas_MapDict.ContainsKey(string.Format("{0}_{1}", iNumber, xy)))
        {
            m_Atlas_MapDict[string.Format("{0}_{1}", iNumber, xy)] = null;
            m_Atlas_MapDict.Remove(string.Format("{0}_{1}", iNumber, xy));
        }
    } // End of FreeAtlas_Map
    
    /// <summary>
    /// Loads "Atlas_" + name from the "Light/" folder, but the download on a miss is requested for
    /// the "Lights/" folder.
    /// </summary>
    public UIAtlas GetAtlas_Light(string sLightName)
    {
        UIAtlas atlas = null;
        if (m_Atlas_LightDict.ContainsKey(sLightName) == true)
        {
            return m_Atlas_LightDict[sLightName];
        }
        atlas = CommLoadAtlas(C_LightFolderName, "Atlas_{0}", sLightName);
        if (atlas != null)
        {
            m_Atlas_LightDict.Add(sLightName, atlas);
        }
        else
        {
            WL.CallDownload("Atlas_" + sLightName, "Lights/", (int)E_PrefabUseType.SceneLight);
        }
        return atlas;
    }

    /// <summary>
    /// Uses the same load and download names as GetAtlas_Light but caches in the map dictionary
    /// under the raw name, so DoReleaseAll frees it together with the maps.
    /// </summary>
    public UIAtlas GetAtlas_PlayerTitle(string sLightName)
    {
          UIAtlas atlas = null;
          if (m_Atlas_MapDict.ContainsKey(sLightName) == true)
          {
              return m_Atlas_MapDict[sLightName];
          }
          atlas = CommLoadAtlas(C_LightFolderName, "Atlas_{0}", sLightName);

          if (atlas != null)
          {
              m_Atlas_MapDict.Add(sLightName, atlas);
          }
          else
          {
              WL.CallDownload("Atlas_" + sLightName, "Lights/", (int)E_PrefabUseType.PlayerTitle);
          }
          return atlas;
    }
    
    /// <summary>  道具圖檔,使用該顯示物件去抓取Item圖檔</summary>
    public UIAtlas GetAtlas_Item(UISprite uisprite, ushort wPicID, ProcOfVoidWihtSprite afterDonwloadEvent = null)
    {
        string strAtlasName = wPicID.ToString();
        return GetAtlas_Item2(uisprite, strAtlasName, afterDonwloadEvent);
    }

    /// <summary>
    /// Returns a cached atlas immediately; otherwise it queues the sprite and returns null. A
    /// download starts only for the first request of a name not already pending. The same sprite is
    /// queued once per name, and its callback is kept only if none is registered yet.
    /// </summary>
    public UIAtlas GetAtlas_Item2(UISprite uisprite, string sItemName, ProcOfVoidWihtSprite afterDonwloadEvent = null)
    {
        UIAtlas atlas = null;

        sItemName = "Atlas_Item_" + sItemName;
        if (m_Atlas_ItemDict.ContainsKey(sItemName) == true)
        {
            return m_Atlas_ItemDict[sItemName];
        }

        if (m_NeedGetAtlasSprite.ContainsKey(sItemName) == false)
        {
            WL.CallDownload(sItemName, "Item/", (int)E_PrefabUseType.ItemAtlas);
            m_NeedGetAtlasSprite.Add(sItemName, new List<UISprite>());
        }

        if (m_NeedGetAtlasSprite[sItemName].Contains(uisprite) == false)
        {
            m_NeedGetAtlasSprite[sItemName].Add(uisprite);
        }

        if (m_AfterAtlasDownloadDo.ContainsKey(uisprite) == false && afterDonwloadEvent != null)
        {
            m_AfterAtlasDownloadDo.Add(uisprite, afterDonwloadEvent);
        }


        //修改成GetAtlas會先return Null, 等到GetAtlas成功之後才會照順序把抓取到的Atlas給Item
        //Atlas我們一定要先抓下來之後快取到記憶體中, 以免每次要重新抓會造一個爆量下載
        //因為Item的圖檔是非常之多, 我必須做這樣的設計, 才能減低下載量.

        return atlas;
    } // End of GetAtlas_Item2

    /// <summary>
    /// Loaded only from Resources, with no stream fallback and no download.
    /// </summary>
    public UIAtlas GetAtlas_Skills()
    {
        string strAtlasName = "Skills";
        UIAtlas atlas = null;
        if (m_Atlas_SkillsDict.ContainsKey(strAtlasName) == true)
        {
            return m_Atlas_SkillsDict[strAtlasName];
        }

        atlas = Resources.Load("Atlas/Skills/Atlas_Skills", typeof(UIAtlas)) as UIAtlas;

        if (atlas != null)
        {
            m_Atlas_SkillsDict.Add(strAtlasName, atlas);
        }

        return atlas;
    }

    /// <summary>
    /// Cached in the skills dictionary under "Emotions", beside the "Skills" entry.
    /// </summary>
    public UIAtlas GetAtlas_Emotions()
    {
        string strAtlasName = "Emotions";
        UIAtlas atlas = null;
        if (m_Atlas_SkillsDict.ContainsKey(strAtlasName) == true)
        {
            return m_Atlas_SkillsDict[strAtlasName];
        }

        atlas = Resources.Load("Atlas/Emotions/Atlas_Emotion", typeof(UIAtlas)) as UIAtlas;

        if (atlas != null)
        {
            m_Atlas_SkillsDict.Add(strAtlasName, atlas);
        }

        return atlas;
    }

    /// <summary>
    /// Layer 3 selects both a separate cache and a separate format; every other layer value shares
    /// the default background.
    /// </summary>
    public UIAtlas GetFightBackground(ushort mapID, int iLayer)
    {
        Dictionary<ushort, UIAtlas> bgDict;
        if (iLayer == 3)
        {
            bgDict = m_Atlas_FightBGLayer3Dict;
        }
        else
        {
            bgDict = m_Atlas_FightBGDict;
        }
        UIAtlas atlas = null;
        if (bgDict.ContainsKey(mapID) == true)
        {
            // Unity's overloaded null check also treats a destroyed atlas as null. Such an entry
            // is removed so the load below can add it again without a duplicate-key error.
            if (bgDict[mapID] != null)
            {
                return bgDict[mapID];
            }
            else
            {
                bgDict.Remove(mapID);
            }
        }
        string fmtStr = C_FightBGAtlasLoadFmt;
        if (iLayer == 3)
        {
            fmtStr = C_FightLayer3BGAtlasLoadFmt;
        }
        atlas = CommLoadAtlas(C_FightFolderName + C_BackgroundSubFolder, fmtStr, mapID);
        if (atlas != null)
        {
            bgDict.Add(mapID, atlas);
        }

        return atlas;
    }

    /// <summary>
    /// Loads "Atlas_Light_" + name from the light folder; on a miss it returns null with no
    /// download.
    /// </summary>
    public UIAtlas GetAtlas_FightLight(string strLightName)
    {
        UIAtlas atlas = null;

        if (m_Atlas_FightLightDict.ContainsKey(strLightName) == true)
        {
            return m_Atlas_FightLightDict[strLightName];
        }

        atlas = CommLoadAtlas(C_LightFolderName, C_FightLightAtlasLoadFmt, strLightName);

        if (atlas != null)
        {
            m_Atlas_FightLightDict.Add(strLightName, atlas);
        }

        return atlas;
    }

    /// <summary>
    /// Shares the light folder with the light getters; on a miss it returns null with no download.
    /// </summary>
    public UIAtlas GetAtlas_Star(string strStarName)
    {
        UIAtlas atlas = null;

        if (m_Atlas_StarDict.ContainsKey(strStarName) == true)
        {
            return m_Atlas_StarDict[strStarName];
        }

        atlas = CommLoadAtlas(C_LightFolderName, C_StarAtlasLoadFmt, strStarName);

        if (atlas != null)
        {
            m_Atlas_StarDict.Add(strStarName, atlas);
        }

        return atlas;
    }

    /// <summary>
    /// The cache key is the raw name, while the load and download use "Atlas_CG_" + name. A miss
    /// starts a single-prefab download and returns null.
    /// </summary>
    public UIAtlas GetAtlas_MovieCG(string strLightName)
    {
        UIAtlas atlas = null;
        string strAtlasName = "Atlas_CG_" + strLightName;

        if (m_Atlas_MovieCGDict.ContainsKey(strLightName) == true)
        {
            return m_Atlas_MovieCGDict[strLightName];
        }

        atlas = CommLoadAtlas(C_CGFolderName, strAtlasName);

        if (atlas != null)
        {
            m_Atlas_MovieCGDict.Add(strLightName, atlas);
        }
        else
        {
            WL.CallDownload(strAtlasName, C_CGFolderName, E_DownloadType.SinglePrefab, true, 18, true);
        }

        return atlas;
    }

    /// <summary>
    /// Loads "Atlas_Role_" + number directly under Role/, without the thousand-group folder that
    /// GetAtlas_Role adds. It caches in the role dictionary, so each getter returns whatever the
    /// other stored for that number.
    /// </summary>
    public UIAtlas GetAtlas_MovieBath(int iNumber)
    {
        UIAtlas atlas = null;
        string strAtlasName = "Atlas_Role_" + iNumber.ToString();

        if (m_Atlas_RoleDict.ContainsKey(iNumber) == true)
        {
            return m_Atlas_RoleDict[iNumber];
        }


        atlas = CommLoadAtlas(C_RoleFolderName, strAtlasName);

        if (atlas != null)
        {
            m_Atlas_RoleDict.Add(iNumber, atlas);
        }
        else
        {
            WL.CallDownload(strAtlasName, C_RoleFolderName, E_DownloadType.SinglePrefab, true, 24, true);
        }

        return atlas;
    }

    /// <summary>
    /// Cached only on success, with no download. The maze and minimap getters below follow the same
    /// pattern.
    /// </summary>
    public UIAtlas GetAtlas_Element(string sElmName)
    {
        UIAtlas atlas = null;
        if (m_Atlas_ElementDict.ContainsKey(sElmName) == true)
        {
            return m_Atlas_ElementDict[sElmName];
        }
        string fmtStr = C_WemAtlasLoadFmt;
        atlas = CommLoadAtlas(C_WemFolderName, fmtStr, sElmName);
        if (atlas != null)
        {
            m_Atlas_ElementDict.Add(sElmName, atlas);
        }
        return atlas;
    }

    public UIAtlas GetAtlas_MazeElm(string sMazeElmName)
    {
        UIAtlas atlas = null;
        if (m_Atlas_MazeElmDict.ContainsKey(sMazeElmName) == true)
        {
            return m_Atlas_MazeElmDict[sMazeElmName];
        }
        string fmtStr = C_MazeAtlasLoadFmt;
        atlas = CommLoadAtlas(C_MazeFolderName, fmtStr, sMazeElmName);
        if (atlas != null)
        {
            m_Atlas_MazeElmDict.Add(sMazeElmName, atlas);
        }
        return atlas;
    }

    public UIAtlas GetAtlas_MiniMap(string sMiniMapName)
    {
        UIAtlas atlas = null;
        if (m_Atlas_MiniMapDict.ContainsKey(sMiniMapName) == true)
        {
            return m_Atlas_MiniMapDict[sMiniMapName];
        }
        string fmtStr = C_MiniMapAtlasLoadFmt;
        atlas = CommLoadAtlas(C_MiniMapFolderName, fmtStr, sMiniMapName);
        if (atlas != null)
        {
            m_Atlas_MiniMapDict.Add(sMiniMapName, atlas);
        }
        return atlas;
    }

    /// <summary>
    /// Not cached; every call goes to Resources.Load.
    /// </summary>
    public UIAtlas GetAtlas_IconSign()
    {
        UIAtlas atlas = null;
        atlas = Resources.Load("Atlas/IconSign/Atlas_IconSign", typeof(UIAtlas)) as UIAtlas;

        return atlas;
    }

    /// <summary>
    /// Drops the sprites waiting on a failed download, which therefore never receive an atlas.
    /// Callbacks are cleared only once no download at all is pending, so callbacks for other
    /// pending names survive.
    /// </summary>
    public void FailDonwloadItemAtlas(string strDownloadName)
    {
        if (m_NeedGetAtlasSprite.ContainsKey(strDownloadName) == true)
        {
            m_NeedGetAtlasSprite[strDownloadName].Clear();
            m_NeedGetAtlasSprite.Remove(strDownloadName);
        }

        if (m_NeedGetAtlasSprite.Values.Count == 0)
        {
            m_AfterAtlasDownloadDo.Clear();
        }
    }

    /// <summary>
    /// strDownloadName must be the "Atlas_Item_" key that GetAtlas_Item2 queued under. The atlas is
    /// cached even when null, then assigned to every waiting sprite, and each sprite's callback
    /// runs once.
    /// </summary>
    public void AfterItemAtlasDownload(string strDownloadName)
    {
        UIAtlas atlas = null;
        if (WL.GameManager.StreamManager != null)
        {
            GameObject obj = WL.GameManager.StreamManager.GetPrefabObj(strDownloadName, false);
            if (obj != null)
            {
                atlas = obj.GetComponent<UIAtlas>();
                if (atlas == null)
                {
                    if (WL.IsDebug)
                    {
                        WL.DebugLog.AddWarningLog("雖然成功下載，但是下載檔有誤! 請確認 " + obj.name + "此檔案!! Prefab建議Reimport後重新打包上傳!!");
                    }
                }
            }
        }
        // Storing the result, even when it is null, means later GetAtlas_Item2 calls return it
        // from the cache instead of queuing again.
        if (m_Atlas_ItemDict.ContainsKey(strDownloadName) == false)
        {
            m_Atlas_ItemDict.Add(strDownloadName, atlas);
        }
        else
        {
            m_Atlas_ItemDict[strDownloadName] = atlas;
        }

        if (m_NeedGetAtlasSprite.ContainsKey(strDownloadName) == true)
        {
            if (m_NeedGetAtlasSprite[strDownloadName] != null)
            {
                ProcOfVoidWihtSprite procOfVoid = null;

                for (int i = 0; i < m_NeedGetAtlasSprite[strDownloadName].Count; i++)
                {

                    if (m_NeedGetAtlasSprite[strDownloadName][i] != null)
                    {
                        m_NeedGetAtlasSprite[strDownloadName][i].atlas = atlas;                        

                        // MakePixelPerfect resizes the sprite to its new sprite's pixel size;
                        // restoring localScale afterwards keeps the scale the surrounding layout
                        // had set.
                        Vector3 preSize = m_NeedGetAtlasSprite[strDownloadName][i].transform.localScale;
                        
                        m_NeedGetAtlasSprite[strDownloadName][i].MakePixelPerfect();

                        m_NeedGetAtlasSprite[strDownloadName][i].transform.localScale = preSize;

                        if (m_AfterAtlasDownloadDo.ContainsKey(m_NeedGetAtlasSprite[strDownloadName][i]) == true)
                        {
                            procOfVoid = m_AfterAtlasDownloadDo[m_NeedGetAtlasSprite[strDownloadName][i]];
                            if (procOfVoid != null)
                            {
                                procOfVoid(m_NeedGetAtlasSprite[strDownloadName][i]);
                            }
                            // Removed after running, so a sprite's callback fires once per
                            // registration.
                            m_AfterAtlasDownloadDo.Remove(m_NeedGetAtlasSprite[strDownloadName][i]);
                        }
                    }
                }
                m_NeedGetAtlasSprite[strDownloadName].Clear();
            }
            m_NeedGetAtlasSprite.Remove(strDownloadName);
        }

        // Once no item download is pending, any leftover callbacks are discarded.
        if (m_NeedGetAtlasSprite.Values.Count == 0)
        {
            m_AfterAtlasDownloadDo.Clear();
        }
    }

    /// <summary>
    /// Applies DoReleaseAll's steps to the equip dictionary alone: it frees streams, clears the
    /// cache, then logs the memory sizes.
    /// </summary>
    public void ReleaseEquip()
    {
        if (WL.GameManager != null && WL.GameManager.StreamManager != null)
        {
            long iPreU = GC.GetTotalMemory(false) / (1024L * 1024);
            int iReleaseOpBeleft = 0;

            if (m_Atlas_EquipDict != null)
            {
                iReleaseOpBeleft += subDoFreeAtlasStream(m_Atlas_EquipDict.Values);
            }
            m_Atlas_EquipDict.Clear();

            g_Func.DoOnceTryReleaseMem(false);

            long iAftU = GC.GetTotalMemory(true) / (1024L * 1024);

            if (WL.LogMemoryMsg)
            {
                Debug.Log("Atlas管理總共釋放了" + iReleaseOpBeleft.ToString() + "個Atlas" + "釋放前=" + iPreU.ToString() + "MB" + "釋放後=" + iAftU.ToString() + "MB");
            }
        }
    }

    /// <summary>
    /// strAtlasName serves as both the equip cache key and the stream name to free. Nothing happens
    /// when the key is absent.
    /// </summary>
    public void ClearEquipAtlas(string strAtlasName)
    {
        if (m_Atlas_EquipDict == null)
        {
            return;
        }
        if (m_Atlas_EquipDict.ContainsKey(strAtlasName) == false)
        {
            return;
        }

        WL.GameManager.StreamManager.FreeDownloadedStream(strAtlasName);
        m_Atlas_EquipDict.Remove(strAtlasName);
        if (WL.LogMemoryMsg)
        {
            Debug.Log("釋放Atlas:" + strAtlasName);
        }
    }

    /// <summary>
    /// Releases nothing while any of the forms checked below is shown. Otherwise it frees and
    /// uncaches the item atlases that none of the listed keep-rules protect.
    /// </summary>
    public void ReleaseAllItemAtlas(bool IsbShopBag = false)
    {
        if (UIHandle.UI_BankForm != null && UIHandle.UI_BankForm.FShowObj != null && UIHandle.UI_BankForm.FShowObj.activeSelf)
        {
            return;
        }
        if (UIHandle.UI_StorageForm != null && UIHandle.UI_StorageForm.FShowObj != null && UIHandle.UI_StorageForm.FShowObj.activeSelf)
        {
            return;
        }
        if (UIHandle.NpcStoreForm != null && UIHandle.NpcStoreForm.FShowObj != null && UIHandle.NpcStoreForm.FShowObj.activeSelf)
        {
            return;
        }
        if (UIHandle.SaleToNpcForm != null && UIHandle.SaleToNpcForm.FShowObj != null && UIHandle.SaleToNpcForm.FShowObj.activeSelf)
        {
            return;
        }
        if (UIHandle.TrafficDesignDrawingForm != null && UIHandle.TrafficDesignDrawingForm.GetVisible())
        {
            return;
        }
        if (UIHandle.SmithingForm != null && UIHandle.SmithingForm.FShowObj != null && UIHandle.SmithingForm.FShowObj.activeSelf)
        {
            return;
        }
        if (UIHandle.ExchangeCardForm != null && UIHandle.ExchangeCardForm.GetVisible())
        {
            return;
        }
        if (UIHandle.BookCaseStorageForm != null && UIHandle.BookCaseStorageForm.GetVisible())
        {
            return;
        }
        if (UIHandle.PicnicBoxForm != null && UIHandle.PicnicBoxForm.GetVisible())
        {
            return;
        }
        if (UIHandle.BookDeskStorageForm != null && UIHandle.BookDeskStorageForm.GetVisible())
        {
            return;
        }
        if (UIHandle.PotentialEnergyForm != null && UIHandle.PotentialEnergyForm.GetVisible())
        {
            return;
        }
        if (UIHandle.PledgeBoxForm != null && UIHandle.PledgeBoxForm.GetVisible())
        {
            return;
        }
        if (UIHandle.RepairVehicleForm != null && UIHandle.RepairVehicleForm.GetVisible())
        {
            return;
        }
        if (UIHandle.UI_AutoPlayForm != null && UIHandle.UI_AutoPlayForm.GetVisible())
        {
            return;
        }
        if (UIHandle.GasStorageForm != null && UIHandle.GasStorageForm.GetVisible())
        {
            return;
        }
        if (UIHandle.PicnicBoxFormForFight != null && UIHandle.PicnicBoxFormForFight.GetVisible())
        {
            return;

        }

        if (UIHandle.TransportForm != null && UIHandle.TransportForm.GetVisible())
        {
            return;
        }
        if (UIHandle.OrgOccupiedBattleForm != null && UIHandle.OrgOccupiedBattleForm.GetVisible())
        {
            return;

        }
        if (UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible())
        {
            return;
        }
        if (UIHandle.ShelfForm != null && UIHandle.ShelfForm.GetVisible())
        {
            return;
        }

        if (m_Atlas_ItemDict != null)
        {
            // Names are collected and removed after the loop, because removing from the dictionary
            // while enumerating its Values would throw InvalidOperationException.
            List<string> atlasNameColl = new List<string>();


            if (m_Atlas_ItemDict.Values.Count <= 0)
                return;

            foreach (UIAtlas atlas in m_Atlas_ItemDict.Values)
            {
                if (atlas != null)
                {
                    string strAtlasName = atlas.name;
                    if (string.IsNullOrEmpty(strAtlasName) == false)
                    {
                        // Atlases kept are the player's traffic atlas, power-up, hotkey, goods,
                        // furniture and apron atlases. Shop atlases are kept only when IsbShopBag
                        // is true.
                        if (WL.GameManager.TrafficMgr != null && strAtlasName == WL.GameManager.TrafficMgr.PlayerTrafficName)
                        {
                            continue;
                        }

                        if (CMainForm.Instance != null && CMainForm.Instance.PowerUPAtlasList.Contains(strAtlasName) == true)
                        {
                            continue;
                        }

                        if (UIHandle.UI_HotKeyForm != null && UIHandle.UI_HotKeyForm.CheckInHotKeyAtlas(strAtlasName) == true)
                        {
                            continue;
                        }

                        //酒吧的貨架圖片不刪除
                        if (WL.GameManager.GoodManager != null && WL.GameManager.GoodManager.IsInGoodThingAtlas(strAtlasName) == true)
                        {
                            continue;
                        }

                        if (IsbShopBag && UIHandle.UI_ShopForm != null && UIHandle.UI_ShopForm.IsInShopAtlas(strAtlasName) == true)
                        {
                            continue;
                        }

                        // The furniture check runs only while CHouseManager.Instance exists.
                        if (CHouseManager.Instance != null && CUtensilManage.Instance != null && CUtensilManage.Instance.IsFurAtlas(strAtlasName) == true)
                        {
                            continue;
                        }
                        if (WL.GameManager.UtensilManage != null && WL.GameManager.UtensilManage.IsInApronThingAtlas(strAtlasName) == true)
                        {
                            continue;
                        }
                        
                        WL.GameManager.StreamManager.FreeDownloadedStream(strAtlasName);
                        atlasNameColl.Add(strAtlasName);
                    }
                }
            }

            for (int i = 0; i < atlasNameColl.Count; i++)
            {
                // Removal looks up by atlas.name, so only entries whose key equals the atlas
                // object's name are dropped. Entries with null values are never removed here.
                if (m_Atlas_ItemDict.ContainsKey(atlasNameColl[i]) == true)
                {
                    m_Atlas_ItemDict.Remove(atlasNameColl[i]);
                }
            }
        }
    }

    /// <summary>
    /// Frees light, NPC face and movie CG atlases. Fight lights are kept when bIsInFight is true.
    /// </summary>
    public void ReleaseAtlasBeforeOpenForm(bool bIsInFight = false)
    {
        if (WL.GameManager != null && WL.GameManager.StreamManager != null)
        {
            if (m_Atlas_LightDict != null)
            {
                ReleaseAtlas(ref m_Atlas_LightDict);
            }

            if (m_Atlas_NpcFaceDict != null)
            {
                ReleaseAtlas(ref m_Atlas_NpcFaceDict);
            }

            if (bIsInFight == false && m_Atlas_FightLightDict != null)
            {
                ReleaseAtlas(ref m_Atlas_FightLightDict);
            }

            if (m_Atlas_MovieCGDict != null)
            {
                ReleaseAtlas(ref m_Atlas_MovieCGDict);
            }

            g_Func.DoOnceTryReleaseMem(false);
        }
    }

    /// <summary>
    /// Frees the stream of every non-null atlas with a name, then clears the whole dictionary,
    /// including null or unnamed entries.
    /// </summary>
    public void ReleaseAtlas(ref Dictionary<string, UIAtlas> release_Dict)
    {
        if (release_Dict != null)
        {
            List<string> atlasNameColl = new List<string>();


            if (release_Dict.Values.Count <= 0)
                return;

            foreach (UIAtlas atlas in release_Dict.Values)
            {
                if (atlas != null)
                {
                    string strAtlasName = atlas.name;
                    if (string.IsNullOrEmpty(strAtlasName) == false)
                    {
                        WL.GameManager.StreamManager.FreeDownloadedStream(strAtlasName);
                        atlasNameColl.Add(strAtlasName);
                    }
                }
            }

            release_Dict.Clear();
        }
    }
}
