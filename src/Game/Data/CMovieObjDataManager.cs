/*
 * Parses a binary movie script (.sty bytes), builds the player, NPCs, pictures, background and
 * effect tracks it describes, then plays it one time point at a time inside a Unity MonoBehaviour.
 * CallPlayMovie either loads the bytes from Resources or hands the name to WL.CallDownload, and
 * AfterDownloadReadSty takes a finished download record. Both paths copy the bytes into FDataBytes
 * and call DoBeforeReadMovie, which hides the normal map and forms and calls ReadMovie. Update
 * then waits about 200 ms before showing the movie map, and afterwards runs InfoUpdate and
 * MovieObjShow each frame until now_point passes total_point. UpdateEndMovieReturn then restores
 * the normal view and calls ResetMovieState, and FMovieState gates every step: a new movie is
 * refused until it is back at None.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using Game.Utility;
using UnityEngine;
using Game.Utility.Data;
using Game.Type;
using Game.Logic;

#endregion

namespace Game.Data
{
    /// <summary>
    /// Holds one movie at a time. Most scene objects it touches are lazy properties that look up or
    /// instantiate a child of MapObj on first access and cache it in an m_ field. ResetMovieState
    /// clears those caches, so the next movie repeats the lookups. Arrays for NPCs, pictures and
    /// talks are indexed from 1; slot 0 is unused except where noted.
    /// </summary>
    public class CMovieObjDataManager : MonoBehaviour
    {
        /// <summary>
        /// Does no setup of its own. Fields get their values from their declarations, and Start
        /// fills the sound table.
        /// </summary>
        public CMovieObjDataManager()
        {
        }

        #region Data

        #region CONST

        /// <summary>
        /// Child name searched inside the instanced "Movie_Pics" object when the direct path lookup
        /// in EmoSample fails. It must stay equal to the last segment of the literal path used
        /// there.
        /// </summary>
        private const string C_EmotionSampleObjName = "EmoSample";
        /// <summary>
        /// Child name searched inside the instanced "Movie_BathPic" object by BathPicSample. It
        /// must match the last segment of that property's literal path.
        /// </summary>
        private const string C_BathSampleObjName = "BathSample";
        /// <summary>
        /// Child holding the full-screen color overlay sprite inside "Movie_ColorEffect".
        /// ColorEffect falls back to it when the path "Movie_ColorEffect/Color" is not found.
        /// </summary>
        private const string C_ColorCoverObjName = "Color";
        /// <summary>
        /// Name of the sprite child used both by the CG node and by every cloned bath picture.
        /// </summary>
        private const string C_StrSpr = "Spr";

        /// <summary>
        /// Child of MapObj that Ground looks up; DoCloseBgAndElm toggles it when an effect hides
        /// the background.
        /// </summary>
        private const string C_ChieldGroundObjName = "Ground";

        /// <summary>
        /// Sprite names written to ColorEffect: the selfcolor effect uses the white one and the RED
        /// effect uses the other. SceneEffectShow only reassigns a name when it differs from the
        /// current one.
        /// </summary>
        private const string C_ColorWhite = "white";
        private const string C_ColorRed = "redred";

        /// <summary>
        /// Uniform x/y scale that SetCGAtlas applies to the CG sprite after MakePixelPerfect has
        /// sized it from its atlas.
        /// </summary>
        private const float C_CGScale = 0.703125f;

        #endregion

        #region other

        #region Form

        /// <summary>
        /// Cached result of the Ground property; stays null until MapObj exists and has that child.
        /// </summary>
        private GameObject go_Ground;
        /// <summary>
        /// Cached result of EventMapObj. It is hidden while a movie plays and shown again in
        /// UpdateEndMovieReturn.
        /// </summary>
        private GameObject m_oOrigMap;
        /// <summary>
        /// World position of the form root saved by TestMovieProcess. ResetMovieState puts the form
        /// root back there after AdjForm has moved it with the camera.
        /// </summary>
        Vector3 V_OriFormPos = Vector3.zero;

        #endregion

        /// <summary>
        /// Copy of the loaded .sty contents that ReadMovie parses. It is a copy so the source asset
        /// or bundle can be unloaded right after loading. ResetMovieState sets it to null, and
        /// DoBeforeReadMovie does nothing while it is null or empty.
        /// </summary>
        private Byte[] FDataBytes = null;
        private int m_iDataSize = 0; // update the datasize while reading a file
        /// <summary>
        /// Timestamps for the start-up delay. TestMovieProcess sets both to now, Update refreshes
        /// test2 every frame, and the difference decides when the 200 ms wait is over.
        /// </summary>
        private DateTime test1 = new DateTime();
        private DateTime test2 = new DateTime();

        /// <summary>
        /// Byte count of the last file loaded; it reads m_iDataSize, which ResetMovieState sets
        /// back to 0.
        /// </summary>
        private int Size
        {
            get { return m_iDataSize; }
        }

        #endregion

        #region Player parameter

        /// <summary>
        /// Per-movie flags filled by ReadMovie and read while drawing. These include isShowBath,
        /// IsShowJRPMovie (CG background), IsUseMap (map background), Total_step and Now_alpha.
        /// </summary>
        public CFT_Movie_ObjectInfo go_Movie = new CFT_Movie_ObjectInfo();

        /// <summary>
        /// Sound file names indexed by number. Start fills them in file order, skipping blank
        /// lines. MusicNo in steps and Eff4 values index into this table, and entries longer than 4
        /// characters lose their last 4 characters before being played.
        /// </summary>
        [SerializeField] private string[] Movie_Sound = new string[1001];

        #endregion

        #region self Parameter

        /// <summary>
        ///     地圖切換動畫
        /// </summary>

        GameObject m_objMainShowMap = null;
        /// <summary>
        /// Root of everything drawn in a movie. On first access it stores the object
        /// WL.InstanceGameObject returns for "Movie_Map" under WL.GameRootObj. While WL.GameClosed
        /// is true and nothing is cached it returns null, so every property that starts from MapObj
        /// returns null as well.
        /// </summary>
        GameObject MapObj
        {
            get
            {
                if (null == m_objMainShowMap)
                {
                    if (WL.GameClosed) return null;

                    GameObject goTmp = WL.InstanceGameObject("Movie_Map", WL.GameRootObj);
                    if (null != goTmp)
                    {
                        m_objMainShowMap = goTmp;
                    }
                }
                return m_objMainShowMap;
            }
            // Replaces the cached root without destroying the old one.
            set { m_objMainShowMap = value; }
        }
        

        //動畫地圖本具
        CMap m_cMyMap = null;
        /// <summary>
        /// CMap component on MapObj, taken from the object or added to it on first access. It is
        /// marked IsUniqueMovieMap once, when first cached, and ResetMovieState drops the cache so
        /// the next access repeats this.
        /// </summary>
        public CMap MovieMap
        {
            get
            {
                if (null == m_cMyMap)
                {
                    if (null != MapObj)
                    {
                        m_cMyMap = MapObj.GetComponent<CMap>();
                    }

                    if (null == m_cMyMap)
                    {
                        m_cMyMap = MapObj.AddComponent<CMap>();
                    }

                    m_cMyMap.IsUniqueMovieMap = true;
                }

                return m_cMyMap;
            }
        }

        /// <summary>
        /// Scene number parsed from the ground name in ReadMovie. SetUniqueMapGround, SetMapAtlas
        /// and DoAfterLoadMapData pass it to the map. A name that is not a number in ushort range
        /// leaves it at 0, because TryParse writes 0 on failure.
        /// </summary>
        ushort uScene;

        #endregion

        GameObject m_EmoSample = null;
        /// <summary>
        /// Template that ReadMovie clones once per picture. It first tries the path
        /// "Movie_Pics/EmoSample" under MapObj; otherwise it instances "Movie_Pics" under MapObj
        /// and takes its EmoSample child. It returns null when MapObj is null or neither lookup
        /// finds the child.
        /// </summary>
        GameObject EmoSample
        {
            get
            {
                if (null == m_EmoSample)
                {
                    if (null == MapObj)
                    {
                        return null;
                    }

                    Transform trfTmp = MapObj.transform.Find("Movie_Pics/EmoSample");
                    if (null != trfTmp)
                    {
                        m_EmoSample = trfTmp.gameObject;
                    }
                    else
                    {
                        GameObject goTmp = WL.InstanceGameObject("Movie_Pics", MapObj);
                        if (null != goTmp)
                        {
                            Transform EmotionSample = goTmp.transform.FindChild(C_EmotionSampleObjName);
                            if (null != EmotionSample)
                            {
                                m_EmoSample = EmotionSample.gameObject;
                            }
                        }
                    }
                }
                return m_EmoSample;
            }
        }


        GameObject m_BathPicSample = null;
        /// <summary>
        /// Template that ReadMovie clones once per bath NPC. It is looked up by path first, then
        /// found inside a fresh "Movie_BathPic" instance, the same way EmoSample is.
        /// </summary>
        GameObject BathPicSample
        {
            get
            {
                if (null == m_BathPicSample)
                {
                    if (null == MapObj)
                    {
                        return null;
                    }

                    Transform trfTmp = MapObj.transform.Find("Movie_BathPic/BathSample");
                    if (null != trfTmp)
                    {
                        m_BathPicSample = trfTmp.gameObject;
                    }
                    else
                    {
                        GameObject goTmp = WL.InstanceGameObject("Movie_BathPic", MapObj);
                        if (null != goTmp)
                        {
                            Transform BathSample = goTmp.transform.FindChild(C_BathSampleObjName);
                            if (null != BathSample)
                            {
                                m_BathPicSample = BathSample.gameObject;
                            }
                        }
                    }
                }
                return m_BathPicSample;
            }
        }


        UISprite m_ColorEffect = null;
        /// <summary>
        /// Full-screen color overlay sprite. After the first lookup the overlay is deactivated, so
        /// it stays hidden until SceneEffectShow turns it on for a colored effect.
        /// </summary>
        UISprite ColorEffect
        {
            get
            {
                if (null == m_ColorEffect)
                {
                    if (null == MapObj)
                    {
                        return null;
                    }

                    Transform trfTmp = MapObj.transform.Find("Movie_ColorEffect/Color");
                    if (null != trfTmp)
                    {
                        m_ColorEffect = trfTmp.GetComponent<UISprite>();
                    }
                    else
                    {
                        GameObject goTmp = WL.InstanceGameObject("Movie_ColorEffect", MapObj);
                        if (null != goTmp)
                        {
                            m_ColorEffect = g_Func.GetChildComponent<UISprite>(goTmp, C_ColorCoverObjName);
                        }
                    }

                    // Runs only on the first successful lookup, because the whole block is skipped
                    // once m_ColorEffect is cached.
                    g_Func.SetGOActive(m_ColorEffect.gameObject, false);
                }
                return m_ColorEffect;
            }
        }

        UISprite m_CG = null;
        UIPanel m_Panel_CG = null;
        /// <summary>
        /// Sprite that shows a CG background, found at "Movie_CG/Spr" or inside a fresh "Movie_CG"
        /// instance. The same first access also caches the UIPanel on the Movie_CG node, which
        /// CGDepth reads, so CGDepth is 0 until this getter has run once.
        /// </summary>
        UISprite CGSprite
        {
            get
            {
                if (null == m_CG)
                {
                    if (null == MapObj)
                    {
                        return null;
                    }

                    Transform trfTmp = MapObj.transform.Find("Movie_CG/Spr");
                    if (null != trfTmp)
                    {
                        m_CG = trfTmp.GetComponent<UISprite>();
                    }
                    else
                    {
                        GameObject goTmp = WL.InstanceGameObject("Movie_CG", MapObj);
                        if (null != goTmp)
                        {
                            m_CG = g_Func.GetChildComponent<UISprite>(goTmp, C_StrSpr);
                        }
                    }

                    // Panel lookup on Movie_CG, done only while m_CG was still null, so a sprite
                    // found later keeps the panel cached from this pass.
                    trfTmp = MapObj.transform.Find("Movie_CG");
                    if (null != trfTmp)
                    {
                        m_Panel_CG = trfTmp.gameObject.GetComponent<UIPanel>();
                    }
                }
                return m_CG;
            }
        }
        /// <summary>
        /// Depth of the CG panel, or 0 when no panel was found. UpdatePicDepth adds it to every
        /// picture's depth so pictures sort relative to the CG layer.
        /// </summary>
        int CGDepth
        {
            get
            {
                if (null == m_Panel_CG) return 0;
                return m_Panel_CG.depth;
            }
        }
        
        UISprite m_GrayBG = null;
        /// <summary>
        /// Gray mask instanced under the CG sprite's parent. It needs m_CG already set (CGSprite
        /// read at least once) and returns null otherwise.
        /// </summary>
        UISprite CGGrayBG
        {
            get
            {
                if (null == m_GrayBG)
                {
                    if (null == m_CG) return null;

                    GameObject goTmp = WL.InstanceGameObject("Mask_Gray", m_CG.transform.parent.gameObject);
                    if (null != goTmp)
                    {
                        m_GrayBG = goTmp.GetComponent<UISprite>();
                    }
                }
                return m_GrayBG;
            }
        }

        /// <summary>
        /// Picture sprites and their cloned panels, sized picture_count+1 by ReadMovie and used
        /// from index 1.
        /// </summary>
        UISprite[] MoviePics = null;
        UIPanel[] MoviePicPanels = null;
        /// <summary>
        /// Sprites of the cloned bath pictures, one per bath NPC slot and indexed like nactor.
        /// </summary>
        UISprite[] BathPics = null;

        /// <summary>
        /// Marks which bath slots are waiting for which bath atlas number. SetBathPicAtlas matches
        /// a downloaded atlas against these two arrays.
        /// </summary>
        bool[] Ary_bShowBathPics;
        ushort[] Ary_uBathAtlasNum;
        /// <summary>
        /// Light atlas name requested for each picture slot. SetLightAtlas matches downloaded names
        /// against it, and MovieObjShow retries the lookup for slots not flagged in
        /// LightAtlasDownloading.
        /// </summary>
        string[] LightNameAtlasIdx;
        bool[] LightAtlasDownloading;



        #region External form reference

        UIRoot m_UIRoot_Form;
        /// <summary>
        /// Form root found by the object name "UI Root_Form" and cached. AdjForm moves it with the
        /// movie camera, and ResetMovieState puts it back at V_OriFormPos.
        /// </summary>
        UIRoot UIRoot_Form
        {
            get
            {
                if (null == m_UIRoot_Form)
                {
                    GameObject UIObj = GameObject.Find("UI Root_Form");
                    if (null != UIObj)
                    {
                        m_UIRoot_Form = UIObj.GetComponent<UIRoot>();
                    }
                }
                return m_UIRoot_Form;
            }
            set { m_UIRoot_Form = value; }
        }
        UIRoot m_UIRoot_Root;
        /// <summary>
        /// Main UI root found by the name "UI Root". SetCGAtlas turns its fitWidth off for a CG
        /// background, and UpdateEndMovieReturn turns it back on.
        /// </summary>
        UIRoot Roott
        {
            get
            {
                if (null == m_UIRoot_Root)
                {
                    GameObject UIObj = GameObject.Find("UI Root");
                    if (null != UIObj)
                    {
                        m_UIRoot_Root = UIObj.GetComponent<UIRoot>();
                    }
                }
                return m_UIRoot_Root;
            }
            set { m_UIRoot_Root = value; }
        }
        

        GameObject m_GoCamera = null;
        /// <summary>
        /// Movie camera at "UI Root/Camera". The first successful lookup records its local position
        /// in m_v3OrigCamPos. Assigning null restores that recorded position and clears it; a
        /// recorded position of exactly (0,0,0) counts as nothing recorded and is not restored.
        /// </summary>
        public GameObject GoCamera
        {
            get
            {
                if( null == m_GoCamera )
                {
                    m_GoCamera = GameObject.Find("UI Root/Camera");
                    if (null != m_GoCamera)
                    {
                        m_v3OrigCamPos = m_GoCamera.transform.localPosition;
                    }
                }
                return m_GoCamera;
            }
            set
            {
                if( null==value && null!=m_GoCamera && m_v3OrigCamPos!=Vector3.zero )
                {
                    m_GoCamera.transform.localPosition = m_v3OrigCamPos;
                    m_v3OrigCamPos = Vector3.zero;
                }
                m_GoCamera = value;
            }
        }
        Vector3 m_v3OrigCamPos = Vector3.zero;

        /// <summary>
        /// Normal game map at "UI Root/Map". The test uses Unity's bool conversion, which is false
        /// for a destroyed object too, so a destroyed map triggers a new search.
        /// </summary>
        GameObject EventMapObj
        {
            get
            {
                if (!m_oOrigMap) { m_oOrigMap = GameObject.Find("UI Root/Map"); }
                return m_oOrigMap;
            }
        }
        
        /// <summary>
        /// Ground child of MapObj, cached after the first successful lookup. The setter can replace
        /// it directly.
        /// </summary>
        GameObject Ground
        {
            get
            {
                if (null == go_Ground && null != MapObj)
                {
                    Transform tmpTrans = MapObj.transform.Find(C_ChieldGroundObjName);
                    if (null != tmpTrans)
                    {
                        go_Ground = tmpTrans.gameObject;
                    }
                }
                return go_Ground;
            }
            set
            {
                go_Ground = value;
            }
        }

        GameObject m_talkform = null;
        /// <summary>
        /// Talk form found by the name "se_TalkMsgFormPlus". InfoUpdate keeps the movie paused
        /// while this object is active after a talk's time has run out.
        /// </summary>
        GameObject talkform
        {
            get
            {
                if (null == m_talkform)
                {
                    m_talkform = GameObject.Find("se_TalkMsgFormPlus");
                }
                return m_talkform;
            }
            set { m_talkform = value; }
        }

        #endregion

        #region record movisinfo

        /// <summary>
        /// File name, with ".sty", handed to WL.CallDownload and not yet completed; empty when none
        /// is pending. A new CallPlayMovie passes a pending name to WL.CancelDownload before
        /// requesting another.
        /// </summary>
        public string FTargetSty = string.Empty;

        /// <summary>
        /// Name of the file whose bytes are in FDataBytes. CallPlayMovie compares the requested
        /// name with it to replay without loading again.
        /// </summary>
        public string FCurrentSty = string.Empty;

        /// <summary>
        /// True in the OnEvent, OnEvent2 and DebugPlaying states, including the start-up wait, or
        /// whenever bPlayingMovie is set. It is false in None and End once bPlayingMovie is
        /// cleared.
        /// </summary>
        public bool IsMoviePlaying
        {
            get
            {
                if (FMovieState == E_MovieState.OnEvent || FMovieState == E_MovieState.OnEvent2 || FMovieState == E_MovieState.DebugPlaying)
                {
                    return true;
                }

                if (bPlayingMovie) { return true; }

                return false;
            }
        }

        /// <summary>
        /// Start-up wait flag set by TestMovieProcess and cleared by Update after the delay.
        /// bPlayingMovie is set at that same moment and cleared by InfoUpdate or DebugCallEndMovie.
        /// </summary>
        public bool bStartMoviewaiting = false;
        public bool bPlayingMovie = false;

        /// <summary>
        /// Counts read from the file header. Every loop over actors, pictures and talks runs from 1
        /// to these counts, and ResetMovieState returns them to 0.
        /// </summary>
        private int player_count = 0;
        private int npc_count = 0;
        private int picture_count = 0;
        private int ground_count = 0;
        private int talk_count = 0;

        private CTft_Role pactor = null;//player's status
        /// <summary>
        /// Allocated with 21 slots in ReadMovie, so at most 20 NPCs fit; slot 0 stays empty.
        /// </summary>
        private CTft_Role[] nactor = null;//npc's status
        private CTft_Picture[] pic = null;//picture's status
        private CTft_Ground bg = new CTft_Ground();//Ground status
        private CTft_Crunode crunode = new CTft_Crunode();//Cruise pic's status
        private CTft_Talk[] talk = null;//talk status

        /// <summary>
        /// InfoUpdate moves now_point forward only when every active item has reached its
        /// destination and the cruise timer has elapsed, so one point can last many frames.
        /// </summary>
        private int now_point = 0;//current time point
        private int total_point = 0; //total time point

        //---for movie object
        private CRoleAction Role = null;
        /// <summary>
        /// Display object for each NPC slot. It is a CNpcAction or a CRoleAction depending on the
        /// NPC kind, or null when nothing was built.
        /// </summary>
        CBaseRoleAction[] FNpcShow = null; // npc in action

        /// <summary>
        /// IsTalking pauses the timeline while a talk is shown. IsShowBG is set true at the start
        /// of every InfoUpdate and cleared by effect value 3 on channel 2 or 3. MovieObjShow then
        /// hides the ground and movie elements for that frame.
        /// </summary>
        private bool IsTalking = false;
        private bool IsShowBG = false;

        #endregion

        #region Movie Parameter

        /// <summary>
        /// Lifecycle state: None means idle and accepting a new movie. OnEvent, OnEvent2 and
        /// DebugPlaying mean loading or playing. End means finished and waiting for
        /// UpdateEndMovieReturn to restore the normal view.
        /// </summary>
        private E_MovieState FMovieState = E_MovieState.None;

        #endregion
        
        #region Movie Efficacy

        /// <summary>
        /// Per-time-point effect tracks Eff1 to Eff4 plus per-point RGBA values, built from the
        /// file in ReadMovie and replaced with an empty instance on reset.
        /// </summary>
        private CTft_Efficacy Efficacy = new CTft_Efficacy();//Eff status

        /// <summary>
        /// Overlay effect chosen from Eff1 at the current point; SceneEffectShow reads it every
        /// frame.
        /// </summary>
        private E_SceneEffect SceneEffect = E_SceneEffect.None;

        /// <summary>
        /// Set when a new point begins with a non-idle value on the matching effect channel.
        /// InfoUpdate then calls Eff1Update, Eff2Update or Eff3Update every frame until the channel
        /// returns to idle.
        /// </summary>
        private bool IsEfficacy1 = false;
        private bool IsEfficacy2 = false;
        private bool IsEfficacy3 = false;

        /// <summary>
        /// Shake offsets added to the camera target in MovieObjShow. QuakeStep walks a
        /// seven-position cycle shared by channels 2 and 3. QuakeInterval starts at 180 for effect
        /// value 2 and drops by 8 per tick down to 0.
        /// </summary>
        private int QuakeTempX = 0;
        private int QuakeTempY = 0;
        private byte QuakeStep = 0;
        private int QuakeInterval = 0;

        #endregion

        #region Download Case to Distinguish operation
        /// <summary>
        /// Key passed to the loading indicator's add and remove calls in SetCGAtlas; it keeps its
        /// initial false value.
        /// </summary>
        private bool bHavntDownLoadedFlag = false;
        #endregion
        

        #endregion

        /// <summary>
        /// Reads the text asset "Data/soundtabel" line by line into Movie_Sound. Only non-empty
        /// lines take an index, so the lines "a", "", "b" give [0]="a" and [1]="b". The table must
        /// therefore have no blank lines where a number is meant to stay reserved.
        /// </summary>
        private void Start()
        {
            #region Movie Sound Table Init
            TextAsset txai = Resources.Load("Data/soundtabel") as TextAsset;
            
            TextReader tr = new StringReader(txai.ToString());
            string str;
            int i = 0;
            while (tr.Peek() != -1)
            {
                str = tr.ReadLine();
                if (!string.IsNullOrEmpty(str))
                {
                    Movie_Sound[i] = str;
                    i++;
                }
            }
            tr.Close();
            tr = null;

            //释放载入外部档案的资源
            Resources.UnloadAsset(txai);
            Resources.UnloadUnusedAssets();
            #endregion
        }

        #region Main-Functional

        /// <summary>
        /// Resets all movie state, which also destroys the movie map root, then drops the sound
        /// table.
        /// </summary>
        private void OnDestroy()
        {
            ResetMovieState();
            Movie_Sound = null;
        }

        private void FreeTempPlayerEtc()
        {
          
        }

        // Set the Ground's Map's Description as SCG
        public void SetCGAtlas()
        {
            // Applies the CG atlas named by bg.Name, which ReadMovie has already stripped of its
            // "JRP" prefix. With an atlas available it sizes and scales the sprite, turns off
            // width fitting, shows the gray mask in black and removes the loading request. For a
            // CG movie it also moves the CG node to the camera. Without an atlas it only adds a
            // loading request under the same key.
            if (string.IsNullOrEmpty(bg.Name))
            {
                return;
            }
            if (CGSprite != null )
            {
                CGSprite.atlas = WL.GameManager.AtlasManager.GetAtlas_MovieCG( bg.Name.ToString() );
                if (CGSprite.atlas != null) 
                {
                    CGSprite.MakePixelPerfect();
                    if (null != Roott)
                    {
                        Roott.fitWidth = false;
                    }
                    // Sets x and y to the same constant and z to 1, after MakePixelPerfect has set
                    // the sprite's own size.
                    CGSprite.transform.localScale = new Vector3(C_CGScale, C_CGScale, 1);

                    // CGGrayBG depends on m_CG, which the CGSprite reads above have just filled.
                    g_Func.SetGOActive(CGGrayBG, true);
                    CGGrayBG.color = Color.black;

                    if (WL.GameManager.NowLoadingPicMgr)
                    {
                        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(bHavntDownLoadedFlag);
                    }

                    if (go_Movie.IsShowJRPMovie && GoCamera)
                    {
                        // Keeps the CG node centred on the camera, which MovieObjShow repeats
                        // every frame while the movie plays.
                        CGSprite.transform.parent.localPosition = GoCamera.transform.localPosition;
                    }
                }
                else
                {
                    if (WL.GameManager.NowLoadingPicMgr)
                    {
                        WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(bHavntDownLoadedFlag);
                    }
                }
            }
        }
        // Set the Ground's Map
        public void SetUniqueMapGround()
        {
            // Used when the ground name had neither the "JRP" nor the "Map" prefix: the movie map
            // loads its own ground for uScene.
            MovieMap.LoadUniqueMovieGround( uScene );
        }
        // Set the Ground's Map
        public void SetMapAtlas()
        {
            // The callback is registered before PrepareNextGround so that it is already in place
            // when map data for uScene is ready. DoAfterLoadMapData then loads that scene's
            // ground.
            MovieMap.SetAfterMapDataDo(DoAfterLoadMapData);
            DataMgrs.GroundData.PrepareNextGround(this.uScene, this.MovieMap);
        }
        void DoAfterLoadMapData()
        {
            MovieMap.LoadSceneGround(this.uScene);
        }

        public void SetMapAtlas(Download.COneDownloadRec cDown)
        {
            // Decodes the last four characters of the file name as two two-digit numbers. A name
            // ending in "0203" gives first 2 and last 3, so iDirect = (2-1)*10+3 = 13. A
            // non-numeric pair parses to 0, so "xx05" gives -5. A name shorter than four
            // characters throws in Substring.
            string strFullName = cDown.DownloadFileName;
            string strFirst = strFullName.Substring(strFullName.Length - 4, 2);
            string strLast = strFullName.Substring(strFullName.Length - 2, 2);
            int iFirst = 0;
            int.TryParse(strFirst, out iFirst);
            int iLast = 0;
            int.TryParse(strLast, out iLast);
            int iDirect = 0;
            iDirect = (iFirst - 1) * 10 + iLast;
            MovieMap.UniqueMovieGroundAfterDownloadDo(iDirect);

            // Marks the map so the ground built from this download is redrawn.
            MovieMap.IsUniqMovieNeedRefresh = true;
        }

        public void SetBathPicAtlas(Download.COneDownloadRec cDown)
        {
            // Takes the last four characters of the downloaded name as a bath atlas number and
            // fills every waiting bath slot with that number. A slot that already has an atlas
            // keeps it and only gets its sprite refreshed. The sprite name is "00-" plus bathStep,
            // for example "00-2".
            string strFullName = cDown.DownloadFileName;
            string strSprNum = strFullName.Substring(strFullName.Length - 4, 4);
            ushort uBathPicNum = 0;
            for (int i = 1; i <= npc_count; i++)
            {
                if (Ary_bShowBathPics[i])
                {
                    // The parse does not depend on i, so every pass gets the same number; a
                    // non-numeric tail gives 0, which matches only slots that asked for atlas 0.
                    ushort.TryParse(strSprNum, out uBathPicNum);
                    if (uBathPicNum == Ary_uBathAtlasNum[i])
                    {
                        if (BathPics[i].atlas == null)
                        {
                            BathPics[i].atlas = WL.GameManager.AtlasManager.GetAtlas_MovieBath(uBathPicNum);
                        }
                        if (null != BathPics[i].atlas)
                        {
                            string sGetSp = string.Format("00-{0}", nactor[i].bathStep);
                            BathPics[i].spriteName = sGetSp;
                            BathPics[i].MakePixelPerfect();

                            // Applies the NPC's pallet to the bath sprite after its size is set.
                            gGameRuleFunc.SetShowInfoHeadPic(BathPics[i], nactor[i].Pallet, true);
                        }
                    }
                    
                }
            }


        }

        //--- demand asynchronous loading (download) the light atlas upon the display of the move   
        public void SetLightAtlas(Download.COneDownloadRec cDown)
        {
            // Extracts the text after the last "Atlas_Light_" in the downloaded name;
            // "Atlas_Light_S5L" gives "S5L". Without that marker LastIndexOf returns -1, and the
            // result is the name from index 11 onward. Every picture slot whose requested name
            // equals it gets the atlas and the size from the light table.
            string strFightLight = cDown.DownloadFileName;

            int vTail = strFightLight.LastIndexOf("Atlas_Light_");
            string strFightLightNum = strFightLight.Substring(vTail + "Atlas_Light_".Length);

            for (int i = 1; i < picture_count+1; i++)
            {
                if (LightNameAtlasIdx[i] == strFightLightNum)
                {
                    MoviePics[i].atlas = WL.GameManager.AtlasManager.GetAtlas_FightLight(strFightLightNum);
                    MoviePics[i].MakePixelPerfect();

                    rLightInfo tLightInfo = DataMgrs.LightTable.GetOneLightInfo(strFightLightNum);
                    if (!string.IsNullOrEmpty(tLightInfo.Name))
                    {
                        int iTotalHeight = tLightInfo.Height;
                        int iTotalLinesCount = tLightInfo.Num;
                        // Frame height is the sheet height divided by its line count; Height 512
                        // and Num 4 give 128. Num must be non-zero, since integer division by zero
                        // throws.
                        int iPerLinesHeight = iTotalHeight / iTotalLinesCount;

                        MoviePics[i].width = tLightInfo.Width;
                        MoviePics[i].height = iPerLinesHeight;
                    }

                    // Swaps either of the two additive shaders on the atlas material for the
                    // shader found by this name. The material belongs to the atlas, so every
                    // sprite using it is affected.
                    Shader lightShader = UnityEngine.Shader.Find("Mobile/Particles/Additive_Black");
                    if (MoviePics[i].atlas.spriteMaterial.shader.name == "Particles/Additive" ||
                        MoviePics[i].atlas.spriteMaterial.shader.name == "Unlit/Additive Colored")
                    {
                        MoviePics[i].atlas.spriteMaterial.shader = lightShader;
                    }
                }
            }
        }

        #region Main Process

        private void TestMovieProcess()
        {
            // Clears the talk and effect flags and stamps both timers with the same time, so
            // Update's 200 ms wait starts now. Called only after ReadMovie has returned true.
            IsTalking = false;
            IsEfficacy1 = false;
            IsEfficacy2 = false;
            IsEfficacy3 = false;

            test1 = WL.RealTimeNow;
            test2 = WL.RealTimeNow;

            bStartMoviewaiting = true;

            if (null != UIRoot_Form)
            {
                // Saved once per movie so ResetMovieState can undo AdjForm's moves.
                V_OriFormPos = UIRoot_Form.transform.position;
            }
        }

        /// <summary>
        ///     Request to end the playing Movie
        /// </summary>
        public void DebugCallEndMovie()
        {
            // Forces the end sequence: with bPlayingMovie cleared and the state set to End, the
            // next Update reaches UpdateEndMovieReturn, which restores the normal view and resets
            // everything. In None it changes nothing, so an idle manager is not pushed into End.
            if (bPlayingMovie)
            {
                bPlayingMovie = false;
            }

            if (FMovieState != E_MovieState.None)
            {
                FMovieState = E_MovieState.End;
            }
        }

        #region Read File Content
        // For Editor used To preview
        void UseLocalSty(Download.COneDownloadRec cDown, string strSty)
        {
            // Loads the script from Resources under "Data/Sty/" instead of downloading it. When
            // nothing is found it logs the failure and sets the state back to None, so a later
            // CallPlayMovie is not refused. The cDown parameter is not read.
            string strSrc = "Data/Sty/" + strSty;
            try
            {
                TextAsset txat;
                {
                    txat = Resources.Load(strSrc) as TextAsset;

                    if (null == txat)
                    {
                        gDataFunc.Log("本地端檔案" + strSty + "內容資料無效 or 沒有此 Data", true);
                        Debug.Log("本地端檔案" + strSty + "內容資料無效 or 沒有此 Data");
                        FMovieState = E_MovieState.None;
                        return;
                    }

                    // The bytes are copied before UnloadAsset releases the text asset, because
                    // FDataBytes must outlive it.
                    int iLength = Buffer.ByteLength(txat.bytes);
                    FDataBytes = new byte[iLength];
                    Buffer.BlockCopy(txat.bytes, 0, FDataBytes, 0, iLength);

                    m_iDataSize = iLength;
                    FCurrentSty = strSty;

                    Resources.UnloadAsset(txat);
                    txat = null;

                    DoBeforeReadMovie();
                }
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        /// <summary>
        ///     Call to play Movie
        /// </summary>
        /// <param name="strSty">動畫描述內容檔名</param>
        /// <param name="eCallState"> 任务</param>
        public void CallPlayMovie(string strSty, E_MovieState eCallState)
        {
            // The checks run in order: empty name, None as the requested state, then a movie
            // already in progress, which is refused with a log. The state is set before any
            // loading starts, so a second call during a download hits the in-progress check.
            strSty = strSty.Trim();
            if (string.IsNullOrEmpty(strSty))
            {
                return;
            }

            if (eCallState == E_MovieState.None)
            {
                return;
            }

            if (FMovieState != E_MovieState.None)
            {
                gDataFunc.Log("Movie NOT finished !", false);
                return;
            }

            FMovieState = eCallState;

            string sLocalSty = strSty;
            // Appends ".sty" when the name does not already contain it anywhere: "intro" becomes
            // "intro.sty", and "intro.sty" is left unchanged.
            if ( sLocalSty.IndexOf( ".sty" ) < 0 )
            {
                sLocalSty += ".sty";
            }

            if (WL.IsDeveUseEditorData)
            {
                UseLocalSty(null, sLocalSty);
            }
            else
            {
                // When this name's bytes are already in FDataBytes, the file is parsed again
                // without downloading.
                if (string.Equals(FCurrentSty, strSty))
                {
                    DoBeforeReadMovie();
                    return;
                }

                // The same file is already pending, so nothing new is requested.
                if (string.Equals(FTargetSty, sLocalSty))
                {
                    // 重复Call
                    return;
                }

                // Only one script download is kept pending: a different one still in flight is
                // cancelled before the new request.
                if (!string.IsNullOrEmpty(FTargetSty))
                {
                    WL.CancelDownload(FTargetSty);
                }

                if (WL.GameManager.NowLoadingPicMgr)
                {
                    // Registers the loading indicator under this manager. AfterDownloadReadSty
                    // removes it on failure, and Update removes it once the start-up wait ends.
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(this);
                }

                FTargetSty = sLocalSty;
                WL.CallDownload(FTargetSty, "Data/Sty/", E_DownloadType.SinglePrefab, true, 15, false);
            }
        }

        // once download one sty complete before reading sty
        public void AfterDownloadReadSty(Download.COneDownloadRec cDown)
        {
            try
            {
                // Receives the finished download of a script. Each failure path (no bundle, no
                // text asset in it, an exception) logs, sets the state back to None and removes
                // the loading indicator, so the manager can accept another movie. On success the
                // bytes become FDataBytes and parsing starts.
                AssetBundle txat = cDown.CompleteWWW.assetBundle;
                string strSty = cDown.DownloadFileName;

                // Clears the pending name only when this record is for it, so a late record for a
                // cancelled name leaves the current request alone.
                if (string.Equals(FTargetSty, strSty))
                {
                    FTargetSty = string.Empty;
                }
                if (null == txat)
                {
                    gDataFunc.Log("下載檔" + strSty + "內容資料無效", true);
                    FMovieState = E_MovieState.None;
                    if (WL.GameManager.NowLoadingPicMgr)
                    {
                        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
                    }
                    return;
                }

                // The text asset is looked up in the bundle under the downloaded file name.
                TextAsset txt = txat.Load(strSty, typeof(TextAsset)) as TextAsset;
                if (null == txt)
                {
                    gDataFunc.Log("下載檔" + strSty + "內容資料無效", true);
                    FMovieState = E_MovieState.None;
                    if (WL.GameManager.NowLoadingPicMgr)
                    {
                        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
                    }
                    return;
                }

                int iLength = Buffer.ByteLength(txt.bytes);
                FDataBytes = new byte[iLength];
                Buffer.BlockCopy(txt.bytes, 0, FDataBytes, 0, iLength);
                m_iDataSize = iLength;
                FCurrentSty = strSty;

                // Unload(true) also destroys assets loaded from the bundle, including txt, which
                // is why its bytes are copied first.
                txat.Unload(true);

                DoBeforeReadMovie();
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog( this , ex );
                FMovieState = E_MovieState.None;
                if (WL.GameManager.NowLoadingPicMgr)
                {
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
                }
            }
        }

        private void DoBeforeReadMovie()
        {
            // Proceeds only with data present and only when MapObj, MovieMap, EmoSample,
            // ColorEffect and BathPicSample all resolve. Otherwise it returns without parsing and
            // without touching the state. When they resolve, it hides the normal map, the main
            // form and the mission guide before calling ReadMovie.
            if (FDataBytes == null || FDataBytes.Length <= 0)
            {
                return;
            }

            if (null != MapObj && null != MovieMap &&
                null != EmoSample && null != ColorEffect && null != BathPicSample)
            {
                #region 有主要的Map and Other Important

                if (null != EventMapObj)
                {
                    g_Func.SetGOActive(EventMapObj, false);
                }

                // 佛得忧先Call，不然看起来很怪
                if (null != UIHandle.MainForm)
                {
                    UIHandle.MainForm.Disappear();
                }
                if (UIHandle.MissionGuideForm)
                {
                    UIHandle.MissionGuideForm.Disappear();
                }

                // TestMovieProcess starts the playback wait only after a complete parse.
                if (ReadMovie())
                {
                    // do something after read movie
                    TestMovieProcess();
                }

                #endregion
            }

        }

        #endregion

        public bool ReadMovie()
        {
            // Reads the whole file in a fixed order: six header counts, the player, the NPCs, the
            // pictures, one ground, the cruise timing, the effect tracks and the talks. Every read
            // advances the shared pos cursor, so the order and field sizes here must match the
            // file exactly; skipping or adding one read shifts every later field. Reading starts
            // at offset 1, so byte 0 is not read.
            now_point = 0;
            ushort eq = 0;
            // Bath slot flags for indices 1 to 4, so each bath NPC takes a different team
            // position; index 0 is unused.
            bool[] SameNPC = new bool[5];

            for (int i = 1; i <= 4; i++)
            {
                SameNPC[i] = false;
            }

            int to;

            Cplayer Self;
            Game.Type.Role.CBasePlayer TmpPlayer;

            Cplayer TempPlayer = null;
            Game.Type.Role.CBasePlayer InfoPlayer = null;
            Game.Type.Role.CBasePlayer TempInfoPlayer = null;

            // Self normally comes from WL.InGamePlayer. Without WL.GameManager a blank Cplayer is
            // created for this parse, and it is destroyed at the end of the NPC block.
            if (null != WL.GameManager)
            {
                Self = WL.InGamePlayer;
            }
            else
            {
                TempPlayer = ScriptableObject.CreateInstance<Cplayer>();
                Self = TempPlayer;
                if (WL.IsDebug)
                {
                    WL.DebugLog.AddLog("WL.GameManager Null ");
                }
            }




            // The player actor is kept between movies and reset here; ResetMovieState destroys it,
            // so after a reset a new one is created.
            if (!pactor)
            {
                pactor = ScriptableObject.CreateInstance<CTft_Role>();
            }
            else
            {
                pactor.DoReset();
            }

            // NPC slots are recreated for every parse. desXY holds 256 entries, and the step loop
            // reads total_step+1 of them, so total_step can be at most 255.
            nactor = new CTft_Role[21];
            pactor.desXY = new RRole_Tcoordinates[256];

            // The names are swapped relative to their contents: tmp_x_max ends up with the
            // smallest bath x and tmp_x_min with the largest. Only their average is used later, so
            // the swap gives the same midpoint.
            int tmp_x_max = 9999;
            int tmp_x_min = -9999;

            go_Movie.isShowBath = false;
            go_Movie.IsShowJRPMovie = false;

            int pos = 1;
            // Header counts come in this order: players, NPCs, pictures, grounds, talks, then the
            // total number of time points.
            gDataFunc.ReadData(FDataBytes, ref pos, out player_count, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref pos, out npc_count, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref pos, out picture_count, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref pos, out ground_count, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref pos, out talk_count, 0, false, false);

            gDataFunc.ReadData(FDataBytes, ref pos, out total_point, 0, false, false);
            go_Movie.Total_step = total_point;
            //第一层储存动画内容资料
            //Player
            if (player_count > 0)
            {
                // Player header: ID, starting time point, step count and initial direction,
                // followed by total_step+1 coordinate entries.
                gDataFunc.ReadData(FDataBytes, ref pos, out pactor.ID, 0, false, false);
                gDataFunc.ReadData(FDataBytes, ref pos, out pactor.start_point, 0, false, false);
                gDataFunc.ReadData(FDataBytes, ref pos, out pactor.total_step, 0, false, false);
                gDataFunc.ReadData(FDataBytes, ref pos, out pactor.direction, 0, false, false);

                //第二层储存动画内容资料
                //Player
                for (int i = 0; i <= pactor.total_step; i++)
                {
                    // Reads the same fields in the same order as ReadOneRoleCoordidesXY, with Yube
                    // as a 3-unit field. The two must change together if the step format changes.
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].direction, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].x, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].y, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].arrive, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].Move_speed, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].Move_state, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].ride, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].RI, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].Residual, 0, false, false);

                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].MusicNo, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].MusicLoop, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].JkChidx, 0, false, false);

                    gDataFunc.ReadData(FDataBytes, ref pos, out pactor.desXY[i].Yube, 3, false, false);
                }

                // The header's direction overrides entry 0. Entry 1 inherits entry 0's move state,
                // so the first move starts in the same pose.
                pactor.desXY[0].direction = pactor.direction;
                pactor.desXY[1].Move_state = pactor.desXY[0].Move_state;
                // Hum must exist before its equipment is filled below.
                pactor.CreateSelfHum();

                // Copies the seven equipment slots 0 to 6 from Self into the actor and then into
                // its Hum. A Hum slot is initialised only while its Equip_Kind is still 0, so
                // slots set in an earlier movie keep their kind.
                for (int i = 0; i <= 6; i++)
                {
                    pactor.Equip[i].DoEquipInit(Self.Equip[i].Equip_Kind);
                    pactor.Equip[i].ID = Self.Equip[i].ID;
                    pactor.Equip[i].Modeling = Self.Equip[i].Modeling;
                    if (pactor.Hum.Equip[i].Equip_Kind == 0)
                    {
                        pactor.Hum.Equip[i].DoEquipInit(pactor.Equip[i].Equip_Kind);
                    }
                    pactor.Hum.Equip[i].ID = pactor.Equip[i].ID;
                    pactor.Hum.Equip[i].Modeling = pactor.Equip[i].Modeling;
                }
                pactor.Hum.CopyHuman(Self);

                //無日輪身時,就直接用玩家的Skin Color
                pactor.Pallet = new Game.Type.Role.rPallet();

                //---------------那就要檢查一下玩家是否有日輪身
                if (Self.BodyOffId != 0)
                {
                    // When BodyOffId is set, the Old sex, pallet and body style are used instead
                    // of the current ones, and the Hum copy gets BodyOffId 0 with those same
                    // values.
                    pactor.Sex = Self.OldSex;
                    pactor.Pallet = Self.OldPallet;
                    pactor.BodyStyle = Self.OldBodyStyle;

                    pactor.Hum.BodyOffId = 0;
                    pactor.Hum.Sex = Self.OldSex;
                    pactor.Hum.BodyStyle = Self.OldBodyStyle;
                    pactor.Hum.Pallet = Self.OldPallet;
                }
                else
                {
                    pactor.Sex = Self.Sex;
                    pactor.Pallet = Self.Pallet;
                    pactor.BodyStyle = Self.BodyStyle;
                }
                pactor.HeadStyle = Self.HeadStyle;
                // Current position and destination both start at entry 0, so the player does not
                // move until InfoUpdate sets the first destination.
                pactor.SetPosition(pactor.desXY[0].x, pactor.desXY[0].y, pactor.desXY[0].x, pactor.desXY[0].y);
                pactor.start_x = pactor.desXY[0].x;
                pactor.start_y = pactor.desXY[0].y;
                pactor.now_step = 0;
                // Default speed until a step supplies its own Move_speed; all three timers start
                // now.
                pactor.Move_speed = 4;
                pactor.OldTime = WL.RealTimeNow;
                pactor.OverTime = WL.RealTimeNow;
                pactor.ResidualTime = WL.RealTimeNow;
            }

            // The player's display object is set up only while Role is null, that is once per
            // movie, since ResetMovieState clears Role. An existing "Role" child of MapObj is
            // reused before a new one is instanced.
            if (null == Role && null != WL.InGamePlayer && null != MapObj)
            {
                //第三层储存动画内容资料
                //Player
                GameObject obj = null;
                Transform vChildTrans = MapObj.transform.FindChild("Role");
                if (null != vChildTrans)
                {
                    obj = vChildTrans.gameObject;
                }
                if (null == obj)
                {
                    obj = WL.InstanceGameObject("Role", MapObj);
                }
                if (null != obj)
                {
                    Role = obj.GetComponent<CRoleAction>();
                    // Any position tween is removed before MovieObjShow starts setting positions
                    // directly.
                    Role.MakeSureTweenPosNOTExist();

                    // In a water scene a separate set-up routine is used; otherwise sex, hair,
                    // equipment slots 1 to 6, pose, direction and colors come from Self. The role
                    // is parked at local y 10000 until MovieObjShow moves it to pactor's position.
                    if (DataMgrs.SceneData.GetLandType( Self.SceneNum ) == E_LandType.InWater)
                    {
                        Role.ForMovieRoleUnderSeaDo1();
                    }
                    else
                    {
                        Role.SetSex(Self.Sex);
                        Role.SetHair(Self.Sex, Self.HeadStyle);
                        Role.transform.localPosition = new Vector3(0, 10000, 0);
                        for (int i = 1; i <= 6; i++)
                        {
                            eq = gGameRuleFunc.GetEquipShowID(Self, i);
                            Role.SetEquip(Self.Sex, eq);
                        }
                        Role.SetPose(E_Pose.Prepare);
                        Role.SetShowDirection(4);
                        Role.SetMaterialChangeColor(Self.PlayerPallet);
                        Role.bUpdateDepth = true;
                        Role.SetShadowActive(true);
                    }
                }
            }

            if (npc_count > 0)
            {
                // Starts true and is cleared when a team member must be replaced by a blank player
                // or a shown NPC has ShadowSize 2. Shadow visibility is applied per NPC at the end
                // of each pass, so NPCs handled before the flag drops keep their shadow and those
                // after lose it.
                bool bDefaultUsedShadow = true;

                // Display arrays sized npc_count+1 so slot i matches nactor[i].
                FNpcShow = new CBaseRoleAction[npc_count+1];

                // 祇不過他是Display不是您的Local Data Building
                BathPics = new UISprite[npc_count+1];
                Ary_bShowBathPics = new bool[npc_count + 1];
                Ary_uBathAtlasNum = new ushort[npc_count + 1];

                for (int i = 1; i <= npc_count; i++)
                {
                    // Each slot gets a fresh actor, and its bath flags start off until the bath
                    // case turns them on.
                    nactor[i] = CTft_Role.Create(true);
                    Ary_bShowBathPics[i] = false;
                    Ary_uBathAtlasNum[i] = 0;

                    // NPC header in the same order as the player's; its coordinate entries are
                    // read by ReadOneRoleCoordidesXY.
                    gDataFunc.ReadData(FDataBytes, ref pos, out nactor[i].ID, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out nactor[i].start_point, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out nactor[i].total_step, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out nactor[i].direction, 0, false, false);

                    nactor[i].desXY = new RRole_Tcoordinates[256];
                    for (int j = 0; j <= nactor[i].total_step; j++)
                    {
                        ReadOneRoleCoordidesXY(FDataBytes, ref pos, out nactor[i].desXY[j]);
                    }

                    nactor[i].desXY[0].direction = nactor[i].direction;

                    switch (nactor[i].ID)
                    {
                        // Bath picture: the template is cloned as "BathPic-<slot>", its panel
                        // depth is the starting y, and its "Spr" sprite is kept hidden until
                        // MovieObjShow shows it inside the NPC's time window.
                        case 99901: //__BathPic1__:
                        case 99902: //__BathPic2__:
                        case 99903: //__BathPic3__:
                        case 99904: //__BathPic4__:
                            go_Movie.isShowBath = true;
                            if (null != BathPicSample)
                            {
                                Transform tmpBathPic = CDupFunc.CloneGameObject<Transform>(BathPicSample,
                                                                                            new Vector3(0f, 0f, 0f));
                                tmpBathPic.name = string.Format("BathPic-{0:D}", i.ToString());
                                UIPanel tmpBathPicPanel = tmpBathPic.GetComponent<UIPanel>();
                                if (null != tmpBathPicPanel)
                                {
                                    tmpBathPicPanel.depth = nactor[i].desXY[0].y;
                                }

                                Transform tmpBathPicSpr = tmpBathPic.Find(C_StrSpr);

                                if (null != tmpBathPicSpr)
                                {
                                    BathPics[i] = tmpBathPicSpr.GetComponent<UISprite>();
                                    g_Func.SetGOActive(BathPics[i], false);
                                }
                            }

                            // Tracks the extreme starting x of the bath pictures; the second pass
                            // below mirrors pictures by their position relative to the midpoint.
                            if (nactor[i].desXY[0].x > tmp_x_min)
                            {
                                tmp_x_min = nactor[i].desXY[0].x;
                            }
                            if (nactor[i].desXY[0].x < tmp_x_max)
                            {
                                tmp_x_max = nactor[i].desXY[0].x;
                            }

                            bool chk_pass = false;
                            nactor[i].bathDr = 0;
                            // bathStep becomes 1, 2 or 3, since Range with int arguments excludes
                            // its upper bound; it selects the sprite "00-1" to "00-3".
                            nactor[i].bathStep = UnityEngine.Random.Range(0, 3) + 1; //three ,from 0 to 2
                            do
                            {
                                // Draws team positions 1 to 4 until it finds one not yet used by
                                // another bath NPC. Position 1 is the team leader, or Self when
                                // not in a team; positions 2 to 4 read Team.Partner[to-1].
                                to = UnityEngine.Random.Range(0, 4) + 1;
                                if (!SameNPC[to])
                                {
                                    SameNPC[to] = true;
                                    chk_pass = true;
                                }
                            } while (!chk_pass);

                            int tCheckID = 0;
                            if (to == 1)
                            {
                                if ((byte) Self.TeamStatus > 0)
                                {
                                    tCheckID = Self.Team.LeaderID;
                                }
                                else
                                {
                                    tCheckID = Self.ID;
                                }
                            }
                            else
                            {
                                tCheckID = Self.Team.Partner[to - 1].ID;
                            }

                            // A position with ID 0 gets no bath picture: its flag stays false and
                            // SetBathPicAtlas skips it.
                            if (tCheckID != 0)
                            {
                                if (tCheckID != Self.ID)
                                {
                                    // A team member not found by HumManage.FindPlayer is replaced
                                    // by a blank CBasePlayer, which also turns off default
                                    // shadows. At most one blank is kept, and the previous one is
                                    // destroyed first.
                                    InfoPlayer = WL.GameManager.HumManage.FindPlayer(tCheckID);

                                    if (!InfoPlayer)
                                    {
                                        if (TempInfoPlayer)
                                        {
                                            g_Func.DestroyAndGC(TempInfoPlayer);
                                        }
                                        TempInfoPlayer = ScriptableObject.CreateInstance<Game.Type.Role.CBasePlayer>();
                                        InfoPlayer = TempInfoPlayer;

                                        bDefaultUsedShadow = false;
                                    }

                                    for (int j = 0; j <= 6; j++)
                                    {
                                        if (null != InfoPlayer)
                                        {
                                            nactor[i].Equip[j].DoEquipInit(InfoPlayer.Equip[j].Equip_Kind);
                                            nactor[i].Equip[j].ID = InfoPlayer.Equip[j].ID;
                                            nactor[i].Equip[j].Modeling = InfoPlayer.Equip[j].Modeling;
                                        }
                                        if (nactor[i].Hum.Equip[j].Equip_Kind == 0)
                                        {
                                            nactor[i].Hum.Equip[j].DoEquipInit(nactor[i].Equip[j].Equip_Kind);
                                        }
                                        nactor[i].Hum.Equip[j].ID = nactor[i].Equip[j].ID;
                                        nactor[i].Hum.Equip[j].Modeling = nactor[i].Equip[j].Modeling;
                                    }

                                    nactor[i].Hum.CopyHuman(InfoPlayer);

                                    // Same Old-appearance rule as for the player, but the current
                                    // pallet is taken from PlayerPallet.
                                    if (InfoPlayer.BodyOffId != 0)
                                    {
                                        nactor[i].Sex = InfoPlayer.OldSex;
                                        nactor[i].Pallet = InfoPlayer.OldPallet;
                                        nactor[i].BodyStyle = InfoPlayer.OldBodyStyle;

                                        nactor[i].Hum.BodyOffId = 0;
                                        nactor[i].Hum.Sex = InfoPlayer.OldSex;
                                        nactor[i].Hum.BodyStyle = InfoPlayer.OldBodyStyle;
                                        nactor[i].Hum.Pallet = InfoPlayer.OldPallet;
                                    }
                                    else
                                    {
                                        nactor[i].Sex = InfoPlayer.Sex;
                                        nactor[i].Pallet = InfoPlayer.PlayerPallet;
                                        nactor[i].BodyStyle = InfoPlayer.BodyStyle;
                                    }
                                    nactor[i].HeadStyle = InfoPlayer.HeadStyle;
                                }
                                else
                                {
                                    // The local player fills this bath slot from Self, with the
                                    // same equipment and appearance rules.
                                    for (int k = 0; k <= 6; k++)
                                    {
                                        nactor[i].Equip[k].DoEquipInit(Self.Equip[k].Equip_Kind);
                                        nactor[i].Equip[k].ID = Self.Equip[k].ID;
                                        nactor[i].Equip[k].Modeling = Self.Equip[k].Modeling;

                                        nactor[i].CreateSelfHum();
                                        if (nactor[i].Hum.Equip[k].Equip_Kind == 0)
                                        {
                                            nactor[i].Hum.Equip[k].DoEquipInit(nactor[i].Equip[k].Equip_Kind);
                                        }
                                        nactor[i].Hum.Equip[k].ID = nactor[i].Equip[k].ID;
                                        nactor[i].Hum.Equip[k].Modeling = nactor[i].Equip[k].Modeling;
                                    }

                                    nactor[i].Hum.CopyHuman(Self);

                                    if (Self.BodyOffId != 0)
                                    {
                                        nactor[i].Sex = Self.OldSex;
                                        nactor[i].Pallet = Self.OldPallet;
                                        nactor[i].BodyStyle = Self.OldBodyStyle;

                                        nactor[i].Hum.BodyOffId = 0;
                                        nactor[i].Hum.Sex = Self.OldSex;
                                        nactor[i].Hum.BodyStyle = Self.OldBodyStyle;
                                        nactor[i].Hum.Pallet = Self.OldPallet;
                                    }
                                    else
                                    {
                                        nactor[i].Sex = Self.Sex;
                                        nactor[i].Pallet = Self.PlayerPallet;
                                        nactor[i].BodyStyle = Self.BodyStyle;
                                    }
                                    nactor[i].HeadStyle = Self.HeadStyle;
                                }

                                // The bath atlas number comes from sex and head style (see
                                // GetBathSprNum) and is recorded for this slot. When the atlas is
                                // not available yet, SetBathPicAtlas applies it later by matching
                                // that number.
                                ushort bathSprNum = GetBathSprNum(nactor[i].Sex, nactor[i].HeadStyle);
                                Ary_bShowBathPics[i] = true;
                                Ary_uBathAtlasNum[i] = bathSprNum;

                                BathPics[i].atlas = WL.GameManager.AtlasManager.GetAtlas_MovieBath(bathSprNum);
                                if (null != BathPics[i].atlas)
                                {
                                    string sGetSp = string.Format("00-{0}", nactor[i].bathStep);
                                    BathPics[i].spriteName = sGetSp;
                                    BathPics[i].MakePixelPerfect();

                                    gGameRuleFunc.SetShowInfoHeadPic(BathPics[i], nactor[i].Pallet, true);
                                }
                            }
                            else
                            {
                                Ary_bShowBathPics[i] = false;
                            }
                            break;
                        case 99905://__FollowNpc_0__
                        case 99906://__FollowNpc_1__
                        case 99907://__FollowNpc_3__
                        case 99908://__FollowNpc_4__
                            // Follow NPCs index Self.Npc by ID minus 99904, so 99905 reads entry 1
                            // and 99908 reads entry 4.
                            CFollowNpc LLL = Self.Npc[nactor[i].ID - 99904];

                            string strShowName = "FNpc_" + i.ToString() + "_" + nactor[i].ID.ToString();
                            // The display NPC is parented under the player role's parent, so Role
                            // must have been set up above.
                            CNpcAction tmpNpc = CNpcAction.GetShowNpc(null, i, nactor[i].ID, 0, Role.transform.parent, false, strShowName);

                            COneNpcData tmpOneNpc = DataMgrs.NpcData.FindOne(nactor[i].ID);
                            // An NPC with ShadowSize 2 turns off default shadows for the NPCs
                            // handled after it.
                            if (2 == tmpOneNpc.ShadowSize)
                            {
                                if (bDefaultUsedShadow)
                                {
                                    bDefaultUsedShadow = false;
                                }
                            }

                            // Kept inactive; InfoUpdate activates it when its time window starts.
                            FNpcShow[i] = tmpNpc;
                            g_Func.SetGOActive(FNpcShow[i].gameObject, false);
                            tmpNpc.FollowNpcCheckShow();
                            tmpNpc.transform.localScale = Vector3.one;
                            tmpNpc.transform.localPosition = Vector3.zero;
                            tmpNpc.Direction = 5;
                            tmpNpc.SetPose(E_Pose.Prepare);
                            tmpNpc.SetNameShow(false);
                            tmpNpc.SetShadowActive(true);

                            // 日輪身的NPC 樣式有差
                            ushort equpShowID = DataMgrs.ItemData.GetFNpcEquipPic( (ushort) LLL.ID,
                                0, LLL.Equips[3].ID );

                            // Appearance comes from the follow NPC's own ID and its equipment in
                            // slot 3, giving a picture ID and a skin color for UpdateFNPCInfo.
                            string skinColorID = DataMgrs.ItemData.GetFNpcEquipColor(LLL.Equips[3].ID, (ushort)LLL.ID, 0);

                            tmpNpc.UpdateFNPCInfo(LLL.ID, 0, equpShowID, skinColorID);

                            break;
                        case 99913://__GoFightCharacter__:
                            // The fight NPC's data comes from Self.GoFightNpc. Its pallet is built
                            // from four color numbers, one per part 1 to 4.
                            COneNpcData TmpNpcData = DataMgrs.NpcData.FindOne(Self.GoFightNpc.ID);
                            nactor[i].PicID = TmpNpcData.GRole;

                            nactor[i].Sex = 0;
                            nactor[i].Pallet = new Game.Type.Role.rPallet(4);

                            nactor[i].SeparatePatt(TmpNpcData.TopColorNo, 1);
                            nactor[i].SeparatePatt(TmpNpcData.MiddleColorNo, 2);
                            nactor[i].SeparatePatt(TmpNpcData.BottomColorNo, 3);
                            nactor[i].SeparatePatt(TmpNpcData.WeaponColorNo, 4);

                            nactor[i].desXY[1].Move_state = nactor[i].desXY[0].Move_state;
                            nactor[i].Hum.Name = TmpNpcData.Name.ToString();
                            nactor[i].Hum.BodyHeight = 100;
                            nactor[i].Hum.Sex = nactor[i].Sex;
                            // BodyStyle is PicID modulo 1000 cast to byte. For PicID 1089 that is
                            // 89; a remainder above 255 wraps, so 345 becomes 89 as well. The
                            // later assignment from nactor[i].BodyStyle is the value that stays on
                            // Hum.
                            nactor[i].Hum.BodyStyle = (byte)(nactor[i].PicID % 1000);
                            nactor[i].Hum.Pallet = new Game.Type.Role.rPallet();
                            nactor[i].Hum.Pallet = nactor[i].Pallet;
                            nactor[i].Hum.HeadStyle = nactor[i].HeadStyle;
                            nactor[i].Hum.BodyStyle = nactor[i].BodyStyle;
                            break;
                        case 99909://__Player0__ :
                        case 99910://__Player1__ :
                        case 99911://__Player2__ :
                        case 99912://__Player3__ :
                            // 99909 is the team leader, or Self when not in a team. 99910 to 99912
                            // read Team.Partner[ID-99909], so 99910 reads entry 1.
                            if (nactor[i].ID == 99909)
                            {
                                if ((byte) Self.TeamStatus > 0)
                                {
                                    to = Self.Team.LeaderID;
                                }
                                else
                                {
                                    to = Self.ID;
                                }
                            }
                            else
                            {
                                to = Self.Team.Partner[nactor[i].ID - 99909].ID;
                            }

                            // Another player's appearance is copied as for bath slots, and a
                            // separate "Role" instance is built for them under MapObj and named
                            // after the slot and player ID.
                            if (to != Self.ID)
                            {
                                TmpPlayer = WL.GameManager.HumManage.FindPlayer(to);

                                if (!TmpPlayer)
                                {
                                    if (TempInfoPlayer)
                                    {
                                        g_Func.DestroyAndGC(TempInfoPlayer);
                                    }
                                    TempInfoPlayer = ScriptableObject.CreateInstance<Game.Type.Role.CBasePlayer>();
                                    TmpPlayer = TempInfoPlayer;
                                    bDefaultUsedShadow = false;
                                }

                                for (int ptc = 0; ptc <= 6; ptc++)
                                {
                                    nactor[i].Equip[ptc].DoEquipInit(TmpPlayer.Equip[ptc].Equip_Kind);
                                    nactor[i].Equip[ptc].ID = TmpPlayer.Equip[ptc].ID;
                                    nactor[i].Equip[ptc].Modeling = TmpPlayer.Equip[ptc].Modeling;

                                    if (nactor[i].Hum.Equip[ptc].Equip_Kind == 0)
                                    {
                                        nactor[i].Hum.Equip[ptc].DoEquipInit(nactor[i].Equip[ptc].Equip_Kind);
                                    }
                                    nactor[i].Hum.Equip[ptc].ID = nactor[i].Equip[ptc].ID;
                                    nactor[i].Hum.Equip[ptc].Modeling = nactor[i].Equip[ptc].Modeling;
                                }
                                nactor[i].Hum.CopyHuman(TmpPlayer);

                                if (TmpPlayer.BodyOffId != 0)
                                {
                                    nactor[i].Sex = TmpPlayer.OldSex;
                                    nactor[i].Pallet = TmpPlayer.OldPallet;
                                    nactor[i].BodyStyle = TmpPlayer.OldBodyStyle;

                                    nactor[i].Hum.BodyOffId = 0;
                                    nactor[i].Hum.Sex = TmpPlayer.OldSex;
                                    nactor[i].Hum.BodyStyle = TmpPlayer.OldBodyStyle;
                                    nactor[i].Hum.Pallet = TmpPlayer.OldPallet;
                                }
                                else
                                {
                                    nactor[i].Sex = TmpPlayer.Sex;
                                    nactor[i].Pallet = TmpPlayer.PlayerPallet;
                                    nactor[i].BodyStyle = TmpPlayer.BodyStyle;
                                }
                                nactor[i].HeadStyle = TmpPlayer.HeadStyle;

                                GameObject objNPC = null;
                                CRoleAction RoleNPC = null;

                                // A fresh instance each time; the check below skips the rest of
                                // this pass when the instance has no CRoleAction.
                                objNPC = WL.InstanceGameObject("Role", MapObj);

                                RoleNPC = objNPC.GetComponent<CRoleAction>();
                                if (!RoleNPC)
                                {
                                    continue;
                                }

                                RoleNPC.transform.parent = MapObj.transform;
                                RoleNPC.transform.localScale = Vector3.one;

                                RoleNPC.SetSex(TmpPlayer.Sex);
                                RoleNPC.SetHair(TmpPlayer.Sex, TmpPlayer.HeadStyle);
                                for (int iTmp2 = 1; iTmp2 <= 6; iTmp2++)
                                {
                                    eq = gGameRuleFunc.GetEquipShowID(TmpPlayer, iTmp2);
                                    RoleNPC.SetEquip(TmpPlayer.Sex, eq);
                                }

                                RoleNPC.SetPose(E_Pose.Prepare);

                                RoleNPC.Direction = 5;
                                RoleNPC.SetMaterialChangeColor(TmpPlayer.PlayerPallet);
                                FNpcShow[i] = RoleNPC;
                                RoleNPC.bUpdateDepth = true;
                                string strRoleNPCShowName = "Npc_" + i.ToString() + "_Teamates" + to.ToString();
                                FNpcShow[i].name = strRoleNPCShowName;

                                g_Func.SetGOActive(FNpcShow[i].gameObject, false);
                            }
                            else
                            {
                                // The local player as a team member gets a second role instance
                                // built from Self, named "Npc_<slot>_TeamatesPlayer".
                                for (int iTmp1 = 0; iTmp1 <= 6; iTmp1++)
                                {
                                    nactor[i].Equip[iTmp1].DoEquipInit(Self.Equip[iTmp1].Equip_Kind);
                                    nactor[i].Equip[iTmp1].ID = Self.Equip[iTmp1].ID;
                                    nactor[i].Equip[iTmp1].Modeling = Self.Equip[iTmp1].Modeling;
                                    if (nactor[i].Hum.Equip[iTmp1].Equip_Kind == 0)
                                    {
                                        nactor[i].Hum.Equip[iTmp1].DoEquipInit(nactor[i].Equip[iTmp1].Equip_Kind);
                                    }
                                    nactor[i].Hum.Equip[iTmp1].ID = nactor[i].Equip[iTmp1].ID;
                                    nactor[i].Hum.Equip[iTmp1].Modeling = nactor[i].Equip[iTmp1].Modeling;
                                }

                                nactor[i].Hum.CopyHuman(Self);

                                if (Self.BodyOffId != 0)
                                {
                                    nactor[i].Sex = Self.OldSex;
                                    nactor[i].Pallet = Self.OldPallet;
                                    nactor[i].BodyStyle = Self.OldBodyStyle;

                                    nactor[i].Hum.BodyOffId = 0;
                                    nactor[i].Hum.Sex = Self.OldSex;
                                    nactor[i].Hum.BodyStyle = Self.OldBodyStyle;
                                    nactor[i].Hum.Pallet = Self.OldPallet;
                                }
                                else
                                {
                                    nactor[i].Sex = Self.Sex;
                                    nactor[i].Pallet = Self.PlayerPallet;
                                    nactor[i].BodyStyle = Self.BodyStyle;
                                }
                                nactor[i].HeadStyle = Self.HeadStyle;

                                GameObject objNPC = null;
                                CRoleAction RoleNPC = null;

                                objNPC = WL.InstanceGameObject("Role", MapObj);

                                RoleNPC = objNPC.GetComponent<CRoleAction>();
                                if (!RoleNPC)
                                {
                                    continue;
                                }

                                RoleNPC.transform.parent = MapObj.transform;
                                RoleNPC.transform.localScale = Vector3.one;

                                RoleNPC.SetSex(Self.Sex);
                                RoleNPC.SetHair(Self.Sex, Self.HeadStyle);
                                for (int FFL = 1; FFL <= 6; FFL++)
                                {
                                    eq = gGameRuleFunc.GetEquipShowID(Self, FFL);
                                    RoleNPC.SetEquip(Self.Sex, eq);
                                }

                                RoleNPC.SetPose(E_Pose.Prepare);

                                RoleNPC.Direction = 5;
                                RoleNPC.SetMaterialChangeColor(Self.PlayerPallet);
                                RoleNPC.bUpdateDepth = true;

                                FNpcShow[i] = RoleNPC;
                                string strRoleNPCShowName = "Npc_" + i.ToString() + "_TeamatesPlayer";
                                FNpcShow[i].name = strRoleNPCShowName;

                                g_Func.SetGOActive(FNpcShow[i].gameObject, false);
                            }

                            break;
                        default:
                            // Ordinary NPC: its data comes from NpcData, or from an empty record
                            // when NpcData is unavailable. Sex 0 and a four-part pallet come from
                            // the NPC's color numbers.
                            COneNpcData npcData;
                            if (null != DataMgrs.NpcData)
                            {
                                npcData = DataMgrs.NpcData.FindOne(nactor[i].ID);
                            }
                            else
                            {
                                npcData = new COneNpcData();
                            }

                            nactor[i].PicID = npcData.GRole;

                            nactor[i].Sex = 0;
                            nactor[i].Pallet = new Game.Type.Role.rPallet(4);

                            nactor[i].SeparatePatt(npcData.TopColorNo, 1);
                            nactor[i].SeparatePatt(npcData.MiddleColorNo, 2);
                            nactor[i].SeparatePatt(npcData.BottomColorNo, 3);
                            nactor[i].SeparatePatt(npcData.WeaponColorNo, 4);

                            nactor[i].desXY[1].Move_state = nactor[i].desXY[0].Move_state;
                            nactor[i].CreateSelfHum();

                            nactor[i].Hum.Name = npcData.Name.ToString();
                            nactor[i].Hum.BodyHeight = 100;
                            nactor[i].Hum.Sex = nactor[i].Sex;
                            nactor[i].Hum.BodyStyle = (byte)(nactor[i].PicID % 1000);
                            nactor[i].Hum.Pallet = new Game.Type.Role.rPallet();
                            nactor[i].Hum.Pallet = nactor[i].Pallet;
                            nactor[i].Hum.HeadStyle = nactor[i].HeadStyle;
                            nactor[i].Hum.BodyStyle = nactor[i].BodyStyle;
                            break;
                    }

                    // Starts at its entry-0 point with no motion pending, like the player; speed
                    // defaults to 4 until a step changes it.
                    nactor[i].SetPosition(nactor[i].desXY[0].x, nactor[i].desXY[0].y, nactor[i].desXY[0].x,
                                          nactor[i].desXY[0].y);
                    nactor[i].start_x = nactor[i].desXY[0].x;
                    nactor[i].start_y = nactor[i].desXY[0].y;
                    nactor[i].now_step = 0;
                    nactor[i].Move_speed = 4;
                    nactor[i].OldTime = WL.RealTimeNow;
                    nactor[i].OverTime = WL.RealTimeNow;
                    nactor[i].ResidualTime = WL.RealTimeNow;

                    // The per-NPC depth offset follows the coordinates in the file and is read
                    // after the appearance set-up because of that order.
                    gDataFunc.ReadData(FDataBytes, ref pos, out nactor[i].DexY, 0, false, false);

                    // Plain NPC IDs up to 65535 and the fight character get a CNpcAction display
                    // here. IDs 99901 to 99912 were handled by their own cases, so they skip this
                    // block.
                    if (nactor[i].ID <= 65535 || nactor[i].ID == 99913 /*99913=__GoFightCharacter__*/)
                    {
                        string strShowName = "Npc_" + i.ToString() + "_" + nactor[i].ID.ToString();
                        CNpcAction tmpNpc = CNpcAction.GetShowNpc(null, i, nactor[i].ID, 0, Role.transform.parent, false, strShowName);

                        COneNpcData tmpOneNpc = DataMgrs.NpcData.FindOne(nactor[i].ID);
                        if (2 == tmpOneNpc.ShadowSize)
                        {
                            if (bDefaultUsedShadow)
                            {
                                bDefaultUsedShadow = false;
                            }
                        }

                        tmpNpc.MovieNpcShow();
                        FNpcShow[i] = tmpNpc;
                        g_Func.SetGOActive(FNpcShow[i].gameObject, false);
                    }

                    // Applies the depth offset, hides the name and sets the shadow from the flag's
                    // value at this point in the loop.
                    if (FNpcShow[i] != null)
                    {
                        FNpcShow[i].iMovieDepthFix = nactor[i].DexY;
                        FNpcShow[i].SetNameShow(false);
                        FNpcShow[i].SetShadowActive(bDefaultUsedShadow);
                    }
                }

                //2013/12/02 Change BathPic Directory And Mask Position with Local PlayerData and NPCData 
                for (int i = 1; i <= npc_count; i++)
                {
                    // Runs after all bath x positions are known. A bath picture whose start x is
                    // not right of the midpoint gets bathDr 1 and is mirrored. With x values 100
                    // and 300 the midpoint is 200, so 100 is mirrored and 300 is not.
                    switch (nactor[i].ID)
                    {
                        case 99901: //__BathPic1__:
                        case 99902: //__BathPic2__:
                        case 99903: //__BathPic3__:
                        case 99904: //__BathPic4__:
                            if (nactor[i].desXY[0].x > ((tmp_x_min + tmp_x_max) / 2))
                            {
                                nactor[i].bathDr = 0;
                            }
                            else
                            {
                                nactor[i].bathDr = 1;
                            }
                            if (nactor[i].bathDr == 1)
                            {
                                BathPics[i].transform.localScale = new Vector3(-1, 1, 1);
                            }
                            break;
                    }
                }

                // Blank players made for this parse are destroyed and the references cleared.
                if (TempPlayer)
                {
                    g_Func.DestroyAndGC(TempPlayer);
                }
                if (TempInfoPlayer)
                {
                    g_Func.DestroyAndGC(TempInfoPlayer);
                }

                TempPlayer = null;
                TempInfoPlayer = null;
                Self = null;
                InfoPlayer = null;
                TmpPlayer = null;
            }

            if (picture_count > 0)
            {
                // Picture actors have 31 slots, so at most 30 pictures fit; slot 0 stays empty.
                pic = new CTft_Picture[31];

                #region Dynamic Object BUILD:  Big Light source + Emotion Flow (pic type)

                MoviePics = new UISprite[picture_count+1];
                MoviePicPanels = new UIPanel[picture_count+1];
                LightNameAtlasIdx = new string[picture_count + 1];
                LightAtlasDownloading = new bool[picture_count + 1];

                for (int i = 1; i <= picture_count; i++)
                {
                    pic[i] = new CTft_Picture();
                    LightNameAtlasIdx[i] = string.Empty;
                    LightAtlasDownloading[i] = false;
                    if (null != EmoSample)
                    {
                        // Each picture gets its own clone of the template, placed at x -10000,
                        // with its "pic" sprite hidden until its time window.
                        MoviePicPanels[i] = CDupFunc.CloneGameObject<UIPanel>(EmoSample, new Vector3(-10000f, 0f, 0f));

                        Transform tmpPicPic = MoviePicPanels[i].transform.Find("pic");
                        if (null != tmpPicPic)
                        {
                            MoviePics[i] = tmpPicPic.GetComponent<UISprite>();
                        }

                        g_Func.SetGOActive(MoviePics[i].gameObject, false);
                        

                        // Picture name is a 14-unit field; its first character picks the kind.
                        gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].Name, 14, false, true);

                        string sTmpPicName = pic[i].Name.ToString();
                        string strPreChar = sTmpPicName.Substring(0, 1);
                        string strLastChar = sTmpPicName.Substring(sTmpPicName.Length - 1, 1);
                        // "E" pictures keep only the first four characters and use the emotion
                        // atlas; "E012x" becomes "E012" with the first frame "E012-01".
                        if ( "E" == strPreChar )
                        {
                            // Movie別的地方有用到前墜"E"
                            // 但Effect Light並非比較不需要 除了需要對到具體Texture相關外
                            // 他在MovieEditor上看不到Effect Light設定與選取
                            pic[i].Name = sTmpPicName.Substring(0, 4);

                            MoviePics[i].atlas = WL.GameManager.AtlasManager.GetAtlas_Emotions();
                            MoviePics[i].spriteName = pic[i].Name.ToString() + "-01";
                            MoviePics[i].MakePixelPerfect();

                            MoviePics[i].name = pic[i].Name.ToString();
                            MoviePicPanels[i].name = pic[i].Name.ToString();
                        }
                        else if ("S" == strPreChar)
                        {
                            // "S" pictures drop the prefix. A trailing "R" flips the sprite
                            // horizontally and becomes "L", so left and right use one atlas: "S5R"
                            // becomes "S5L", shown mirrored. Names with neither prefix get no
                            // atlas here.
                            sTmpPicName = sTmpPicName.Substring(1, sTmpPicName.Length - 1); //去除掉控制用頭像
                            // Left Right二方向，2013/12/02修正方式如下
                            if ("R" == strLastChar)
                            {
                                MoviePics[i].transform.localScale = new Vector3(-1, MoviePics[i].transform.localScale.y, MoviePics[i].transform.localScale.z); //反向進去
                                sTmpPicName = sTmpPicName.Remove(sTmpPicName.Length - 1, 1); //要將方向設定檔(R)砍掉
                                sTmpPicName = sTmpPicName.Insert(sTmpPicName.Length, "L");
                            }

                            pic[i].Name = strPreChar + sTmpPicName;

                            // A missing light atlas is requested as "Atlas_Light_<name>" from
                            // "Lights/" and flagged as downloading. SetLightAtlas assigns it when
                            // a record with that name arrives.
                            MoviePics[i].atlas = WL.GameManager.AtlasManager.GetAtlas_FightLight(pic[i].Name.ToString());
                            if ( null == MoviePics[i].atlas )
                            {
                                LightNameAtlasIdx[i] = pic[i].Name.ToString();
                                string sAtlas = "Atlas_Light_" + pic[i].Name.ToString();
                                WL.CallDownload(sAtlas, "Lights/", E_DownloadType.SinglePrefab, true, 14, true);

                                LightAtlasDownloading[i] = true;
                            }
                            else
                            {
                                MoviePics[i].MakePixelPerfect();

                                rLightInfo tLightInfo = DataMgrs.LightTable.GetOneLightInfo(pic[i].Name.ToString());
                                if (!string.IsNullOrEmpty(tLightInfo.Name))
                                {
                                    int iTotalHeight = tLightInfo.Height;
                                    int iTotalLinesCount = tLightInfo.Num;
                                    int iPerLinesHeight = iTotalHeight / iTotalLinesCount;

                                    MoviePics[i].width = tLightInfo.Width;
                                    MoviePics[i].height = iPerLinesHeight;
                                }
                            }
                            // The first frame's name is set even while the atlas is still missing,
                            // so it resolves once the atlas arrives.
                            MoviePics[i].spriteName = pic[i].Name.ToString() + "-01";
                            MoviePics[i].name = pic[i].Name.ToString();
                            MoviePicPanels[i].name = pic[i].Name.ToString();
                        }

                    }
                    
                    // Playback fields: start point, step count, transparency color, alpha, a sheet
                    // of h rows by w columns, frame interval fq and LoopTime, followed by the
                    // coordinate entries.
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].start_point, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].total_step, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].TransparentColor, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].alpha, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].h, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].w, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].fq, 0, false, false);
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].LoopTime, 0, false, false);

                    pic[i].desXY = new RGround_Tcoordinates[256];
                    for (int j = 0; j <= pic[i].total_step; j++)
                    {
                        ReadOneGroundCoordidesXY(FDataBytes, ref pos, out pic[i].desXY[j]);
                    }
                    pic[i].SetPosition(pic[i].desXY[0].x, pic[i].desXY[0].y, pic[i].desXY[0].x, pic[i].desXY[0].y);
                    pic[i].start_x = pic[i].desXY[0].x;
                    pic[i].start_y = pic[i].desXY[0].y;

                    // Screen y is the negated script Y, the same convention used for the camera,
                    // roles and bath pictures.
                    MoviePicPanels[i].transform.localPosition = new Vector3((float)pic[i].X, -(float)pic[i].Y, 0);

                    pic[i].now_step = 0;
                    pic[i].Move_speed = 4;
                    // Frame numbers run from 1, matching the "-01" sprite set above.
                    pic[i].pic_step = 1;
                    pic[i].OldTime = WL.RealTimeNow;
                    pic[i].OverTime = WL.RealTimeNow;
                    gDataFunc.ReadData(FDataBytes, ref pos, out pic[i].DexY, 0, false, false);
                }

                #endregion
            }

            if (ground_count > 0)
            {
                // Only one ground is read, whatever ground_count says.
                go_Movie.IsUseMap = false;

                bg = new CTft_Ground();

                gDataFunc.ReadData(FDataBytes, ref pos, out bg.Name, 14, false, true);

                string sGroundName = bg.Name.ToString();
                // Two passes decide the final name. The first checks characters 1 to 3 and cuts
                // other names to five characters after the first; the second wins when "JRP" or
                // "Map" starts the name. "XMap0102" gives "0102" with IsUseMap, and "JRPabc" gives
                // "abc" as a CG. Names shorter than four characters throw here.
                string strT = sGroundName.Substring(1, 3);
                if ("JRP" == strT)
                {
                    go_Movie.IsShowJRPMovie = true;
                    strT = string.Empty;
                    strT += sGroundName.Substring(4, sGroundName.Length - 4);

                    if (null != CGSprite)
                    {
                        CGSprite.spriteName = strT;
                    }
                }
                else
                {
                    if ("Map" == strT)
                    {
                        strT = string.Empty;
                        strT += sGroundName.Substring(4, sGroundName.Length - 4);
                        go_Movie.IsUseMap = true;

                        if (strT.Length > 5)
                        {
                            strT = strT.Substring(0, 5);
                        }
                    }
                    else
                    {
                        strT = string.Empty;
                        strT += sGroundName.Substring(1, sGroundName.Length - 1);

                        if (strT.Length > 5)
                        {
                            strT = strT.Substring(0, 5);
                        }
                    } //control Ground 0 pattern
                }

                // A prefix found at index 0 replaces the first pass's result; otherwise the first
                // pass's strT stays as bg.Name.
                sGroundName = bg.Name.ToString();
                int jrpTail = sGroundName.IndexOf("JRP");
                int mapTail = sGroundName.IndexOf("Map");
                if ( 0 == jrpTail )
                {
                    strT = sGroundName.Replace("JRP", string.Empty);

                    go_Movie.IsShowJRPMovie = true;

                    if( null!=CGSprite )
                    {
                        CGSprite.spriteName = strT;
                    }
                }
                else
                {
                    if ( 0 == mapTail )
                    {
                        strT = sGroundName.Replace("Map", string.Empty);

                        go_Movie.IsUseMap = true;
                    }
                }
                bg.Name = strT;

                gDataFunc.ReadData(FDataBytes, ref pos, out bg.start_point, 0, false, false);
                gDataFunc.ReadData(FDataBytes, ref pos, out bg.total_step, 0, false, false);

                bg.desXY = new RGround_Tcoordinates[256];
                for (int i = 0; i <= bg.total_step; i++)
                {
                    ReadOneGroundCoordidesXY(FDataBytes, ref pos, out bg.desXY[i]);
                }

                // The ground starts and aims at entry 0 minus 400 in x and 300 in y; entry (1000,
                // 800) gives (600, 500). The camera is placed at (X, -Y).
                bg.X = bg.desXY[0].x;
                bg.Y = bg.desXY[0].y;
                bg.start_x = bg.desXY[0].x - (800 / 2);
                bg.start_y = bg.desXY[0].y - (600 / 2);

                bg.desX = bg.desXY[0].x - (800 / 2);
                bg.desY = bg.desXY[0].y - (600 / 2);

                bg.Move_speed = 4;
                bg.OldTime = WL.RealTimeNow;
                bg.OverTime = WL.RealTimeNow;

                GoCamera.transform.localPosition = new Vector3((float) bg.X, -bg.Y, 0);

                // A CG background shows the CG sprite and applies its atlas. Otherwise the name is
                // parsed as the scene number, the CG is hidden, and either a map ground or the
                // movie's own ground is loaded.
                if (go_Movie.IsShowJRPMovie)
                {
                    g_Func.SetGOActive(CGSprite, true);

                    SetCGAtlas();
                }
                else
                {
                    ushort.TryParse(bg.Name.ToString(), out uScene);

                    g_Func.SetGOActive(CGSprite, false);

                    if (go_Movie.IsUseMap)
                    {
                        SetMapAtlas();
                    }
                    else
                    {
                        SetUniqueMapGround();
                    }
                }


            }

            //第四层储存动画内容资料

            if (total_point > 0)
            {
                // The cruise timing and effect tracks read their own sections of the stream
                // through the same cursor. They are built only when total_point is above 0;
                // otherwise the previous objects stay.
                crunode = new CTft_Crunode(total_point, FDataBytes, ref pos);
            }



            #region WePhase3PartMoviePlay: Efficacy area

            if (total_point > 0)
            {
                Efficacy = new CTft_Efficacy(total_point, FDataBytes, ref pos);

                this.SceneEffect = E_SceneEffect.None;
                // Entry 0 sets the starting alpha or overlay. Values 6 and unknown values leave
                // SceneEffect at None.
                switch (Efficacy.Eff1[0])
                {
                    case 0:
                        go_Movie.Now_alpha = 255;
                        SceneEffect = E_SceneEffect.None;
                        break;
                    case 1:
                        go_Movie.Now_alpha = 0;
                        break;
                    case 2:
                        go_Movie.Now_alpha = 255;
                        break;
                    case 3:
                        SceneEffect = E_SceneEffect.Leaf;
                        break;
                    case 4:
                        SceneEffect = E_SceneEffect.Snow;
                        break;
                    case 5:
                        SceneEffect = E_SceneEffect.Rain;
                        break;
                    case 7:
                        SceneEffect = E_SceneEffect.RED;
                        break;
                    case 8:
                        SceneEffect = E_SceneEffect.black;
                        break;
                    case 9:
                        SceneEffect = E_SceneEffect.selfcolor;
                        break;
                    case 10:
                        SceneEffect = E_SceneEffect.steam;
                        break;
                }
            }

            #endregion

            //第五层储存动画内容资料

            if (talk_count > 0)
            {
                // Talks have 101 slots. Entries 0 to talk_count are read to keep the cursor
                // aligned, but InfoUpdate only uses 1 to talk_count, so entry 0 is never shown.
                talk = new CTft_Talk[101];

                for (int i = 0; i <= talk_count; i++)
                {
                    talk[i] = new CTft_Talk(FDataBytes, ref pos);
                }
            }

            return true;
        }

        private void Update()
        {
            // During the wait, for the first 200 ms it keeps the movie map and the hotkey form
            // hidden every frame. After that it removes the loading indicator, sets bPlayingMovie,
            // shows the movie map, ends the wait and calls MapManage.StartingMovieSet.
            if (bStartMoviewaiting)
            {
                test2 = WL.RealTimeNow;
                TimeSpan dfTmp = test2 - test1;
                if (dfTmp.TotalMilliseconds < 200f)
                {
                    // 先轉回來，執政Map的顯示
                    g_Func.SetGOActive(MapObj, false);

                    // 連同可能存在的HotKey也要影藏起來
                    if (null != UIHandle.UI_HotKeyForm)
                    {
                        g_Func.SetGOActive(UIHandle.UI_HotKeyForm.FShowObj, false);
                    }
                }
                else
                {
                    #region 起始的做法

                    if (WL.GameManager.NowLoadingPicMgr)
                    {
                        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
                    }

                    this.bPlayingMovie = true;

                    g_Func.SetGOActive(MapObj, true);

                    this.bStartMoviewaiting = false;
                    WL.GameManager.MapManage.StartingMovieSet();

                    #endregion
                }
            }
            else
            {
                // Checked first so an End state left by the previous frame is handled before
                // anything is drawn.
                UpdateEndMovieReturn();

                if (this.bPlayingMovie)
                {
                    // InfoUpdate runs before MovieObjShow so positions drawn this frame already
                    // include this frame's step.
                    if (this.FMovieState == E_MovieState.DebugPlaying ||
                        this.FMovieState == E_MovieState.OnEvent ||
                        this.FMovieState == E_MovieState.OnEvent2
                        )
                    {
                        // Disable & Enable区间分开与调整！
                        this.InfoUpdate();
                        this.MovieObjShow();

                        AdjForm();
                    }
                }
            }
        }

        private void AdjForm()
        {
            // Uses the field so no camera search is started here. The form root and the color
            // overlay are moved to the camera's world position so they stay on screen while the
            // camera moves.
            if (!m_GoCamera) return;

            if (null != UIRoot_Form) UIRoot_Form.transform.position = GoCamera.transform.position;

            if (null != ColorEffect) ColorEffect.transform.position = GoCamera.transform.position;
        }
        
        private void MovieObjShow()
        {
            // 这边的流程改为动界面和人物部分的描绘
            // 需要这些人物事迹与动画实迹

            if (!m_GoCamera) return;
            
            // Nothing is drawn until the camera is cached, or while a map background has no
            // current ground.
            if ( null==MovieMap || (null==MovieMap.CurrentGround && go_Movie.IsUseMap)  )
                return;


            
            // Camera target is the ground position plus shake. On a map it is capped at width-400
            // and height-300; width 2000 and X 1800 give 1600. It is then kept at least 400 in x
            // and at most -300 in y, so at those edges the shake offsets have no effect.
            float vTempCameraX = bg.X + QuakeTempX;
            float vTempCameraY = -(bg.Y + QuakeTempY);

            {
                if (go_Movie.IsUseMap)
                {
                    if (bg.X >= MovieMap.CurrentGround.iMapWidth - 400)
                    {
                        vTempCameraX = MovieMap.CurrentGround.iMapWidth - 400 + QuakeTempX;
                    }

                    if (bg.Y >= MovieMap.CurrentGround.iMapHeight - 300)
                    {
                        vTempCameraY = -(MovieMap.CurrentGround.iMapHeight - 300 + QuakeTempY);
                    }
                }
            }

            if (vTempCameraX <= 400)
            {
                vTempCameraX = 400;
            }

            if (vTempCameraY >= -300)
            {
                vTempCameraY = -300;
            }

            GoCamera.transform.localPosition = new Vector3(vTempCameraX, vTempCameraY, 0);

            
            // The camera manager checks first, then the map refreshes: a map background refreshes
            // fully, and the movie's own ground passes true.
            MovieMap.CameraManager.DoUpdateCheckRC();

            if (null != MovieMap)
            {
                if (go_Movie.IsUseMap)
                {
                    MovieMap.RefreshMap(false);
                }
                else
                {
                    // 只更新猶在描繪的
                    MovieMap.RefreshMap(true);
                }
            }

            if (go_Movie.IsShowJRPMovie && null != CGSprite)
            {
                CGSprite.transform.parent.localPosition = GoCamera.transform.localPosition;
            }

            // The player role is moved every frame, even outside its time window; InfoUpdate hides
            // it there.
            Role.transform.localPosition = new Vector3(pactor.X, -pactor.Y, 0);
            for (int i = 1; i <= npc_count; i++)
            {
                // An NPC is drawn while now_point lies in start_point+1 to start_point+total_step.
                // With start 3 and 2 steps it is drawn at points 4 and 5, one point later than
                // InfoUpdate's window of 3 to 5.
                if (nactor[i].start_point + 1 <= now_point && nactor[i].start_point + nactor[i].total_step + 1 > now_point)
                {
                    int pmu = -nactor[i].Y;
                    // In a bath movie only bath pictures are positioned here, so other NPC
                    // displays are left where they are.
                    if (go_Movie.isShowBath)
                    {
                        if (BathPics[i])
                        {
                            g_Func.SetGOActive(BathPics[i], true);
                            BathPics[i].transform.localPosition = new Vector3(nactor[i].X, pmu, 0);
                        }
                    }
                    else
                    {
                        if (FNpcShow[i] && FNpcShow[i] is CNpcAction)
                        {
                            CNpcAction tmpNPC = FNpcShow[i] as CNpcAction;
                            // mode = 0: 小體怪
                            // mode = 1: 大體怪

                            if (tmpNPC.IsHuge > 0)
                            {
                                // Huge NPCs are lifted by a fixed amount that depends on their
                                // picture size.
                                if (tmpNPC.JmaSize == Game.Type.Role.E_JmaPicSize._99)
                                {
                                    pmu -= 63;
                                }
                                else if (tmpNPC.JmaSize == Game.Type.Role.E_JmaPicSize._256)
                                {
                                    pmu -= 57;
                                }
                            }
                        }

                        if (FNpcShow[i])
                        {
                            FNpcShow[i].transform.localPosition = new Vector3(nactor[i].X, pmu, 0);
                        }
                    }
                }
            }

            for (int i = 1; i <= picture_count; i++)
            {
                // Uses the same window as the NPCs. Pictures with LoopTime 0 are skipped, which
                // keeps a finished animation hidden.
                if (pic[i].start_point + 1 <= now_point && pic[i].start_point + pic[i].total_step + 1 > now_point)
                {
                    if (pic[i].LoopTime != 0)
                    {
                        if (null == MoviePics[i].atlas)
                        {
                            // Retries the light atlas lookup only for slots without a pending
                            // download, and sizes the sprite from the light table once found.
                            if (!LightAtlasDownloading[i])
                            {
                                MoviePics[i].atlas = WL.GameManager.AtlasManager.GetAtlas_FightLight(LightNameAtlasIdx[i]);
                            }
                            if (null != MoviePics[i].atlas)
                            {
                                MoviePics[i].MakePixelPerfect();

                                rLightInfo tLightInfo = DataMgrs.LightTable.GetOneLightInfo(LightNameAtlasIdx[i]);
                                if (!string.IsNullOrEmpty(tLightInfo.Name))
                                {
                                    int iTotalHeight = tLightInfo.Height;
                                    int iTotalLinesCount = tLightInfo.Num;
                                    int iPerLinesHeight = iTotalHeight / iTotalLinesCount;

                                    MoviePics[i].width = tLightInfo.Width;
                                    MoviePics[i].height = iPerLinesHeight;
                                }
                            }
                        }

                        g_Func.SetGOActive(MoviePics[i].gameObject, true);

                        // change picture index
                        if (pic[i].desXY[pic[i].now_step].RI == 0)
                        {
                            if (pic[i].LoopTime > 0)
                            {
                                if (pic[i].IsOverTime(pic[i].fq)) //fps
                                {
                                    pic[i].pic_step++;
                                }

                                if (pic[i].pic_step > pic[i].h*pic[i].w)
                                {
                                    pic[i].pic_step = 1;
                                    pic[i].LoopTime--;
                                    if (pic[i].LoopTime == 0)
                                    {
                                        g_Func.SetGOActive(MoviePics[i].gameObject, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            pic[i].pic_step = pic[i].desXY[pic[i].now_step].RI;
                        }

                        MoviePicPanels[i].transform.localPosition = new Vector3((float) pic[i].X, -((float) pic[i].Y), 0);
                        // Recomputes the depth of every picture, not only this one, after each
                        // move.
                        UpdatePicDepth();

                        // Frame numbers are padded to two digits: frame 7 of "S5L" is "S5L-07".
                        MoviePics[i].spriteName = string.Format("{0}-{1:D2}", pic[i].Name.ToString(), pic[i].pic_step);
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            // EffiacyA
            if (!IsShowBG)
            {
                // IsShowBG false means an effect asked to hide the background this frame.
                DoCloseBgAndElm(true);
            }
            else
            {
                DoCloseBgAndElm(false);
            }

            // EffiacyB ~ Rain and other
            SceneEffectShow(SceneEffect);
        }

        private void SceneEffectShow(E_SceneEffect WhitchEff)
        {
            // Only black, RED and selfcolor show the overlay; every other value hides it, because
            // the last line applies bUIEffect. black sets only the color and keeps whatever sprite
            // was set before.
            bool bUIEffect = false;

            switch (WhitchEff)
            {
                case E_SceneEffect.None:
                    break;
                case E_SceneEffect.Leaf:
                    break;
                case E_SceneEffect.Leaf2:
                    break;
                case E_SceneEffect.Snow:
                    break;
                case E_SceneEffect.black:
                    bUIEffect = true;
                    ColorEffect.color = new Color(0.49019608f, 0.49019608f, 0.49019608f, 0.6862745f);
                    break;
                case E_SceneEffect.bubble:
                    break;
                case E_SceneEffect.Rain:
                    break;
                case E_SceneEffect.Dark:
                    break;
                case E_SceneEffect.Star:
                    break;
                case E_SceneEffect.RED:
                    bUIEffect = true;
                    if (ColorEffect.spriteName != C_ColorRed)
                    {
                        ColorEffect.spriteName = C_ColorRed;
                    }

                    ColorEffect.color = new Color(0.98039216f, 0.49019608f, 0.49019608f, 0.49019608f);
                    break;
                case E_SceneEffect.selfcolor:
                    bUIEffect = true;
                    // The point is clamped to 0..total_point before indexing the per-point colors.
                    // Each channel is divided by 255, so a stored 255 becomes 1.0.
                    int ijk = Mathf.Min(total_point, Mathf.Max( 0 , now_point) );
                    if (ColorEffect.spriteName != C_ColorWhite)
                    {
                        ColorEffect.spriteName = C_ColorWhite;
                    }
                    ColorEffect.color = new Color(
                        (Efficacy.ColorR[ijk]/255.0f), (Efficacy.ColorG[ijk]/255.0f), (Efficacy.ColorB[ijk]/255.0f),
                        (Efficacy.ColorA[ijk]/255.0f));
                    break;
                case E_SceneEffect.steam:
                    break;
                case E_SceneEffect.Ribbon:
                    break;
                default:
                    break;
            }

            g_Func.SetGOActive(ColorEffect.gameObject, bUIEffect);
        }

        private void UpdateEndMovieReturn()
        {
            // Runs once per movie end: only when playing has stopped and the state is End. It sets
            // the state to None first, restores width fitting, the normal map and its camera, the
            // main form and the hotkey form, then resets all movie data.
            if (this.bPlayingMovie) return;

            if (this.FMovieState != E_MovieState.End) return;

            FMovieState = E_MovieState.None;

            //Adj3 MapSource
            if (null != Roott)
            {
                Roott.fitWidth = true;
            }

            //Adj4 StaticItem back
            if (null != EventMapObj)
            {
                g_Func.SetGOActive(EventMapObj, true);

                CMap tmpMapScript = EventMapObj.GetComponent<CMap>();
                if (null != tmpMapScript)
                {
                    tmpMapScript.AdjCamera(true);
                }
            }


            //Adj5 Hide
            if (null != Game.Logic.UIHandle.MainForm)
            {
                Game.Logic.UIHandle.MainForm.Appear();
            }

            if (null != UIHandle.UI_HotKeyForm)
            {
                g_Func.SetGOActive(UIHandle.UI_HotKeyForm.FShowObj, true);
            }

            this.ResetMovieState();
        }

        private void InfoUpdate()
        {
            // Advances the timeline. all_step starts at 1 for the cruise timer and gains one per
            // item inside its window; old_step gains one per item at its destination and one when
            // the cruise time for this point has elapsed. When they match, every active item moves
            // to its next step and now_point increases.
            int ijk, ijk2;
            int old_step = 0;
            int all_step = 1;
            IsShowBG = true;

            // The movie ends once now_point passes total_point: playback stops, and a playing
            // state becomes End for UpdateEndMovieReturn.
            if (now_point > total_point)
            {
                this.bPlayingMovie = false;

                if (this.FMovieState == E_MovieState.OnEvent2 ||
                    this.FMovieState == E_MovieState.OnEvent ||
                    this.FMovieState == E_MovieState.DebugPlaying)
                {
                    FMovieState = E_MovieState.End;
                }

                return;
            }

            // Effect channels update every frame while set, including frames the timeline is
            // paused.
            if (IsEfficacy1)
            {
                Eff1Update();
            }

            if (IsEfficacy2)
            {
                Eff2Update();
            }

            if (IsEfficacy3)
            {
                Eff3Update();
            }

            if (IsTalking)
            {
                // While the talk at this point is within its time, only visible pictures animate
                // and the frame ends. After that the movie waits while the talk form is active,
                // then clears IsTalking and marks the talk over so it is not shown again. Either
                // way this frame does no other work.
                for (int i = 1; i <= talk_count; i++)
                {
                    if (now_point == talk[i].point)
                    {
                        if (!talk[i].IsOverTime(talk[i].time))
                        {
                            for (int j = 1; j <= picture_count; j++)
                            {
                                if (MoviePics[j].gameObject.activeSelf)
                                {
                                    if (pic[j].IsOverTime(pic[j].fq)) //fps
                                    {
                                        pic[j].pic_step++;
                                    }
                                    if (pic[j].pic_step > pic[j].h*pic[j].w)
                                    {
                                        pic[j].pic_step = 1;
                                    }

                                    MoviePics[j].spriteName = string.Format("{0}-{1:D2}", pic[j].Name.ToString(), pic[j].pic_step);
                                }
                            }
                            return;
                        }
                        else
                        {
                            if (null != talkform)
                            {
                                if (talkform.activeSelf)
                                {
                                    return;
                                }
                                else
                                {
                                    IsTalking = false;
                                    talk[i].IsOver = true;
                                }
                            }
                            else
                            {
                                IsTalking = false;
                                talk[i].IsOver = true;
                            }
                        }
                    }
                }
                return;
            }
            if (ground_count > 0)
            {
                ijk = bg.start_point;
                ijk2 = bg.start_point + bg.total_step;
                if (now_point >= ijk && now_point <= ijk2)
                {
                    all_step += 1;
                }
                // At the ground's start point its destination becomes entry 1.
                if (now_point == bg.start_point)
                {
                    bg.desX = bg.desXY[1].x;
                    bg.desY = bg.desXY[1].y;
                }
            }
            if (player_count > 0)
            {
                ijk = pactor.start_point;
                ijk2 = pactor.start_point + pactor.total_step;
                if (now_point >= ijk && now_point <= ijk2)
                {
                    all_step += 1;
                }
            }
            if (npc_count > 0)
            {
                for (int i = 1; i <= npc_count; i++)
                {
                    ijk = nactor[i].start_point;
                    ijk2 = nactor[i].start_point + nactor[i].total_step;
                    if (now_point >= ijk && now_point <= ijk2)
                    {
                        all_step++;
                    }
                }
            }
            if (picture_count > 0)
            {
                for (var i = 1; i <= picture_count; i++)
                {
                    ijk = pic[i].start_point;
                    ijk2 = pic[i].start_point + pic[i].total_step;
                    if (now_point >= ijk && now_point <= ijk2)
                    {
                        all_step += 1;
                    }
                }
            }
            if (ground_count > 0)
            {
                ijk = bg.start_point;
                ijk2 = bg.start_point + bg.total_step;
                if (now_point >= ijk && now_point <= ijk2)
                {
                    // After GetPosition, the ground counts as arrived when its position equals its
                    // destination and its step is still in range.
                    bg.GetPosition();
                    if (bg.X == bg.desX && bg.Y == bg.desY && bg.now_step <= bg.total_step)
                    {
                        bg.desXY[bg.now_step].arrive = true;
                        old_step++;
                    }
                }
            }
            if (player_count > 0)
            {
                ijk = pactor.start_point;
                ijk2 = pactor.start_point + pactor.total_step;
                if (now_point >= ijk && now_point <= ijk2)
                {
                    if (null != Role)
                    {
                        // The role is shown inside its window and hidden outside it.
                        g_Func.SetGOActive(Role.gameObject, true);
                    }

                    pactor.GetPosition();
                    // Direction comes from Direction2 with the current and target positions. When
                    // that is the sNoDefined sentinel, the current step's scripted direction is
                    // used.
                    pactor.direction = pactor.Direction2(pactor.X, pactor.Y, pactor.desX, pactor.desY, pactor.direction);
                    if (pactor.direction == RRole_Tcoordinates.sNoDefined.direction)
                    {
                        pactor.direction = pactor.desXY[pactor.now_step].direction;
                    }

                    // The role is only updated when direction or pose changed since the last call.
                    if (pactor.Lastdirection != pactor.direction || pactor.LastPose_Kind != pactor.Pose_Kind)
                    {
                        if (null != Role)
                        {
                            Role.SetShowDirection(pactor.direction);
                            Role.SetPose((E_Pose) pactor.Pose_Kind);
                        }

                        pactor.Lastdirection = pactor.direction;
                        pactor.LastPose_Kind = pactor.Pose_Kind;
                    }
                    
                    // On arrival the step is marked done, and a walking pose becomes standing so
                    // the role stops animating.
                    if (pactor.X == pactor.desX && pactor.Y == pactor.desY && pactor.now_step <= pactor.total_step)
                    {
                        pactor.desXY[pactor.now_step].arrive = true;
                        pactor.arrive = true;
                        pactor.Hum.Arrive = true;

                        if (pactor.Pose_Kind == (byte) E_Pose.Walk)
                        {
                            pactor.Pose_Kind = (byte) E_Pose.Stand;
                            pactor.Hum.Pose_Kind = (E_Pose) pactor.Pose_Kind;
                            if (null != Role)
                            {
                                Role.SetShowDirection(pactor.direction);
                                Role.SetPose((E_Pose) pactor.Pose_Kind);
                            }

                            pactor.Lastdirection = pactor.direction;
                            pactor.LastPose_Kind = pactor.Pose_Kind;
                        }
                        old_step++;
                    }
                }
                else
                {
                    g_Func.SetGOActive(Role, false);
                }
            }
            
            if (npc_count > 0)
            {
                for (int i = 1; i <= npc_count; i++)
                {
                    ijk = nactor[i].start_point;
                    ijk2 = nactor[i].start_point + nactor[i].total_step;
                    if (now_point >= ijk && now_point <= ijk2)
                    {
                        // The display is switched on when its window starts, and CNpcAction
                        // displays also recheck their body sprite then.
                        if (FNpcShow[i] && !FNpcShow[i].isActiveAndEnabled)
                        {
                            g_Func.SetGOActive(FNpcShow[i], true);

                            if (FNpcShow[i] is CNpcAction)
                            {
                                CNpcAction tmp = FNpcShow[i] as CNpcAction;
                                tmp.ManualCheckBodySprite();
                            }
                        }

                        nactor[i].GetPosition();
                        nactor[i].direction = nactor[i].Direction2(nactor[i].X, nactor[i].Y, nactor[i].desX, nactor[i].desY, nactor[i].direction);
                        if (nactor[i].direction == RRole_Tcoordinates.sNoDefined.direction)
                        {
                            nactor[i].direction = nactor[i].desXY[nactor[i].now_step].direction;
                        }

                        if (nactor[i].Lastdirection != nactor[i].direction || nactor[i].LastPose_Kind != nactor[i].Pose_Kind)//monster direction判定
                        {
                            if (null != FNpcShow[i])
                            {
                                FNpcShow[i].SetShowDirection(nactor[i].direction);
                                FNpcShow[i].SetPose((E_Pose) nactor[i].Pose_Kind);
                            }
                            
                            nactor[i].Lastdirection = nactor[i].direction;
                            nactor[i].LastPose_Kind = nactor[i].Pose_Kind;
                        }


                        if (nactor[i].X == nactor[i].desX && nactor[i].Y == nactor[i].desY &&
                            nactor[i].now_step <= nactor[i].total_step)
                        {
                            nactor[i].desXY[nactor[i].now_step].arrive = true;
                            nactor[i].arrive = true;
                            nactor[i].Hum.Arrive = true;

                            if (nactor[i].Pose_Kind == (byte) E_Pose.Walk)
                            {
                                nactor[i].Pose_Kind = (byte) E_Pose.Stand;
                                nactor[i].Hum.Pose_Kind = (E_Pose) nactor[i].Pose_Kind;

                                if (null != FNpcShow[i])
                                {
                                    FNpcShow[i].SetShowDirection(nactor[i].direction);
                                    FNpcShow[i].SetPose((E_Pose) nactor[i].Pose_Kind);
                                }
                                
                                nactor[i].Lastdirection = nactor[i].direction;
                                nactor[i].LastPose_Kind = nactor[i].Pose_Kind;
                            }
                            old_step++;
                        }
                    }
                    else
                    {
                        g_Func.SetGOActive(FNpcShow[i], false);
                    }
                }
            }
            
            if (picture_count > 0)
            {
                for (int i = 1; i <= picture_count; i++)
                {
                    ijk = pic[i].start_point;
                    ijk2 = pic[i].start_point + pic[i].total_step;
                    if (now_point >= ijk && now_point <= ijk2)
                    {
                        g_Func.SetGOActive(MoviePics[i].gameObject, true);

                        pic[i].GetPosition();

                        if (pic[i].X == pic[i].desX && pic[i].Y == pic[i].desY && pic[i].now_step <= pic[i].total_step)
                        {
                            pic[i].desXY[pic[i].now_step].arrive = true;
                            old_step++;
                        }
                    }
                    else
                    {
                        g_Func.SetGOActive(MoviePics[i].gameObject, false);
                    }
                }
            }
            // The cruise table gives a minimum time for each point; its arrival counts as one more
            // finished item.
            if (crunode.IsOverTime(crunode.time[now_point]))
            {
                old_step++;
            }
            if (all_step == old_step)
            {
                // A talk scheduled at this point and not yet over is shown under the role's
                // parent, and the timeline waits for it before any step advances.
                if (talk_count > 0)
                {
                    for (int i = 1; i <= talk_count; i++)
                    {
                        if (now_point == talk[i].point)
                        {
                            if (!IsTalking && !talk[i].IsOver)
                            {
                                talk[i].Show(Role.transform.parent);

                                IsTalking = true;

                                return;
                            }
                            continue;
                        }
                    }
                }

                if (ground_count > 0)
                {
                    if (now_point >= bg.start_point && now_point <= bg.start_point + bg.total_step)
                    {
                        // Ground steps advance without a bound check; the new destination and
                        // speed come from the next entry.
                        bg.now_step++;

                        bg.desX = bg.desXY[bg.now_step].x;
                        bg.desY = bg.desXY[bg.now_step].y;
                        bg.Move_speed = bg.desXY[bg.now_step].Move_speed;
                    }
                }
                if (player_count > 0)
                {
                    if (now_point >= pactor.start_point && now_point <= pactor.start_point + pactor.total_step)
                    {
                        // A new destination is set only while now_step stays below total_step. At
                        // the last entry the player stops where it is and keeps the previous
                        // entry's RI.
                        pactor.now_step++;

                        if (pactor.now_step < pactor.total_step)
                        {
                            pactor.desX = pactor.desXY[pactor.now_step].x;
                            pactor.desY = pactor.desXY[pactor.now_step].y;
                            pactor.Move_speed = pactor.desXY[pactor.now_step].Move_speed;
                            pactor.arrive = false;
                            pactor.Hum.Arrive = false;

                            // An undefined move state inherits the previous entry's and is written
                            // back, so a run of undefined entries keeps one pose.
                            if (pactor.desXY[pactor.now_step].Move_state != RRole_Tcoordinates.sNoDefined.Move_state)
                            {
                                pactor.Pose_Kind = (byte) pactor.desXY[pactor.now_step].Move_state;
                                pactor.Hum.Pose_Kind = (E_Pose) pactor.Pose_Kind;
                            }
                            else
                            {
                                pactor.Pose_Kind = (byte) pactor.desXY[pactor.now_step - 1].Move_state;
                                pactor.desXY[pactor.now_step].Move_state = pactor.Pose_Kind;

                                pactor.Hum.Pose_Kind = (E_Pose) pactor.Pose_Kind;
                            }
                            pactor.direction = pactor.desXY[pactor.now_step].direction;

                            // An undefined direction in the entry is replaced with the previous
                            // entry's, so the fallback in the arrival check reads a defined value.
                            if (pactor.desXY[pactor.now_step].direction == RRole_Tcoordinates.sNoDefined.direction)
                            {
                                pactor.desXY[pactor.now_step].direction = pactor.desXY[pactor.now_step - 1].direction;
                            }

                            if (null != Role)
                            {
                                // A non-zero RI forces that animation frame; 0 sends 0xFF instead.
                                if (pactor.desXY[pactor.now_step].RI != 0)
                                {
                                    Role.ForceStep = (byte) pactor.desXY[pactor.now_step].RI;
                                }
                                else
                                {
                                    Role.ForceStep = (byte) 0xFF;
                                }
                            }

                                #region Play Background Music
                            // A step with MusicNo above 0 plays a sound effect. A new number plays
                            // unless the step is marked looping. The same number as the previous
                            // step plays again only when neither step loops, so numbers 3 then 3
                            // without loop play twice.
                            if (pactor.desXY[pactor.now_step].MusicNo > 0)
                            {
                                if (pactor.desXY[pactor.now_step - 1].MusicNo !=
                                    pactor.desXY[pactor.now_step].MusicNo)
                                {
                                    if (!pactor.desXY[pactor.now_step].MusicLoop)
                                    {
                                        string sMusicName = string.Empty;
                                        if (!string.IsNullOrEmpty(Movie_Sound[pactor.desXY[pactor.now_step].MusicNo]))
                                        {
                                            sMusicName = Movie_Sound[pactor.desXY[pactor.now_step].MusicNo];
                                            if (sMusicName.Length > 4)
                                            {
                                                sMusicName = sMusicName.Substring(0, sMusicName.Length - 4);
                                            }
                                        }

                                        if (!string.IsNullOrEmpty(sMusicName))
                                        {
                                            WL.PlaySEB(sMusicName);
                                        }
                                    }
                                }
                                else
                                {
                                    // 重复// 只重复连续一次
                                    if (!pactor.desXY[pactor.now_step - 1].MusicLoop)
                                    {
                                        if (!pactor.desXY[pactor.now_step].MusicLoop)
                                        {
                                            string sMusicName = string.Empty;
                                            if (!string.IsNullOrEmpty(Movie_Sound[pactor.desXY[pactor.now_step].MusicNo]))
                                            {
                                                sMusicName = Movie_Sound[pactor.desXY[pactor.now_step].MusicNo];
                                                if (sMusicName.Length > 4)
                                                {
                                                    sMusicName = sMusicName.Substring(0, sMusicName.Length - 4);
                                                }
                                            }

                                            if (!string.IsNullOrEmpty(sMusicName))
                                            {
                                                WL.PlaySEB(sMusicName);
                                            }
                                        }
                                    }
                                }
                            }

                            #endregion
                        }
                        else
                        {
                            // At or past the last entry the player stays put and copies the
                            // previous entry's RI so its frame does not change.
                            pactor.arrive = true;
                            pactor.Hum.Arrive = true;
                            pactor.desX = pactor.X;
                            pactor.desY = pactor.Y;
                            pactor.desXY[pactor.now_step].RI = pactor.desXY[pactor.now_step - 1].RI;
                        }
                    }
                }
                // NPCs advance under the same rules as the player, with ForceStep sent to their
                // display object.
                if (npc_count > 0)
                {
                    for (int i = 1; i <= npc_count; i++)
                    {
                        if (now_point >= nactor[i].start_point &&
                            now_point <= nactor[i].start_point + nactor[i].total_step)
                        {
                            nactor[i].now_step++;

                            if (nactor[i].now_step < nactor[i].total_step)
                            {
                                nactor[i].desX = nactor[i].desXY[nactor[i].now_step].x;
                                nactor[i].desY = nactor[i].desXY[nactor[i].now_step].y;
                                nactor[i].Move_speed = nactor[i].desXY[nactor[i].now_step].Move_speed;
                                nactor[i].arrive = false;
                                nactor[i].Hum.Arrive = false;

                                if (nactor[i].desXY[nactor[i].now_step].Move_state != RRole_Tcoordinates.sNoDefined.Move_state)
                                {
                                    nactor[i].Pose_Kind = (byte) nactor[i].desXY[nactor[i].now_step].Move_state;
                                    nactor[i].Hum.Pose_Kind = (E_Pose) nactor[i].Pose_Kind;
                                }
                                else
                                {
                                    nactor[i].Pose_Kind = (byte) nactor[i].desXY[nactor[i].now_step - 1].Move_state;
                                    nactor[i].desXY[nactor[i].now_step].Move_state = nactor[i].Pose_Kind;
                                    nactor[i].Hum.Pose_Kind = (E_Pose) nactor[i].Pose_Kind;
                                }
                                nactor[i].direction = nactor[i].desXY[nactor[i].now_step].direction;
                                if (nactor[i].desXY[nactor[i].now_step].direction == RRole_Tcoordinates.sNoDefined.direction)
                                {
                                    nactor[i].desXY[nactor[i].now_step].direction = nactor[i].desXY[nactor[i].now_step - 1].direction;
                                }

                                if (null != FNpcShow[i])
                                {
                                    if (nactor[i].desXY[nactor[i].now_step].RI != 0)
                                    {
                                        FNpcShow[i].ForceStep = (byte) nactor[i].desXY[nactor[i].now_step].RI;
                                    }
                                    else
                                    {
                                        FNpcShow[i].ForceStep = 0xFF; // 255
                                    }
                                }

                                #region Play Background Music
                                if (nactor[i].desXY[nactor[i].now_step].MusicNo > 0)
                                {
                                    if (nactor[i].desXY[nactor[i].now_step - 1].MusicNo !=
                                        nactor[i].desXY[nactor[i].now_step].MusicNo)
                                    {
                                        if (!nactor[i].desXY[nactor[i].now_step].MusicLoop)
                                        {
                                            string sMusicName = string.Empty;
                                            if (!string.IsNullOrEmpty(Movie_Sound[nactor[i].desXY[nactor[i].now_step].MusicNo]))
                                            {
                                                sMusicName = Movie_Sound[nactor[i].desXY[nactor[i].now_step].MusicNo];
                                                if (sMusicName.Length > 4)
                                                {
                                                    sMusicName = sMusicName.Substring(0, sMusicName.Length - 4);
                                                }
                                            }

                                            if (!string.IsNullOrEmpty(sMusicName))
                                            {
                                                WL.PlaySEB(sMusicName);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // 重复// 只重复连续一次
                                        if (!nactor[i].desXY[nactor[i].now_step - 1].MusicLoop)
                                        {
                                            if (!nactor[i].desXY[nactor[i].now_step].MusicLoop)
                                            {
                                                string sMusicName = string.Empty;
                                                if (!string.IsNullOrEmpty(Movie_Sound[nactor[i].desXY[nactor[i].now_step].MusicNo]))
                                                {
                                                    sMusicName = Movie_Sound[nactor[i].desXY[nactor[i].now_step].MusicNo];
                                                    if (sMusicName.Length > 4)
                                                    {
                                                        sMusicName = sMusicName.Substring(0, sMusicName.Length - 4);
                                                    }
                                                }
                                                
                                                if (!string.IsNullOrEmpty(sMusicName))
                                                {
                                                    WL.PlaySEB(sMusicName);
                                                }
                                            }
                                        }
                                    }

                                }

                                #endregion
                            }
                            else
                            {
                                nactor[i].arrive = true;
                                nactor[i].Hum.Arrive = true;
                                nactor[i].desX = nactor[i].X;
                                nactor[i].desY = nactor[i].Y;
                                nactor[i].desXY[nactor[i].now_step].RI = nactor[i].desXY[nactor[i].now_step - 1].RI;
                            }
                        }
                    }
                }
                if (picture_count > 0)
                {
                    for (int i = 1; i <= picture_count; i++)
                    {
                        if (now_point >= pic[i].start_point && now_point <= pic[i].start_point + pic[i].total_step)
                        {
                            // Pictures advance their step and destination without a bound check
                            // and use the same sound rules.
                            pic[i].now_step++;

                            pic[i].desX = pic[i].desXY[pic[i].now_step].x;
                            pic[i].desY = pic[i].desXY[pic[i].now_step].y;
                            pic[i].Move_speed = pic[i].desXY[pic[i].now_step].Move_speed;

                            #region Play Background Music
                            if (pic[i].desXY[pic[i].now_step].MusicNo > 0)
                            {
                                if (pic[i].desXY[pic[i].now_step - 1].MusicNo !=
                                    pic[i].desXY[pic[i].now_step].MusicNo)
                                {
                                    if (!pic[i].desXY[pic[i].now_step].MusicLoop)
                                    {
                                        string sMusicName = string.Empty;
                                        if (!string.IsNullOrEmpty(Movie_Sound[pic[i].desXY[pic[i].now_step].MusicNo]))
                                        {
                                            sMusicName = Movie_Sound[pic[i].desXY[pic[i].now_step].MusicNo];
                                            if (sMusicName.Length > 4)
                                            {
                                                sMusicName = sMusicName.Substring(0, sMusicName.Length - 4);
                                            }
                                        }
                                        
                                        if (!string.IsNullOrEmpty(sMusicName))
                                        {
                                            WL.PlaySEB(sMusicName);
                                        }
                                    }
                                }
                                else
                                {
                                    // 重复// 只重复连续一次
                                    if (!pic[i].desXY[pic[i].now_step - 1].MusicLoop)
                                    {
                                        if (!pic[i].desXY[pic[i].now_step].MusicLoop)
                                        {
                                            string sMusicName = string.Empty;
                                            if (!string.IsNullOrEmpty(Movie_Sound[pic[i].desXY[pic[i].now_step].MusicNo]))
                                            {
                                                sMusicName = Movie_Sound[pic[i].desXY[pic[i].now_step].MusicNo];
                                                if (sMusicName.Length > 4)
                                                {
                                                    sMusicName = sMusicName.Substring(0, sMusicName.Length - 4);
                                                }
                                            }
                                            
                                            if (!string.IsNullOrEmpty(sMusicName))
                                            {
                                                WL.PlaySEB(sMusicName);
                                            }
                                        }
                                    }
                                }

                            }

                            #endregion
                        }
                    }
                }
                // The new point's effect values are applied right after the increment, and only
                // while now_point is still within the movie.
                now_point += 1;

                if (now_point <= total_point)
                {
                    // Eff1 sets alpha and the overlay effect. Value 0 ends with IsEfficacy1 false,
                    // 1 only sets alpha 0, 2 sets alpha 255 and turns the flag on, and 3 to 10
                    // pick an overlay or none and clear the flag.
                    switch (Efficacy.Eff1[now_point])
                    {
                        case 0:
                            this.SceneEffect = E_SceneEffect.None;
                            IsEfficacy1 = true;
                            go_Movie.Now_alpha = 255;
                            IsEfficacy1 = false;
                            break;
                        case 1:
                            go_Movie.Now_alpha = 0;
                            break;
                        case 2:
                            go_Movie.Now_alpha = 255;
                            IsEfficacy1 = true;
                            break;
                        case 3: //leaf
                            this.SceneEffect = E_SceneEffect.Leaf;
                            IsEfficacy1 = false;
                            break;
                        case 4: //snow
                            this.SceneEffect = E_SceneEffect.Snow;
                            IsEfficacy1 = false;
                            break;
                        case 5: //rain
                            this.SceneEffect = E_SceneEffect.Rain;
                            IsEfficacy1 = false;
                            break;
                        case 6:
                            IsEfficacy1 = false;
                            break;
                        case 7: //red focus 2013/12/02
                            this.SceneEffect = E_SceneEffect.RED;
                            IsEfficacy1 = false;
                            break;
                        case 8: //black focus 2013/12/02
                            this.SceneEffect = E_SceneEffect.black;
                            IsEfficacy1 = false;
                            break;
                        case 9: //All color focus~TF~
                            this.SceneEffect = E_SceneEffect.selfcolor;
                            IsEfficacy1 = false;
                            break;
                        case 10: //steam
                            this.SceneEffect = E_SceneEffect.steam;
                            IsEfficacy1 = false;
                            break;
                    }

                    // Eff2: 0 clears the shake and turns the channel off, 1 clears it and starts
                    // the fixed cycle, 2 also sets the interval to 180, and 3 to 6 only turn the
                    // channel on.
                    switch (Efficacy.Eff2[now_point])
                    {
                        case 0:
                            QuakeTempX = 0;
                            QuakeTempY = 0;
                            IsEfficacy2 = false;
                            break;
                        case 1:
                            QuakeTempX = 0;
                            QuakeTempY = 0;
                            IsEfficacy2 = true;
                            break;
                        case 2:
                            QuakeTempX = 0;
                            QuakeTempY = 0;
                            IsEfficacy2 = true;
                            QuakeInterval = 180;
                            break;
                        case 3:
                        case 4:
                        case 5:
                        case 6: //震动1/2都不等于0的话，就=6
                            IsEfficacy2 = true;
                            break;
                    }

                    // Eff3 follows the same rules, except that value 6 turns on the channel-2 flag
                    // instead of its own.
                    switch (Efficacy.Eff3[now_point])
                    {
                        case 0:
                            QuakeTempX = 0;
                            QuakeTempY = 0;
                            IsEfficacy3 = false;
                            break;
                        case 1:
                            QuakeTempX = 0;
                            QuakeTempY = 0;
                            IsEfficacy3 = true;
                            break;
                        case 2:
                            QuakeTempX = 0;
                            QuakeTempY = 0;
                            IsEfficacy3 = true;
                            QuakeInterval = 180;
                            break;
                        case 3:
                        case 4:
                        case 5:
                            IsEfficacy3 = true;
                            break;
                        case 6:
                            IsEfficacy2 = true;
                            break;
                    }
                    {
                        // At point 1, when the first two Eff4 values are both 0, the current
                        // scene's music plays using the first seven characters of its name, which
                        // must be at least that long.
                        if (now_point == 1 && Efficacy.Eff4[0] == 0 && Efficacy.Eff4[1] == 0)
                        {
                            COneSceneData LLL;
                            DataMgrs.SceneData.FindOne(WL.InGamePlayer.SceneNum, out LLL);

                            if (null != LLL.MusicName)
                            {
                                WL.PlayBGM(LLL.MusicName.ToString().Substring(0, 7));
                            }
                        }

                        // Music No data < 0 = Not Change Music the same Background Music !!
                        if (Efficacy.Eff4[now_point] > 0)
                        {
                            // A positive Eff4 value indexes Movie_Sound; an entry of nine
                            // characters keeps its first five before PlayBGM.
                            int mucNum = Efficacy.Eff4[now_point];

                            string rMusic = string.Empty;
                            if (!string.IsNullOrEmpty(Movie_Sound[mucNum]))
                            {
                                rMusic = Movie_Sound[mucNum];
                                if (rMusic.Length > 4)
                                {
                                    rMusic = rMusic.Substring(0, rMusic.Length - 4);
                                }
                            }
                            if (!string.IsNullOrEmpty(rMusic))
                            {
                                WL.PlayBGM(rMusic);
                            }
                        }
                    }
                }

                // Timers restart at each point, so waits for the new point are measured from now.
                crunode.OverTime = WL.RealTimeNow;
                Efficacy.OverTime1 = WL.RealTimeNow;
                Efficacy.OverTime2 = WL.RealTimeNow;
                Efficacy.OverTime3 = WL.RealTimeNow;
                Efficacy.OverTime4 = WL.RealTimeNow;
            }
        }

        private void ReadOneRoleCoordidesXY(byte[] FDataBytes, ref int iPos, out RRole_Tcoordinates OneIndex)
        {
            #region PrefixUodate

            // Reads one role step: direction, position, arrival flag, speed, move state, ride, RI,
            // residual, sound number and loop flag, then two further fields, the last with size 3.
            // The player loop in ReadMovie reads the same layout inline.
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.direction, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.x, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.y, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.arrive, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.Move_speed, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.Move_state, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.ride, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.RI, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.Residual, 0, false, false);

            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.MusicNo, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.MusicLoop, 0, false, false);

            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.JkChidx, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.Yube, 3, false, false);

            #endregion
        }

        private void ReadOneGroundCoordidesXY(byte[] FDataBytes, ref int iPos, out RGround_Tcoordinates OneIndex)
        {
            #region PrefixUpdate

            // Ground and picture steps have no direction, move state, ride or residual, and their
            // last field has size 7 instead of 3.
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.x, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.y, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.arrive, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.Move_speed, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.RI, 0, false, false);

            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.MusicNo, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.MusicLoop, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.JkChidx, 0, false, false);
            gDataFunc.ReadData(FDataBytes, ref iPos, out OneIndex.Yube, 7, false, false);

            #endregion
        }

        private void CreateMapGrid()
        {
        }

        //The Part3 WorkDo:  Efficacy
        private void Eff1Update()
        {
            // Only value 0 acts, setting alpha back to 255; every other value leaves the state
            // unchanged.
            byte SwitchLifeTrick = Efficacy.Eff1[now_point];

            switch (SwitchLifeTrick)
            {
                case 0:
                    go_Movie.Now_alpha = 255;
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3://leaf
                    break;
                case 4://snow
                    break;
                case 5://rain
                    break;
                case 6:
                    break;
                case 7://red focus 2013/12/02
                    break;
                case 8://black focus 2013/12/02
                    break;
                case 9://All color
                    break;
                case 10://steam
                    break;
                default:
                    break;
            }
        }

        private void Eff2Update()
        {
            // Value 1 moves the shake one position per frame through seven offsets: (5,-5),
            // (-5,5), (5,2), (-5,-5), (0,0), (5,5), (0,-2). Value 2 steps a smaller cycle only
            // when channel 2's timer passes QuakeInterval. Value 3 hides the background for this
            // frame, and 4 to 6 change no offsets.
            if (Efficacy.Eff2[now_point] == 0)
            {
                QuakeTempX = 0;
                QuakeTempY = 0;
            }
            else if (Efficacy.Eff2[now_point] == 1)
            {
                switch (QuakeStep)
                {
                    case 0:
                        QuakeTempX = 5;
                        QuakeTempY = -5;
                        QuakeStep = 1;
                        break;
                    case 1:
                        QuakeTempX = -5;
                        QuakeTempY = 5;
                        QuakeStep = 2;
                        break;
                    case 2:
                        QuakeTempX = 5;
                        QuakeTempY = 2;
                        QuakeStep = 3;
                        break;
                    case 3:
                        QuakeTempX = -5;
                        QuakeTempY = -5;
                        QuakeStep = 4;
                        break;
                    case 4:
                        QuakeTempX = 0;
                        QuakeTempY = 0;
                        QuakeStep = 5;
                        break; //reset the position
                    case 5:
                        QuakeTempX = 5;
                        QuakeTempY = 5;
                        QuakeStep = 6;
                        break;
                    case 6:
                        QuakeTempX = 0;
                        QuakeTempY = -2;
                        QuakeStep = 0;
                        break; //reset the position
                }
            }
            else if (Efficacy.Eff2[now_point] == 2)
            {
                if (Efficacy.IsOverTime(QuakeInterval, 2))
                {
                    // Each tick shortens the wait by 8 down to 0: from 180 it reaches 4 after 22
                    // ticks and 0 after 23. Because of that floor the >= 0 branches below are
                    // always taken.
                    QuakeInterval = QuakeInterval - 8;

                    if (QuakeInterval <= 0)
                    {
                        QuakeInterval = 0;
                    }

                    switch (QuakeStep)
                    {
                        case 0:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 2;
                                QuakeTempY = -2;
                                QuakeStep = 1;
                            }
                            else
                            {
                                QuakeTempX = 5;
                                QuakeTempY = -5;
                                QuakeStep = 1;
                            }
                            break;
                        case 1:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = -2;
                                QuakeTempY = 2;
                                QuakeStep = 2;
                            }
                            else
                            {
                                QuakeTempX = -5;
                                QuakeTempY = 5;
                                QuakeStep = 2;
                            }
                            break;
                        case 2:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 3;
                                QuakeTempY = 0;
                                QuakeStep = 3;
                            }
                            else
                            {
                                QuakeTempX = 5;
                                QuakeTempY = 2;
                                QuakeStep = 3;
                            }
                            break;
                        case 3:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = -2;
                                QuakeTempY = -2;
                                QuakeStep = 4;
                            }
                            else
                            {
                                QuakeTempX = -5;
                                QuakeTempY = -5;
                                QuakeStep = 4;
                            }
                            break;
                        case 4:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 0;
                                QuakeTempY = 0;
                                QuakeStep = 5;
                            } //reset the position
                            else
                            {
                                QuakeTempX = 0;
                                QuakeTempY = 0;
                                QuakeStep = 5;
                            }
                            break;
                        case 5:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 5;
                                QuakeTempY = 5;
                                QuakeStep = 6;
                            }
                            else
                            {
                                QuakeTempX = 2;
                                QuakeTempY = 2;
                                QuakeStep = 6;
                            }
                            break;
                        case 6:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 0;
                                QuakeTempY = 0;
                                QuakeStep = 0;
                            } //reset the position
                            else
                            {
                                QuakeTempX = 0;
                                QuakeTempY = -2;
                                QuakeStep = 0;
                            }
                            break;
                    }
                }
            }
            else if (Efficacy.Eff2[now_point] == 3)
            {
                IsShowBG = false;
            }
            else if (Efficacy.Eff2[now_point] == 4)
            {
                if (Efficacy.IsOverTime(30, 2))
                {
                }
            }
            else if (Efficacy.Eff2[now_point] == 5)
            {
                if (Efficacy.IsOverTime(30, 2))
                {
                }
            }
            else if (Efficacy.Eff2[now_point] == 6)
            {
            }
        }

        private void Eff3Update()
        {
            // Same as Eff2Update but driven by channel 3 and its own timer. Both channels share
            // QuakeStep and the offsets, so when both are active the cycle advances twice in one
            // frame.
            if (Efficacy.Eff3[now_point] == 0)
            {
                QuakeTempX = 0;
                QuakeTempY = 0;
            } 
            else if (Efficacy.Eff3[now_point] == 1)
            {
                switch (QuakeStep)
                {
                    case 0:
                        QuakeTempX = 5;
                        QuakeTempY = -5;
                        QuakeStep = 1;
                        break;
                    case 1:
                        QuakeTempX = -5;
                        QuakeTempY = 5;
                        QuakeStep = 2;
                        break;
                    case 2:
                        QuakeTempX = 5;
                        QuakeTempY = 2;
                        QuakeStep = 3;
                        break;
                    case 3:
                        QuakeTempX = -5;
                        QuakeTempY = -5;
                        QuakeStep = 4;
                        break;
                    case 4:
                        QuakeTempX = 0;
                        QuakeTempY = 0;
                        QuakeStep = 5;
                        break; //reset the position
                    case 5:
                        QuakeTempX = 5;
                        QuakeTempY = 5;
                        QuakeStep = 6;
                        break;
                    case 6:
                        QuakeTempX = 0;
                        QuakeTempY = -2;
                        QuakeStep = 0;
                        break; //reset the position
                }
            }
            else if (Efficacy.Eff3[now_point] == 2)
            {
                if (Efficacy.IsOverTime(QuakeInterval, 3))
                {
                    QuakeInterval = QuakeInterval - 8;
                    if (QuakeInterval <= 0)
                    {
                        QuakeInterval = 0;
                    }

                    switch (QuakeStep)
                    {
                        case 0:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 2;
                                QuakeTempY = -2;
                                QuakeStep = 1;
                            }
                            else
                            {
                                QuakeTempX = 5;
                                QuakeTempY = -5;
                                QuakeStep = 1;
                            }
                            break;
                        case 1:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = -2;
                                QuakeTempY = 2;
                                QuakeStep = 2;
                            }
                            else
                            {
                                QuakeTempX = -5;
                                QuakeTempY = 5;
                                QuakeStep = 2;
                            }
                            break;
                        case 2:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 3;
                                QuakeTempY = 0;
                                QuakeStep = 3;
                            }
                            else
                            {
                                QuakeTempX = 5;
                                QuakeTempY = 2;
                                QuakeStep = 3;
                            }
                            break;
                        case 3:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = -2;
                                QuakeTempY = -2;
                                QuakeStep = 4;
                            }
                            else
                            {
                                QuakeTempX = -5;
                                QuakeTempY = -5;
                                QuakeStep = 4;
                            }
                            break;
                        case 4:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 0;
                                QuakeTempY = 0;
                                QuakeStep = 5;
                            } //reset the position
                            else
                            {
                                QuakeTempX = 0;
                                QuakeTempY = 0;
                                QuakeStep = 5;
                            }
                            break;
                        case 5:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 5;
                                QuakeTempY = 5;
                                QuakeStep = 6;
                            }
                            else
                            {
                                QuakeTempX = 2;
                                QuakeTempY = 2;
                                QuakeStep = 6;
                            }
                            break;
                        case 6:
                            if (QuakeInterval >= 0)
                            {
                                QuakeTempX = 0;
                                QuakeTempY = 0;
                                QuakeStep = 0;
                            } //reset the position
                            else
                            {
                                QuakeTempX = 0;
                                QuakeTempY = -2;
                                QuakeStep = 0;
                            }
                            break;
                    }
                }
            }
            else if (Efficacy.Eff3[now_point] == 3)
            {
                IsShowBG = false;
            }
            else if (Efficacy.Eff3[now_point] == 4)
            {
                if (Efficacy.IsOverTime(30, 3))
                {
                }
            }
            else if (Efficacy.Eff3[now_point] == 5)
            {
                if (Efficacy.IsOverTime(30, 3))
                {
                }
            }
            else if (Efficacy.Eff3[now_point] == 6)
            {
                if (Efficacy.IsOverTime(30, 3))
                {
                }
            }
        }

        #region NGUI Convert Format

        private void UpdatePicDepth()
        {
            for (int i = 1; i <= picture_count; i++)
            {
                // Depth is the negated panel y plus the picture's offset plus the CG panel depth,
                // so pictures lower on screen draw on top. A panel at y -250 with offset 10 and CG
                // depth 5 gets 265; it is written only when it changes.
                int iTmpDepth = -(int)MoviePicPanels[i].transform.localPosition.y + pic[i].DexY + CGDepth;
                if (iTmpDepth != MoviePicPanels[i].depth)
                {
                    MoviePicPanels[i].depth = iTmpDepth;
                }
            }
        }
        #endregion

        private void DoCloseBgAndElm(bool bClose)
        {
            // Hiding turns off the ground before the movie elements, and showing turns on the
            // elements before the ground.
            if (bClose)
            {
                if (null != Ground)
                {
                    Ground.SetActive(false);
                }
                if (null != MovieMap)
                {
                    MovieMap.DoSetActiveMovieElm(false);
                }
            }
            else
            {
                if (null != MovieMap)
                {
                    MovieMap.DoSetActiveMovieElm(true);
                }
                if (null != Ground)
                {
                    Ground.SetActive(true);
                }
            }
        }

        #region NPC Function

            #region NPC_Child: Head Sprite Numbering Calculate
            private ushort GetBathSprNum(byte bySex, byte byHeadSty)
            {
                // Bath atlas number from sex 1 to 4 plus head style: sex 3 with head style 7 gives
                // 4627. Any other sex gives 0. With a byte head style the largest result is 5875,
                // which fits a ushort.
                switch (bySex)
                {
                    case 1:
                        return (ushort)(2620 + byHeadSty);

                    case 2:
                        return (ushort)(3620 + byHeadSty);

                    case 3:
                        return (ushort)(4620 + byHeadSty);

                    case 4:
                        return (ushort)(5620 + byHeadSty);

                    default:
                        return 0;
                }
            }
            #endregion

        #endregion

        #endregion

        #endregion

        #region OtherFunctional

        #region Reset Environment

        public void ResetMovieState()
        {
            #region Data

            #region other

            // Returns every field to its idle value, drops all cached scene objects so the next
            // movie finds them again, destroys the actors and the movie map root, and puts the
            // form root back where it was.
            FDataBytes = null;
            m_iDataSize = 0; // update the datasize while reading a file

            FTargetSty = string.Empty;
            FCurrentSty = string.Empty;

            #endregion

            #region Player parameter
            now_point = 0;
            total_point = 0;
            bStartMoviewaiting = false;
            bPlayingMovie = false;
            FMovieState = E_MovieState.None;
            #endregion

            #region object count

            player_count = 0;
            npc_count = 0;
            picture_count = 0;
            ground_count = 0;
            talk_count = 0;

            #endregion

            #region intermedate status

            IsTalking = false;
            IsEfficacy1 = false;
            IsEfficacy2 = false;
            IsEfficacy3 = false;
            #endregion

            #region self Parameter

            // Dropping the cached CMap makes MovieMap look it up again and mark it as the movie
            // map once more.
            m_cMyMap = null;
            
            #endregion

            #region (move-objs)

            m_EmoSample = null;
            m_BathPicSample = null;
            m_ColorEffect = null;
            m_CG = null;
            m_GrayBG = null;
            MoviePics = null;
            MoviePicPanels = null;
            BathPics = null;

            Ary_bShowBathPics = null;
            Ary_uBathAtlasNum = null;
            LightNameAtlasIdx = null;
            LightAtlasDownloading = null;

            m_UIRoot_Form = null;
            m_UIRoot_Root = null;
            // Cleared through the field, not the GoCamera setter, so the camera's recorded
            // position is not restored here.
            m_GoCamera = null;
            m_talkform = null;
            #endregion

            #region  this Class NOT delay to release SlowDown Pattern Process~~!!

            Role = null;
            FNpcShow = null;

            #endregion

            #region Test Async flag
            // These end as null rather than empty. The comparisons in CallPlayMovie and
            // AfterDownloadReadSty use string.Equals and IsNullOrEmpty, which accept null.
            FTargetSty = null;
            FCurrentSty = null;
            #endregion

            #endregion

            #region  this Class Delay to release SlowDown Pattern Process~~!!
            bg = new CTft_Ground();//Ground status

            // The player actor is destroyed, so the next ReadMovie creates a fresh one.
            g_Func.DestroyAndGC(pactor);
            pactor = null;

            if( null!=nactor )
            {
                for (int i = 0; i < nactor.Length; i++)
                {
                    g_Func.DestroyAndGC( nactor[i] );
                }
            }
            nactor = null;

            pic = null;
            talk = null;

            // Empty cruise and effect objects take the place of the old ones until the next file
            // is parsed.
            crunode = new CTft_Crunode();//Cruise pic's status
            Efficacy = new CTft_Efficacy();
            #endregion

            #region Form Return

            if ( null != UIRoot_Form )
            {
                UIRoot_Form.transform.position = V_OriFormPos;
            }


            if (null != m_objMainShowMap)
            {
                // The root is passed to DestroyAndGC, but the field itself keeps its reference.
                // MapObj's null test uses Unity's equality, which reports a destroyed object as
                // null, so a destroyed root is rebuilt on next access.
                g_Func.DestroyAndGC(m_objMainShowMap);
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
