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

	private void LoadData(string text)
	{
		string text2 = string.Empty;
		byte b = 0;
		byte num = 0;
		ushort num2 = 0;
		ushort num3 = 0;
		rLightInfo lightInfo = new rLightInfo();
		this.m_Dic_LightTable.Clear();
		StringReader stringReader = new StringReader(text);
		string text3 = string.Empty;
		while (stringReader.Peek() != -1)
		{
			text3 = stringReader.ReadLine();
            Game.Utility.g_Func.CutStrAfterKey(ref text3, "//");
			text3 = text3.Trim();
			if (!string.IsNullOrEmpty(text3))
			{
				string[] array = text3.Split(new char[]{ ',' });
				if (array.Length >= 6)
				{
					if (!string.IsNullOrEmpty(array[0]))
					{
						text2 = array[0];
						lightInfo.Name = text2;
					}
					byte.TryParse(array[1], out b);
					if (b != 0)
					{
						lightInfo.Type = b;
					}
					byte.TryParse(array[2], out num);
					if (num != 0)
					{
						lightInfo.Num = num;
					}
					ushort.TryParse(array[3], out num2);
					if (num2 != 0)
					{
						lightInfo.Width = num2;
					}
					ushort.TryParse(array[4], out num3);
					if (num3 != 0)
					{
						lightInfo.Height = num3;
					}
					this.m_Dic_LightTable[array[0]] = lightInfo;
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
