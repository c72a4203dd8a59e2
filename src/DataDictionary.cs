using System.Collections.Generic;

/// <summary>
/// 資料表的記錄表 (CDataBehaviour.DataMap): 以資料 ID 為鍵的字典。
/// </summary>
public class DataDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
