/*
 * Runs the layered fight background. Start gathers up to three layer sprites and a fallback
 * DefaultBG, then shows the background for the current fight scene. SetBG looks up scene data,
 * applies cached atlases straight away and queues downloads for the rest; m_DownloadAtlas maps
 * each pending download to its layer until AfterAtlasDownloadDo or a failure resolves it. Update
 * eases sprite colours toward the target from SetBGColor and parallax-scrolls layers 2 and 3 with
 * the fight camera. A downloaded background prefab can take over the layer slots, and ClearStream
 * frees recorded streams once no fight is running.
 */
using System;
using Object = UnityEngine.Object;

namespace Hotfix
{
    public class CFightBGManager : UnityEngine.MonoBehaviour
    {
        private const int C_LayerNum = 3;
        private const string C_LayerName = "Layer";
        private const float C_YPos = 47f;
        private const float C_BaseYShift = 466;
        private const float C_BaseHeight = 366f;
        private const float C_BaseYPos = 56f;
        private const float C_BaseYShift2 = 106;
        private const float C_BaseHeight2 = 458f;
        private const float C_BaseYPos2 = 417f;
        private const float C_BaseYShift3 = 276;
        private const float C_BaseHeight3 = 832f;
        private const float C_BaseYPos3 = 506f;
        private const float C_MoveSpeed = 1.5f;
        private const float C_59131SpecialPos = -96;
        private const float C_59071SpecialPos = 0f;
        private const float C_Layer2ShiftRate = 2.0f;
        private const float C_Layer3ShiftRate = 1.4f;
        private const int C_AddLayer1Height = 175;
        private const float C_DownloadBGYShift = -25;
        private const ushort C_DefaultBGID = 59050;
        /// <summary>
        /// Assigned in Start, so it points at the most recently started instance.
        /// </summary>
        public static CFightBGManager Instance;

        /// <summary>
        /// Sized C_LayerNum + 1 so that layers use indices 1 to 3, matching the children Layer1 to
        /// Layer3; index 0 stays empty.
        /// </summary>
        private UnityEngine.GameObject[] m_LayerObjList;
        /// <summary>
        /// Atlas names whose layer 2 takes a fixed Y instead of the computed one.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, float> m_MapYOffset = new System.Collections.Generic.Dictionary<string, float>();
        private UnityEngine.GameObject m_DefaultBG;
        private Game.Data.COneSceneData m_CurrentSceneData;
        private bool m_bNeedUpdateColor = false;
        private UnityEngine.Color m_CurrentUseColor = UnityEngine.Color.white;
        /// <summary>
        /// Pending atlas download name mapped to its layer index; an entry is removed on success,
        /// on failure or by ClearAllDownload.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> m_DownloadAtlas = new System.Collections.Generic.Dictionary<string, int>();
        /// <summary>
        /// The sprites the colour lerp in Update tints.
        /// </summary>
        private System.Collections.Generic.List<UISprite> m_SpriteList = new System.Collections.Generic.List<UISprite>();
        private UnityEngine.GameObject m_DownloadBG;
        private string m_strDownloadBGName;
        /// <summary>
        /// Every requested atlas stream name, without duplicates; it is static, so the list
        /// outlives instances until ClearStream frees it.
        /// </summary>
        public static System.Collections.Generic.List<string> DownloadList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Frees each recorded stream and empties the list, but returns early with the list intact
        /// during a fight, without a stream manager, or when the list is empty.
        /// </summary>
        public static void ClearStream()
        {
            if (WL.IsFighting)
            {
                return;
            }

            if (WL.GameManager.StreamManager == null)
            {
                return;
            }

            if (DownloadList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < DownloadList.Count; ++i)
            {
                WL.GameManager.StreamManager.FreeDownloadedStream(DownloadList[i]);
            }

            DownloadList.Clear();
        }

        // Use this for initialization
        private void Start()
        {
            Instance = this;
            // The keys become "Atlas_Scene_" followed by the number, matching the atlas.name
            // tested in SetBGLayer.
            m_MapYOffset.Add("Atlas_Scene_" + (ushort)59131, C_59131SpecialPos);
            m_MapYOffset.Add("Atlas_Scene_" + (ushort)59071, C_59071SpecialPos);

            m_LayerObjList = new UnityEngine.GameObject[C_LayerNum + 1];
            for (int i = 1; i <= C_LayerNum; ++i)
            {
                var childObj = gameObject.transform.FindChild(C_LayerName + i);
                if (childObj != null)
                {
                    m_LayerObjList[i] = childObj.gameObject;
                  
                    UISprite widget=m_LayerObjList[i].GetComponent<UISprite>();
                    if (widget != null)
                    {
                        m_SpriteList.Add(widget);
                    }

                    // Each layer starts hidden, and SetBGLayer activates it once an atlas is
                    // assigned.
                    m_LayerObjList[i].SetActive(false);
                }
            }
            var defaultBG = gameObject.transform.FindChild("DefaultBG");
            if (defaultBG != null)
            {
                m_DefaultBG = defaultBG.gameObject;
                UISprite widget=m_DefaultBG.GetComponent<UISprite>();
                if (widget != null)
                {
                    m_SpriteList.Add(widget);
                }
            }
            if (WL.GameManager != null && WL.GameManager.FightManage != null)
            {
                // The current fight scene is applied only if the fight manager already exists.
                SetBG(WL.GameManager.FightManage.CurrentSceneID);
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (m_bNeedUpdateColor)
            {
                // The flag is cleared and set again while any sprite still differs, so the lerp
                // runs across frames until the equality test matches. Each step covers 20% of the
                // remaining gap: a channel going from 1.0 to 0 reads 0.8, then 0.64, then 0.512.
                m_bNeedUpdateColor = false;
                for (int i = 0; i < m_SpriteList.Count; ++i)
                {
                    // Destroyed sprites fail Unity's bool conversion and are skipped.
                    if (m_SpriteList[i] && m_SpriteList[i].color != m_CurrentUseColor)
                    {
                        m_SpriteList[i].color = UnityEngine.Color.Lerp(m_SpriteList[i].color, m_CurrentUseColor, 0.2f);
                        m_bNeedUpdateColor = true;
                    }
                }
            }

            // Parallax: layer 2 follows half the camera X and layer 3 the camera X divided by 1.4,
            // so camera x 140 gives 70 and 100. Layer 1 does not move.
            if (CFightUI.Instance != null && CFightUI.Instance.FightCamera != null)
            {
                if (m_LayerObjList[2] != null)
                {
                    m_LayerObjList[2].transform.localPosition = new UnityEngine.Vector3(CFightUI.Instance.FightCamera.transform.localPosition.x / 2, m_LayerObjList[2].transform.localPosition.y, m_LayerObjList[2].transform.localPosition.z);
                }
                if (m_LayerObjList[3] != null)
                {
                    m_LayerObjList[3].transform.localPosition = new UnityEngine.Vector3(CFightUI.Instance.FightCamera.transform.localPosition.x / C_Layer3ShiftRate, m_LayerObjList[3].transform.localPosition.y, m_LayerObjList[3].transform.localPosition.z);
                }
            }
        }

        public void SetBG(ushort wMapID)
        {
            Game.Data.CSceneDataManager.Instance.FindOne(wMapID, out m_CurrentSceneData);
            // ID 0 means the lookup failed, so the default scene is tried. If that also fails, the
            // layers stay unchanged.
            if (m_CurrentSceneData.ID == 0)
            {
                Game.Data.CSceneDataManager.Instance.FindOne(C_DefaultBGID, out m_CurrentSceneData);
            }
            if (m_CurrentSceneData.ID != 0)
            {
                // Cancels atlas downloads left over from a previous scene before queuing new ones.
                ClearAllDownload();

                // The loop starts at 1, so each LayerId index is the layer index.
                for (int i = 1; i < m_CurrentSceneData.LayerId.Length; ++i)
                {

                    // A zero layer ID hides the layer and fetches no atlas for it.
                    if (m_CurrentSceneData.LayerId[i] == 0)
                    {
                        m_LayerObjList[i].SetActive(false);
                        continue;
                    }
                    UIAtlas atlas = WL.GameManager.AtlasManager.GetFightBackground(m_CurrentSceneData.LayerId[i], i);
                    if (atlas != null)
                    {
                        SetBGLayer(i, atlas);
                    }
                    else
                    {
                        // The download name is "Atlas_Scene_" plus the layer ID, with "Layer3_"
                        // inserted for layer 3.
                        string sprName = "Atlas_Scene_";
                        if (i == 3)
                        {
                            sprName += "Layer3_";
                        }
                        WL.CallDownload(sprName + m_CurrentSceneData.LayerId[i], "FightBackground/", 5);
                        // Records which layer this download fills; DownloadList lets ClearStream
                        // free the stream later.
                        m_DownloadAtlas.Add(sprName + m_CurrentSceneData.LayerId[i], i);
                        if (DownloadList.Contains(sprName + m_CurrentSceneData.LayerId[i]) == false)
                        {
                            DownloadList.Add(sprName + m_CurrentSceneData.LayerId[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignores names that are no longer pending, such as those wiped by ClearAllDownload.
        /// Otherwise it re-fetches the atlas using the current scene's layer ID and drops the entry
        /// whether or not an atlas comes back.
        /// </summary>
        public void AfterAtlasDownloadDo(Game.Download.COneDownloadRec donwloadRec)
        {
            string downloadName = donwloadRec.DownloadFileName;
            if (m_DownloadAtlas.ContainsKey(downloadName))
            {
                int layer = m_DownloadAtlas[downloadName];
                UIAtlas atlas = WL.GameManager.AtlasManager.GetFightBackground(m_CurrentSceneData.LayerId[layer], layer);
                if (atlas != null)
                {
                    SetBGLayer(layer, atlas);
                }

                m_DownloadAtlas.Remove(downloadName);
            }
        }

        /// <summary>
        /// On failure the pending entry is simply dropped and the layer keeps its current state.
        /// </summary>
        public void AfterAtlasDownloadFail(string strDownLoadName)
        {
            m_DownloadAtlas.Remove(strDownLoadName);
        }

        /// <summary>
        /// Instantiates only when the finished name matches the pending prefab name; any other name
        /// is cancelled and logged as an error.
        /// </summary>
        public void AfterBGPrefabDownloadDo(Game.Download.COneDownloadRec donwloadRec)
        {
            if (m_strDownloadBGName == donwloadRec.DownloadFileName)
            {
                m_DownloadBG = WL.InstanceGameObject(m_strDownloadBGName, this.gameObject);
                if (m_DownloadBG != null)
                {
                    SetDownloadBGPrefab();
                }
                m_strDownloadBGName = string.Empty;
            }
            else
            {
                WL.CancelDownload(donwloadRec.DownloadFileName);
                WL.DebugLog.AddErrLog("FightBG Download Wrong!");
            }
        }

        public void BGPrefabFailDownload(string strDownLoadName)
        {
            if (m_strDownloadBGName == strDownLoadName)
            {
                m_strDownloadBGName = string.Empty;
            }
        }

        /// <summary>
        /// Cancels a pending prefab download, then destroys the instantiated prefab and frees its
        /// stream, using the object's name as the stream name.
        /// </summary>
        private void ClearDownloadBG()
        {
            if (string.IsNullOrEmpty(m_strDownloadBGName) == false)
            {
                WL.CancelDownload(m_strDownloadBGName);
                m_strDownloadBGName = string.Empty;
            }

            if (m_DownloadBG == null)
            {
                return;
            }

            string name = m_DownloadBG.name;

            Game.Utility.g_Func.DestroyAndGC(m_DownloadBG, false, false, false);

            WL.GameManager.StreamManager.FreeDownloadedStream(name);
        }

        /// <summary>
        /// Cancels every pending atlas download and forgets their layer mapping. DownloadList is
        /// left alone so that ClearStream can still free those streams.
        /// </summary>
        public void ClearAllDownload()
        {
            var fileNameList = new System.Collections.Generic.List<string>(m_DownloadAtlas.Keys);
            for (int i = 0; i < fileNameList.Count; ++i)
            {
                WL.CancelDownload(fileNameList[i]);
            }
            fileNameList.Clear();
            fileNameList = null;
            m_DownloadAtlas.Clear();
        }

        /// <summary>
        /// Shows the atlas's first sprite at pixel-perfect size, then sets a scale and a Y position
        /// for that layer. It does nothing if the atlas or the layer's sprite is missing.
        /// </summary>
        private void SetBGLayer(int iLayer, UIAtlas atlas)
        {
            var uiSprite = m_LayerObjList[iLayer] != null ? m_LayerObjList[iLayer].GetComponent<UISprite>() : null;
            if (atlas != null && uiSprite != null)
            {
                uiSprite.pivot = UIWidget.Pivot.Top;
                uiSprite.atlas = atlas;
                uiSprite.spriteName = uiSprite.atlas.spriteList[0].name;
                uiSprite.MakePixelPerfect();

                float newPos = 0.0f;
                float iSpriteHeight = uiSprite.height;
                if (iLayer == 1)
                {
                    m_LayerObjList[iLayer].transform.localScale = new UnityEngine.Vector3(C_Layer3ShiftRate, 1.0f, 1.0f);
                    // Reduces to Layer1OffSet - 410 + 2 * (height - 366): with offset 0, a height
                    // of 366 gives -410 and 400 gives -342. The height then gains 175 after the
                    // position is computed, and the sliced type fills it.
                    newPos = m_CurrentSceneData.Layer1OffSet - (C_BaseYShift - (iSpriteHeight - C_BaseHeight)) + C_BaseYPos + (iSpriteHeight - C_BaseHeight);
                    uiSprite.height += C_AddLayer1Height;
                    uiSprite.type = UIBasicSprite.Type.Sliced;
                }
                if (iLayer == 2)
                {
                    uiSprite.pivot = UIWidget.Pivot.Bottom;
                    uiSprite.gameObject.transform.localScale *= (4.0f / 3.0f);
                    // A height of 458 gives -40 and 258 gives 10. Atlas names listed in
                    // m_MapYOffset replace this value.
                    newPos = (C_BaseHeight2 - iSpriteHeight) / 4 - 40;
                    if (m_MapYOffset.ContainsKey(atlas.name))
                    {
                        newPos = m_MapYOffset[atlas.name];
                    }
                }

                if (iLayer == 3)
                {
                    uiSprite.gameObject.transform.localScale *= C_Layer3ShiftRate;
                    // Reduces to Layer2OffSet2 + 230 + 2 * (height - 832), then multiplied by 1.4;
                    // with offset 0 and height 832 this gives 230 * 1.4 = 322.
                    newPos = m_CurrentSceneData.Layer2OffSet2 - (C_BaseYShift3 - (iSpriteHeight - C_BaseHeight3)) + C_BaseYPos3 + (iSpriteHeight - C_BaseHeight3);
                    newPos *= C_Layer3ShiftRate;
                }

                // X is reset to 0 here, and Update's parallax overwrites X for layers 2 and 3 on
                // the next frame.
                m_LayerObjList[iLayer].transform.localPosition = new UnityEngine.Vector3(0.0f, newPos, m_LayerObjList[iLayer].transform.localPosition.z);
                m_LayerObjList[iLayer].SetActive(true);
                // The fallback background is hidden as soon as any layer is shown.
                if (m_DefaultBG != null && m_DefaultBG.activeSelf)
                {
                    m_DefaultBG.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A colour equal to the current target is ignored; any other colour starts the lerp in
        /// Update.
        /// </summary>
        public void SetBGColor(UnityEngine.Color bgColor)
        {
            if (bgColor == m_CurrentUseColor)
            {
                return;
            }
            m_CurrentUseColor = bgColor;
            m_bNeedUpdateColor = true;
        }

        public void AfterCloseFight()
        {
            // With the list emptied, the colour lerp stops touching any sprite. ClearStream below
            // still returns early if a fight is flagged as running.
            m_SpriteList.Clear();

            ClearDownloadBG();

            ClearStream();
        }

        /// <summary>
        /// Resets this object's own scale to one and places the prefab at Y -25. It then points the
        /// layer slots at the prefab's Layer1 to Layer3 children, or null where one is missing, so
        /// the parallax and colour lerp now act on the prefab.
        /// </summary>
        private void SetDownloadBGPrefab()
        {
            if (m_DownloadBG == null)
            {
                return;
            }

            gameObject.transform.localScale = UnityEngine.Vector3.one;

            m_DownloadBG.transform.localPosition = new UnityEngine.Vector3(0, C_DownloadBGYShift, 0);

            m_SpriteList.Clear();
            for (int i = 1; i <= C_LayerNum; ++i)
            {
                var childObj = m_DownloadBG.transform.FindChild(C_LayerName + i);
                if (childObj != null)
                {
                    m_LayerObjList[i] = childObj.gameObject;
                    UISprite widget=m_LayerObjList[i].GetComponent<UISprite>();
                    if (widget != null)
                    {
                        m_SpriteList.Add(widget);
                    }
                }
                else
                {
                    m_LayerObjList[i] = null;
                }
            }

            if (m_DefaultBG != null && m_DefaultBG.activeSelf)
            {
                m_DefaultBG.SetActive(false);
            }
        }
    }
}
