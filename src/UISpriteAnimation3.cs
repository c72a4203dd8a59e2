/*
 * Extends NGUI's UISpriteAnimation with read access to its frame names, loop and active flags, a
 * setter for the frame index, and padding that grows the name list to a requested picture count.
 */
using UnityEngine;

//由UISpriteAnimation改由圖片序號來推算Sprite名稱

/// <summary>
/// #UISpriteAnimation3# 由UISpriteAnimation改由圖片序號來推算Sprite名稱
/// </summary>

public class UISpriteAnimation3 : UISpriteAnimation
{
	/// <summary>
	/// #UISpriteAnimation3#  補滿動畫長度
	/// </summary>
	public void RebuildSpriteList2(int iPicNum=0)
	{
		if (mSpriteNames.Count==0)
		{
			//還沒補
			RebuildSpriteList();
		}
		if (iPicNum > mSpriteNames.Count)
		{
			int idx = 0;
			int pidx = 1;

			//**補圖片
			iPicNum -= frames;
			// Walks suffixes from 1 and inserts an empty name wherever the entry lacks "-pidx";
			// e.g. x-1, x-3 padded to 4 pictures become x-1, "", x-3, "".
			while (iPicNum>0)
			{
				if (idx>=mSpriteNames.Count)
				{
					iPicNum--;
					mSpriteNames.Add(string.Empty);
				}
				else if (!mSpriteNames[idx].EndsWith(string.Format("-{0:D}",pidx)))
				{
					iPicNum--;
					mSpriteNames.Insert(idx,string.Empty);
				}

				idx++;
				pidx++;
			}
		}
	}

	/// <summary>
	/// #UISpriteAnimation3# 強制指定addr
	/// </summary>
	public void SetIndex(int iIndex)
	{
		mIndex = iIndex;
	}
	public int GetSpriteNamesCount()
	{
		return mSpriteNames.Count;
	}
	public string GetSpriteName(int iIdx)
	{
		if (iIdx >= mSpriteNames.Count)
			return string.Empty;

		return mSpriteNames[iIdx];
	}
	public bool GetLoop()
	{
		return mLoop ;
	}
	public bool GetActive()
	{
		return mActive ;
	}


}//end of class UISpriteAnimation3
