/*
 * Builds the floor and wall tiles of the isometric home scene as cloned UI sprites, and converts
 * between tile indices and local positions. Start registers the singleton and loads the house
 * form. In furniture-system scenes it then builds the floor and the walls, with walls skipped on
 * floors 2 to 4. After that it hands off to the pillar, utensil, shelf and NPC managers. The floor
 * and wall item IDs are kept on CUtensilManage, and passing 1 reuses the stored ID. Tiles live in
 * arrays shared through public properties, and HasGrid and GetDestFarAvailableGridPos treat any
 * cell holding a floor tile as usable.
 */
using UnityEngine;
using Game.Type;
using Game.Const;
using Game.Data;
using Game.Utility;

public class CHouseManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start and set back to null in OnDestroy, so it is null before the first Start and
    /// after the object is destroyed.
    /// </summary>
    public static CHouseManager Instance = null;

    // 1個 room ＝ 13 x 16
    public const int C_MaxRoom       = 2;
    public const int C_OneRoomGrid_X = 13;

    /// <summary>
    /// 26 is C_MaxRoom times C_OneRoomGrid_X, two 13-column rooms side by side.
    /// </summary>
    public const int C_MaxGrid_X = 26;
    public const int C_MaxGrid_Y = 16;

    public const int C_GridSpace_X = 8;
    public const int C_GridSpace_Y = 4;

    public const int C_WallStart_X = -405;
    public const int C_WallStart_Y = -186 ;

    private UIRoot m_UIForm;

    private TGdUtensil m_SelectFurniture;

    /// <summary>
    /// Indexed [column, row]. CreateFloor can place tiles in row 51, so this array has 52 rows
    /// while the wall array has 51.
    /// </summary>
    private UISprite[,] m_Floor = new UISprite[45, 52];
    /// <summary>
    /// Only cells in every fourth column and every third row (plus the first row) get a sprite;
    /// every other cell stays null.
    /// </summary>
    private UISprite[,] m_FloorSprite = new UISprite[45, 52];
    private UISprite[,] m_Wall = new UISprite[45, 51];

    /// <summary>
    /// 家內物件所占據格子的 index
    /// </summary>
    private int[, ,] m_FloorUtensilIdx = new int[45, 51, 5]; // 0 為地板

    public UISprite[,] Floor
    {
        get { return this.m_Floor; }
        set { this.m_Floor = value; }
    }

    public UISprite[,] Wall
    {
        get { return this.m_Wall; }
        set { this.m_Wall = value; }
    }

    public TGdUtensil SelectFurniture
    {
        get { return this.m_SelectFurniture; }
        set { this.m_SelectFurniture = value; }
    }
    public int[, ,] FloorUtensilIdx
    {
        get { return this.m_FloorUtensilIdx; }
        set { this.m_FloorUtensilIdx = value; }
    }

	void Start()
	{
        Instance = this;

        this.m_UIForm = GameObject.Find("UI Root_Form").GetComponent<UIRoot>();
        GameObject obj = Game.Utility.g_Func.LoadPrefabFormResources("Prefabs/Form_House", this.m_UIForm.transform);
        obj.name = "Form_House";

        // 家的場景, 配置場景X軸上的東西
        if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
        {
            // The floor is built first so utensils, shelves and NPCs are added onto existing
            // tiles; the argument 1 means "use the stored ID".
            this.CreateFloor(1);

            // Floors 2, 3 and 4 are lofts and get no walls, matching the full-wall floor picture
            // CreateFloor forces for them.
            if ((WL.InGamePlayer.NowFloorIdx != 2) && (WL.InGamePlayer.NowFloorIdx != 3) && (WL.InGamePlayer.NowFloorIdx != 4))
            {//閣樓取消旁邊兩間牆壁
                this.CreateWall(1);
            }

            if ((WL.InGamePlayer != null) && (WL.GameManager != null) && (WL.GameManager.PillarManage != null))
                WL.GameManager.PillarManage.FreshPillar(WL.InGamePlayer.NowFloorIdx);



            CUtensilManage.Instance.AddAllUtensil();       //家具初始化

            //架子放上東西
            if ((WL.GameManager != null) &&
                (WL.GameManager.ShelfManager != null))
                WL.GameManager.ShelfManager.AddAllItemToStall();

            if((WL.GameManager != null) &&
               (WL.GameManager.IdleNpcInHouseManager != null))
                WL.GameManager.IdleNpcInHouseManager.DelayCreateNpcObjInHouse();
        }
	}

    void OnDestroy()
    {
        Instance = null;

        this.m_Floor = null;
        this.m_FloorSprite = null;
        this.m_Wall = null;
        this.m_UIForm = null;
        this.m_SelectFurniture = null;
    }


    /// <summary>
    /// 建立地板
    /// </summary>
    /// <param name="wID">物品號碼,所換的地板</param>
    public void CreateFloor(ushort wID = 1)
    {
        // Any ID other than 1 is saved before the template check below, so it persists even when
        // the method returns early.
        if (wID == 1)
            wID = CUtensilManage.Instance.wFloorID;
        else
            CUtensilManage.Instance.wFloorID = wID;

        // 閣樓固定為無窗戶房間, 圖型要為全牆面的地板樣式
        if ((WL.InGamePlayer.NowFloorIdx == 2) || (WL.InGamePlayer.NowFloorIdx == 3) || (WL.InGamePlayer.NowFloorIdx == 4))
            wID = 39062;

        Transform t = transform.FindChild("Floor/Floor");

        if (t == null)
            return;

        this.SetFloorSprite(wID);

        // The rect fields are used as inclusive bounds: x to width for columns, y to height for
        // rows.
        Rect vGridRect = gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize];

        for (byte wJ = (byte)vGridRect.x; wJ <= (byte)vGridRect.width; wJ++)
        {
            // Rows run one past height, one more row than SetFloorSprite covers.
            for (byte wK = (byte)vGridRect.y; wK <= (byte)vGridRect.height + 1; wK++)
            {
                // In row 51 only columns 36 and 37 get tiles.
                if ((wK == 51) && (wJ > 37 || wJ < 36))
                    continue;

                // Existing tiles are reused and only missing ones are cloned; for example column
                // 1, row 50 lands at (-680+30+0, -182+0-15) = (-650, -197).
                if (this.Floor[wJ, wK] == null)
                    this.Floor[wJ, wK] = CDupFunc.CloneGameObject<UISprite>(t.gameObject,
                        new Vector3(
                            -680 + wJ * 30 + (50 - wK) * 30,
                            -182 + (50 - wK) * 15 - wJ * 15));

                this.Floor[wJ, wK].name = "Floor_" + wJ.ToString() + "," + wK.ToString();

                // A UIEventTrigger is added only once per tile, so tiles reused by later calls
                // keep their existing press and release handlers.
                UIEventTrigger eventTrigger = this.Floor[wJ, wK].gameObject.GetComponent<UIEventTrigger>();
                if (eventTrigger == null)
                {
                    eventTrigger = this.Floor[wJ, wK].gameObject.AddComponent<UIEventTrigger>();

                    eventTrigger.onPress.Add(new EventDelegate(WL.GameManager.MapManage, "InHousePressDo"));
                    eventTrigger.onRelease.Add(new EventDelegate(WL.GameManager.MapManage, "ReleaseDo"));
                }
            }
        }
    }

    /// <summary>
    /// 換地板圖片
    /// </summary>
    /// <param name="wID">物品號碼</param>
    public void SetFloorSprite(ushort wID)
    {
        string sFurSid = string.Empty;

        // An item whose ID reads 0 gets the sprite name "0", and its atlas is left as it was
        // below.
        if (DataMgrs.ItemData.GetOneItem(wID).ID == 0)
        {
            sFurSid = "0";
        }
        else
        {
            COneItemData cItem = DataMgrs.ItemData.GetOneItem(wID);
            sFurSid = cItem.PicLeftId.ToString();
        }

        Transform t = transform.FindChild("Floor/Sprite");

        Rect vGridRect = gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize];

        for (byte wJ = (byte)vGridRect.x; wJ <= (byte)vGridRect.width; wJ++)
        {
            for (byte wK = (byte)vGridRect.y; wK <= (byte)vGridRect.height; wK++)
            {
                // One sprite is placed per 4 columns (columns 1, 5, 9, ...) and per 3 rows, plus
                // the rect's first row; it uses the same position formula as the floor tiles.
                if ((wJ - 1) % 4 == 0)
                {
                    if (wK % 3 == 0 || wK == vGridRect.y)
                    {
                        if (this.m_FloorSprite[wJ, wK] == null)
                            this.m_FloorSprite[wJ, wK] = CDupFunc.CloneGameObject<UISprite>(t.gameObject,
                                new Vector3(
                                    -680 + wJ * 30 + (50 - wK) * 30,
                                    -182 + (50 - wK) * 15 - wJ * 15));

                        this.m_FloorSprite[wJ, wK].spriteName = sFurSid;

                        // The atlas is picked from the first two digits of the picture ID; for
                        // example PicLeftId 1234 gives "S_1200".
                        if (sFurSid != "0" && sFurSid != string.Empty && sFurSid != string.Empty)
                            this.m_FloorSprite[wJ, wK].atlas = WL.GameManager.AtlasManager.GetAtlas_Item2(this.m_FloorSprite[wJ, wK], "S_" + sFurSid.Substring(0, 2) + "00");
                    }
                }
            }
        }
    }

    /// <summary>
    /// 建立牆壁
    /// </summary>
    /// <param name="wID">物品號碼,所換的牆壁</param>
    public void CreateWall(ushort wID = 1)
    {
        // The same "1 means stored ID" rule as CreateFloor; the chosen wall ID is also passed on
        // as the pillar ID.
        if (wID == 1)
            wID = CUtensilManage.Instance.wWallID;
        else
            CUtensilManage.Instance.wWallID = wID;
        CUtensilManage.Instance.SetPillarID(wID);

        string sFurSid = string.Empty;

        if (DataMgrs.ItemData.GetOneItem(wID).ID == 0)
        {
            sFurSid = "0";
        }
        else
        {
            COneItemData cItem = DataMgrs.ItemData.GetOneItem(wID);
            sFurSid = cItem.PicLeftId.ToString();
        }

        Transform t = transform.FindChild("Wall/Wall");

        if (t == null)
            return;

        Rect vGridRect = gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize];

        // The first pass covers only column x, running along the rows; these tiles are mirrored
        // horizontally by the negative x scale.
        for (byte wJ = (byte)vGridRect.x; wJ <= (byte)vGridRect.x; wJ++)
        {
            for (byte wK = (byte)vGridRect.y; wK <= (byte)vGridRect.height; wK++)
            {
                if (this.Wall[wJ, wK] == null)
                    this.Wall[wJ, wK] = CDupFunc.CloneGameObject<UISprite>(t.gameObject,
                        new Vector3(
                            -680 + wJ * 30 + (50 - wK) * 30,
                            -182 + (50 - wK) * 15 - wJ * 15
                        ));

                this.Wall[wJ, wK].name = "Wall_" + wJ.ToString() + "," + wK.ToString();
                this.Wall[wJ, wK].transform.localScale = new Vector3(-1, 1, 1);
                this.Wall[wJ, wK].spriteName = sFurSid;

                if (sFurSid != "0" && sFurSid != string.Empty && sFurSid != string.Empty)
                    this.Wall[wJ, wK].atlas = WL.GameManager.AtlasManager.GetAtlas_Item2(this.Wall[wJ, wK], "S_" + sFurSid.Substring(0, 2) + "00");

                this.Wall[wJ, wK].MakePixelPerfect();
            }
        }

        // The second pass covers only row y, running along the columns; here wK holds the column
        // and wJ the row, and the tiles are not mirrored.
        for (byte wK = (byte)vGridRect.x; wK <= (byte)vGridRect.width; wK++)
        {
            for (byte wJ = (byte)vGridRect.y; wJ <= (byte)vGridRect.y; wJ++)
            {
                this.Wall[wK, wJ] = CDupFunc.CloneGameObject<UISprite>(t.gameObject,
                        new Vector3(
                         -680 + wK * 30 + (50 - wJ) * 30,
                         -182 + (50 - wJ) * 15 - wK * 15
                     ));

                this.Wall[wK, wJ].name = "Wall_" + wK.ToString() + "," + wJ.ToString();
                this.Wall[wK, wJ].spriteName = sFurSid;

                if (sFurSid != "0" && sFurSid != string.Empty && sFurSid != string.Empty)
                    this.Wall[wK, wJ].atlas = WL.GameManager.AtlasManager.GetAtlas_Item2(this.Wall[wK, wJ], "S_" + sFurSid.Substring(0, 2) + "00");

                this.Wall[wK, wJ].MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// 點擊家具
    /// </summary>
    public void ClickFurniture(TGdUtensil cFurniture)
    {
        // The selection is stored before the form appears, so it is already set when Appear runs.
        this.m_SelectFurniture = cFurniture;
        CHouseForm.Instance.Appear();
    }

    /// <summary>
    /// 本地座標轉換成方格座標
    /// </summary>
    /// <param name="transLocalPos">一般要 obj.transform.localPosintion</param>
    /// <returns></returns>
    public static TPoint Localpos2Grid(Vector3 transLocalPos)
    {
        TPoint tOut = TPoint.zero;
        // This inverts the tile position formula; for (-650, -197), (-182+197)*2 = 30, so x =
        // (30+680-650)/60 = 1 and y = (30-680+650)/60+50 = 50.
        tOut.x = Mathf.RoundToInt((((-182f - transLocalPos.y) * 2f) + 680f + transLocalPos.x) / 60f);
        tOut.y = Mathf.RoundToInt((((-182f - transLocalPos.y) * 2f) - 680f - transLocalPos.x) / 60f + 50f);
        return tOut;
    }

    public bool HasGrid(Vector3 transLocalPos)
    {
        TPoint tGrid = Localpos2Grid(transLocalPos);
        // Only columns 1 to 44 and rows 1 to 51 are checked; index 0 and anything past the array
        // bounds count as no tile.
        if (tGrid.x <= 0 || tGrid.x > 44 || tGrid.y <= 0 || tGrid.y > 51)
            return false;
        return null != this.Floor[tGrid.x, tGrid.y];
    }

    public Vector3 GetDestFarAvailableGridPos(Vector3 v3Src, Vector3 v3Dest)
    {
        Vector3 v3Out = v3Src;

        float x = v3Dest.x - v3Src.x;
        float y = v3Dest.y - v3Src.y;
        float wVit = Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));
        // The path is split into steps of about 12 units; under 12 units gives 0 steps and the
        // source is returned unchanged.
        int wRoot = Mathf.FloorToInt(wVit / 12f);
        // 不會超過目的地
        if (wRoot <= 0)
            return v3Out;

        float wUX = x / wRoot;
        float wUY = y / wRoot;
        // Points are tested from the destination back toward the source; for a 30-unit path there
        // are 2 steps, testing the destination and then the midpoint. The source itself is never
        // tested, and if no point has a floor tile the source is returned.
        for (int i = wRoot; i > 0; i--)
        {
            int j = wRoot - i;
            Vector3 vTmp = new Vector3(v3Dest.x - j * wUX, v3Dest.y - j * wUY);
            if (HasGrid(vTmp))
            {
                v3Out = vTmp;
                break;
            }
        }

        return v3Out;
    }
}
