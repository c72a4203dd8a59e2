/*
 * Value record built from an rdEveMrgHead, copying its background number, position and size.
 */
using Game.Utility;
using System;
using UnityEngine;

namespace Game.Type.Events
{
  public struct TBk_EveMrgInfo
  {
    [SerializeField] public ushort MapFileNo;

    public int position;       //  目的資源位置
    public int size;           //  目的地資料大小

    public TBk_EveMrgInfo(rdEveMrgHead rRead)
    {
      MapFileNo = rRead.BGroundNo;
      position = rRead.Pos;
      size = rRead.Size;
    }
  }

  //--------------------------------

}
