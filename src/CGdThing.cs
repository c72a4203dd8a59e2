/*
 * Holds one ground item's scene object with its item ID and array index. AddItem sets all three
 * together, and DelItem resets them to null and zero, so a cleared holder reports ID 0 and Index
 * 0.
 */
using System;
using UnityEngine;

public class CGdThing
{
    // 索引
    GameObject gObj_GroundThing;

    // 道具編號
    int m_iID;
    // 道具陣列編號
    int m_iIndex;

    public GameObject GroundThing
    {
        get
        {
            return gObj_GroundThing;
        }
        private set
        {
            gObj_GroundThing = value;
        }
    }

    public int ID
    {
        get
        {
            return m_iID;
        }
        private set
        {
            m_iID = value;
        }
    }

    public int Index
    {
        get
        {
            return m_iIndex;
        }
        private set
        {
            m_iIndex = value;
        }
    }

    public void AddItem(GameObject gameObject, int iID, int iIndex)
    {
        GroundThing = gameObject;
        ID = iID;
        Index = iIndex;
    }

    public void DelItem()
    {
        GroundThing = null;
        ID = 0;
        Index = 0;
    }
}
