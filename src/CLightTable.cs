/*
 * Loads a comma-separated light table from the Resources text asset at Data/LightTable when the
 * component starts, and serves the parsed rLightInfo entries by name. Start calls LoadLightTabel,
 * which passes the text to LoadData to fill the dictionary that GetOneLightInfo reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CLightTable : MonoBehaviour
{
	private Dictionary<string, rLightInfo> m_Dic_LightTable = new Dictionary<string, rLightInfo>();

	private void Start()
	{
		this.LoadLightTabel();
	}

	private void LoadLightTabel()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("Data/LightTable");
		if (!textAsset)
		{
			return;
		}
		if (string.IsNullOrEmpty(textAsset.text))
		{
			return;
		}
		this.LoadData(textAsset.text);
		Resources.UnloadAsset(textAsset);
	}

	private void LoadData(string strData)
	{
		string strName = string.Empty;
		byte byType = 0;
		byte byNum = 0;
		ushort wWidth = 0;
		ushort wHeight = 0;
		// A single lightInfo is reused for every row, so an empty name or a zero or unparsable
		// numeric field keeps the value from the previous row; for example, a row with Type 0 that
		// follows a row with Type 3 is stored with Type 3.
		rLightInfo lightInfo = new rLightInfo();
		this.m_Dic_LightTable.Clear();
		StringReader stringReader = new StringReader(strData);
		string strLine = string.Empty;
		while (stringReader.Peek() != -1)
		{
			strLine = stringReader.ReadLine();
            Game.Utility.g_Func.CutStrAfterKey(ref strLine, "//");
			strLine = strLine.Trim();
			if (!string.IsNullOrEmpty(strLine))
			{
				string[] aryField = strLine.Split(new char[]{ ',' });
				// Rows need at least six fields even though only the first five are read; shorter
				// rows are skipped, and a repeated name overwrites the earlier entry.
				if (aryField.Length >= 6)
				{
					if (!string.IsNullOrEmpty(aryField[0]))
					{
						strName = aryField[0];
						lightInfo.Name = strName;
					}
					byte.TryParse(aryField[1], out byType);
					if (byType != 0)
					{
						lightInfo.Type = byType;
					}
					byte.TryParse(aryField[2], out byNum);
					if (byNum != 0)
					{
						lightInfo.Num = byNum;
					}
					ushort.TryParse(aryField[3], out wWidth);
					if (wWidth != 0)
					{
						lightInfo.Width = wWidth;
					}
					ushort.TryParse(aryField[4], out wHeight);
					if (wHeight != 0)
					{
						lightInfo.Height = wHeight;
					}
					this.m_Dic_LightTable[aryField[0]] = lightInfo;
				}
			}
		}
        stringReader.Dispose();
		stringReader = null;
	}

	public rLightInfo GetOneLightInfo(string strName)
	{
		if (!this.m_Dic_LightTable.ContainsKey(strName))
		{
			return default(rLightInfo);
		}
		return this.m_Dic_LightTable[strName];
	}
}
