/*
 * Shows an in-game memory overlay and builds memory reports for Unity objects. Awake fills a
 * 14-entry table of tracked Unity types and a half-transparent gray background. GetMemoryUsed
 * refreshes each entry's size, count and peak by enumerating every loaded object of that type.
 * OnGUI always draws a show/hide button; when the overlay is visible it also draws per-type
 * totals, Mono and Unity heap figures, a top-30 list for a chosen type, and buttons that build
 * report text under Profile\<yyyyMMdd>\ in the working directory or replay recorded messages.
 * Static entry points reach the instance through _Instance, which Awake sets, and return early
 * while it is null.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography;
using TelvilorGames;

public class GameProfile : MonoBehaviour
{
	#region dll
	/// <summary>
	/// Mono runtime exports for managed-heap figures; GetApplicationMemory, PrintMemoryUsed and
	/// ShowMemInfo read the heap size and the used size.
	/// </summary>
	[DllImport("Mono.dll")] static extern long mono_gc_get_heap_size();
	[DllImport("Mono.dll")] static extern long mono_gc_get_used_size();
	[DllImport("Mono.dll")] static extern int mono_gc_max_generation();
	[DllImport("Mono.dll")] static extern int mono_gc_collect(int generation);
	/// <summary>
	/// Windows process API used by PrintMemoryUsed to read pagefile usage; this ties that report to
	/// Windows.
	/// </summary>
	[DllImport("kernel32.dll")]
	static extern IntPtr GetCurrentProcess();
	[DllImport("psapi.dll", SetLastError = true)]
	static extern int GetProcessMemoryInfo(IntPtr hProcess, out PROCESS_MEMORY_COUNTERS counters, uint size);
	#endregion
	/// <summary>
	/// Tracked type table; a slot's index is the type id used by _TraceTypeID and ShowButton, and
	/// it fixes the row order on screen. Awake assigns fields straight into the fresh array slots
	/// and GetMemoryUsed passes a slot field by ref, so the elements are updated in place.
	/// </summary>
	UnityTypeInfo[] ObjectTypes = new UnityTypeInfo[14];
	/// <summary>
	/// Time of the last GetMemoryUsed refresh in ShowMemInfo, which limits the refresh to once per
	/// 0.5 s.
	/// </summary>
	float _LastUpdateTick = 0;
	string _MemoryInfo = string.Empty;
	/// <summary>
	/// Stamped by TriggerProfiler; Update returns early for 0.3 s after it.
	/// </summary>
	float _LastInputTick = 0;
	/// <summary>
	/// Layout: type row i sits at y = 80 + 20*i, so row 13 is at 340 and the extra labels start at
	/// 360.
	/// </summary>
	readonly int _PanelTop = 80;
	readonly int _ObjectHeight = 20;
	/// <summary>
	/// Index into ObjectTypes of the type whose largest objects are listed; -1 means no type is
	/// traced.
	/// </summary>
	int _TraceTypeID = -1;
	/// <summary>
	/// When false, detail reports are skipped, GetMemInfo returns null and the parameterless sample
	/// calls are ignored.
	/// </summary>
	bool PrintDetail = true;
	bool _Visible = false;
	/// <summary>
	/// Drawn at x=600 beside the traced list while it is set; choosing any type other than
	/// RenderTexture clears it.
	/// </summary>
	RenderTexture TraceRTexture;
	int _CurrentSceneID = 0;
	/// <summary>
	/// Sort order read by GetTopCostObject; set by ShowToggle and by PrintMemoryUsed.
	/// </summary>
	SortKind _SortKind;
	public static bool Print_ObjectCount = false;
	/// <summary>
	/// Single instance reference set in Awake; every static method checks it before touching
	/// instance state.
	/// </summary>
	private static GameProfile _Instance = null;
	/// <summary>
	/// Set in Start to MessageLog.dat one folder above Application.dataPath; the LoadMessage button
	/// reads it.
	/// </summary>
	public static string MessageLogPath = null;
	/// <summary>
	/// Called with each record the StepMessage button dequeues, so it must be assigned before
	/// stepping.
	/// </summary>
	public static PushMessageFunc MessageDelegate = null;
	BackgroundInfo Background;
	/// <summary>
	/// Payloads read from the message log, replayed in file order.
	/// </summary>
	Queue<byte[]> _RecordMessage = new Queue<byte[]>();
#region 全局Log接口
	/// <summary>
	/// Gates PrintMemoryUsed and PrintMemoryUsage; LineBreak is the CRLF appended throughout the
	/// report text.
	/// </summary>
	public static bool EnableLog = true;
	public static string LineBreak = "\r\n";
	public static string TablChar = "\t";
#endregion

#region 接口函数
	/// <summary>
	/// Runs before Start, so _Instance and the type table are ready before any OnGUI call.
	/// </summary>
	void Awake()
	{
		_Instance = gameObject.GetComponent<GameProfile>();
		// The background is built at the screen size seen at startup; ShowBackground later
		// stretches only its rectangle.
		Background.Image = new Texture2D(Screen.width, Screen.height);
		Background.Rectangle = new Rect(0f, 0f, Screen.width, Screen.height);
		Color[] SrcColor = Background.Image.GetPixels();
		// Every pixel becomes gray at alpha 0.5 so the game stays visible under the panel; Apply
		// uploads the pixels to the GPU.
		for (int iLoop = 0; iLoop < SrcColor.Length; iLoop++) {
			SrcColor[iLoop]=Color.gray;
			SrcColor[iLoop].a=0.5f;
		}
		Background.Image.SetPixels(SrcColor);
		Background.Image.Apply();
		// Slot 0 is the base UnityEngine.Object, so its total covers every loaded object and
		// overlaps all other rows; GetApplicationMemory relies on this.
		ObjectTypes[0].TypeName = "UnityEngine.Object";
		ObjectTypes[0].ObjectType = typeof(UnityEngine.Object);

		ObjectTypes[1].TypeName = "Texture";
		ObjectTypes[1].ObjectType = typeof(Texture);


		ObjectTypes[2].TypeName = "AudioClip";
		ObjectTypes[2].ObjectType = typeof(AudioClip);

		ObjectTypes[3].TypeName = "Mesh";
		ObjectTypes[3].ObjectType = typeof(Mesh);

		ObjectTypes[4].TypeName = "Material";
		ObjectTypes[4].ObjectType = typeof(Material);


		ObjectTypes[5].TypeName = "GameObject";
		ObjectTypes[5].ObjectType = typeof(GameObject);


		ObjectTypes[6].TypeName = "Component";
		ObjectTypes[6].ObjectType = typeof(Component);


		ObjectTypes[7].TypeName = "AnimationClip";
		ObjectTypes[7].ObjectType = typeof(AnimationClip);


		ObjectTypes[8].TypeName = "ParticleSystem";
		ObjectTypes[8].ObjectType = typeof(ParticleSystem);


		ObjectTypes[9].TypeName = "ParticleEmitter";
		ObjectTypes[9].ObjectType = typeof(ParticleEmitter);


		ObjectTypes[10].TypeName = "AssetBundle";
		ObjectTypes[10].ObjectType = typeof(AssetBundle);


		ObjectTypes[11].TypeName = "MonoBehaviour";
		ObjectTypes[11].ObjectType = typeof(MonoBehaviour);


		ObjectTypes[12].TypeName = "RenderTexture";
		ObjectTypes[12].ObjectType = typeof(RenderTexture);


		ObjectTypes[13].TypeName = "ScriptableObject";
		ObjectTypes[13].ObjectType = typeof(ScriptableObject);
	}
	void Start()
	{
		// Runs after Awake, so the path is null only until the first frame.
		MessageLogPath = Application.dataPath + "/../MessageLog.dat";
	}
#endregion
#region 接口函数
	/// <summary>
	/// Linear search with exact type equality, so a subclass of a tracked type returns -1.
	/// </summary>
	int GetResourceIndex(Type type)
	{
		for (int i = 0; i < ObjectTypes.Length; i++) {
			if (ObjectTypes[i].ObjectType == type) {
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Counts Texture objects whose name contains "TempBuffer" and sums their runtime sizes;
	/// destroyed entries fail Unity's bool test and are skipped. Always returns true.
	/// </summary>
	bool GetTempBufferInfo(ref int Count,ref long Size)
	{
		Count = 0;
		Size = 0;
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(Texture));
		for (int i = 0; i < objs.Length; i++) {
			if (!objs[i])
				continue;
			if (!objs[i].name.Contains("TempBuffer"))
				continue;
			Count ++;
			Size += UnityEngine.Profiler.GetRuntimeMemorySize(objs[i]);
		}
		return true;
	}
#endregion
#region main function
	/// <summary>
	/// Detail report for one type: one "path ==size" line per object, a total line, then sizes
	/// grouped by the folder segment after "assetbundles/". For example
	/// "x/assetbundles/ui/a.bundle" yields iPos just after the key, iLen up to the next "/", and
	/// the group name "ui".
	/// </summary>
	void PrintObjectOfTypeInfo(Type type, ObjectMemoryInfo[] ObjectMem)
	{
		if (!PrintDetail)
			return;
		string dateFormat = "yyyy/MM/dd";
		string DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/", string.Empty);
		// Folder is Profile\yyyyMMdd\<type full name>\, and the file is named HH_mm_ss.txt, so two
		// reports within the same second share a file name.
		string Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\" + type.UnderlyingSystemType.ToString() + "\\";
		string Content =  string.Empty;
		string FilePath = string.Empty;
		int Count = 0;
		long TotalSize = 0;
		Count = ObjectMem.Length;
		if (!Directory.Exists(Folder))
			Directory.CreateDirectory(Folder);
		dateFormat = "HH_mm_ss";
		string Time = System.DateTime.Now.ToString(dateFormat);
		FilePath = (Folder + Time + ".txt");
		string Path = string.Empty;
		for (int i = 0; i < ObjectMem.Length; i++) {
			Path = ObjectMem[i].FilePath;
			// Falls back to the object's name when no file path was recorded.
			if (Path == string.Empty || Path == null) {
				Path = ObjectMem[i].Object.name;
			}
			Content = Path + " ==" + ConvertSize(ObjectMem[i].MemoryUsed);
			if (ObjectMem[i].Object.name.Contains("TempBuffer")) {
				// TempBuffer entries are read as RenderTexture to add width, height and depth.
				RenderTexture RTex = ObjectMem[i].Object as RenderTexture;
				Content += string.Format("         Width={0},  Height={1},  Depth={2}",RTex.width,RTex.height,RTex.depth);
			}
			WriteContent(FilePath, Content);
			TotalSize += ObjectMem[i].MemoryUsed;
		}
		Content = type.UnderlyingSystemType.ToString() + " Total size=" + ConvertSize(TotalSize) + " Count=" + Count + LineBreak + LineBreak;
		WriteContent(FilePath, Content);
		// show by path
		WriteContent(FilePath, LineBreak + "================Overview========================");
		string PathName = string.Empty;
		string key = "assetbundles/";
		Dictionary<string,long> PathMemory = new Dictionary<string, long>();
		for (int i = 0; i < ObjectMem.Length; i++) {
			Path = ObjectMem[i].FilePath;
			if (Path == null) {
				continue;
			}
			if (Path == string.Empty) {
				continue;
			}
			int iPos = Path.IndexOf(key) + key.Length;
			int iLen = Path.IndexOf("/", iPos) - iPos;
			PathName = Path.Substring(iPos, iLen);
			if (PathMemory.ContainsKey(PathName)) {
				PathMemory[PathName] += ObjectMem[i].MemoryUsed;
			}else {
				PathMemory.Add(PathName, ObjectMem[i].MemoryUsed);
			}
		}
		foreach (KeyValuePair<string,long> one in PathMemory) {
			WriteContent(FilePath, string.Format("Path={0}    TotalSize={1}",one.Key,ConvertSize(one.Value)));
		}
		WriteContent(FilePath, LineBreak + "===============================================");
	}
	/// <summary>
	/// Lists every GameObject without a parent. FindObjectsOfTypeAll also returns assets and
	/// inactive objects, not only scene roots. The Count line is prepended first, so Content is
	/// never empty and a file is always written, and WriteAllText replaces any file from the same
	/// second.
	/// </summary>
	void PrintNoParentsObject()
	{
		if (!PrintDetail)
			return;
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(typeof(GameObject));
		string dateFormat = "yyyy/MM/dd";
		string DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/",string.Empty);
		string Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\NullParentsGameObject\\";
		string Content =  string.Empty;
		string FilePath = string.Empty;
		int Count = 0;
		for (int i = 0;i<objs.Length; i++) {
			GameObject obj = objs[i] as GameObject;
			if (!obj.transform)
				continue;
			if (obj.transform.parent)
				continue;
			Count += 1;
			Content += obj.name + LineBreak;
		}
		Content = "Count=" + Count + LineBreak + Content;
		// write file
		if (Content != string.Empty) {
			if (!Directory.Exists(Folder)) {
				Directory.CreateDirectory(Folder);
			}
			dateFormat = "HH_mm_ss";
			string Time = System.DateTime.Now.ToString(dateFormat);
			FilePath = (Folder + Time + ".txt");
			File.WriteAllText(FilePath,Content);
		}
	}
	/// <summary>
	/// Sum of the slot-0 total and the Mono heap; it is only as fresh as the last GetMemoryUsed
	/// call. PrintMemoryUsed subtracts it from pagefile usage.
	/// </summary>
	long GetApplicationMemory()
	{
		long Size = 0L;
		Size += ObjectTypes[0].MemoryUsed;//UnityEngine.Object Include Texture and Material
		Size += mono_gc_get_heap_size();
		return Size;
	}
#endregion
#region profiler
	/// <summary>
	/// Ignored before Awake has run.
	/// </summary>
	public static void SetCurrentSceneID(int SceneID)
	{
		if (_Instance == null)
			return;
		_Instance._CurrentSceneID = SceneID;
	}
	/// <summary>
	/// Returns 0 when no instance exists.
	/// </summary>
	public static int GeCurrentSceneID()
	{
		if (_Instance == null)
			return 0;
		return _Instance._CurrentSceneID;
	}
	public static void PrintMemoryUsage(int SceneID)
	{
		if (!EnableLog || _Instance == null) {
			return;
		}
	}
	/// <summary>
	/// Appends Content plus a line break, creating the file on the first write.
	/// </summary>
	void PrintObjectCount(string FilePath,string Content)
	{
		Content += LineBreak;
		if (!File.Exists(FilePath)) {
			File.WriteAllText(FilePath,Content);
		}else {
			File.AppendAllText(FilePath,Content);
		}
	}
	void PrintObjectCount(string FilePath, int SceneID)
	{
	}
	void PrintRoutineSession()
	{
	}
	public static void WriteContent(string FilePath, string Content)
	{
	}
	/// <summary>
	/// Writes each GameObject's ancestry path to GameObjectInfo, then each Component with a
	/// per-type tally to CompnentInfo, both under today's Profile folder.
	/// </summary>
	void PrintGameObjectAndComponentInfo()
	{
		UnityEngine.Object[] GameObjs = Resources.FindObjectsOfTypeAll(typeof(GameObject));
		UnityEngine.Object[] CompnentObjs = Resources.FindObjectsOfTypeAll(typeof(Component));
		string[] GameObjPath = new string[GameObjs.Length];
		for (int i = 0; i < GameObjs.Length; i++) {
			GameObject Obj = GameObjs[i] as GameObject;
			string Path = Obj.name;
			// Walks up to the root, prefixing each parent; "Btn" under "Panel" under "Canvas"
			// becomes "Canvas<=Panel<=Btn".
			while (Obj.transform.parent) {
				Obj = Obj.transform.parent.gameObject;
				Path = Obj.name + "<=" + Path;
			}
			GameObjPath[i] = Path;
		}
		string dateFormat = "yyyy/MM/dd";
		string DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/", string.Empty);
		string Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\GameObjectInfo\\";
		dateFormat = "HH_mm_ss";
		string FilePath = (Folder + System.DateTime.Now.ToString(dateFormat) + ".txt");
		if (!Directory.Exists(Folder)) {
			Directory.CreateDirectory(Folder);
		}
		foreach (string Info in GameObjPath) {
			WriteContent(FilePath, Info);
		}
		WriteContent(FilePath, string.Format("Count={0}", GameObjPath.Length));
		Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\CompnentInfo\\";
		dateFormat = "HH_mm_ss";
		FilePath = (Folder + System.DateTime.Now.ToString(dateFormat) + ".txt");
		if (!Directory.Exists(Folder)) {
			Directory.CreateDirectory(Folder);
		}
		Dictionary<Type, int> TypeCount = new Dictionary<Type, int>();
		foreach (Component Com in CompnentObjs) {
			// Components whose gameObject fails Unity's bool test are listed by type alone.
			string Info = (Com.gameObject) ? string.Format("{0}<={1}",Com.gameObject.name,Com.GetType().UnderlyingSystemType) : Com.GetType().UnderlyingSystemType.ToString();
			WriteContent(FilePath, Info);
			// Tally keyed by exact runtime type, so subclasses count separately.
			Type type = Com.GetType().UnderlyingSystemType;
			if (TypeCount.ContainsKey(type)) {
				TypeCount[type] += 1;
			}else {
				TypeCount.Add(type,1);
			}
		}
		WriteContent(FilePath, string.Format("Count={0}", CompnentObjs.Length));
		foreach (KeyValuePair<Type, int> Info in TypeCount) {
			WriteContent(FilePath, string.Format("Type={0} Count={1}",Info.Key,Info.Value));
		}
	}
	/// <summary>
	/// These "greater than" predicates return true when the first name sorts after the second under
	/// the culture-aware string CompareTo.
	/// </summary>
	bool CompareStr(string Item1 ,string Item2)
	{
		return (Item1.CompareTo(Item2) > 0);
	}
	bool CompareGameObjectName(UnityEngine.Object Item1, UnityEngine.Object Item2)
	{
		string Str1 = (Item1 as GameObject).name,Str2 = (Item2 as GameObject).name;
		return (Str1.CompareTo(Str2) > 0);
	}
	bool CompareComponentAttachName(UnityEngine.Object Item1, UnityEngine.Object Item2)
	{
		Component Com1 = Item1 as Component,Com2 = Item2 as Component;
		// A missing owner compares as an empty name, which sorts first.
		string Str1 = Com1.gameObject ? Com1.gameObject.name : string.Empty;
		string Str2 = Com2.gameObject ? Com2.gameObject.name : string.Empty;
		return (Str1.CompareTo(Str2) > 0);
	}
	/// <summary>
	/// Writes the daily summary and the Texture and AnimationClip detail reports. After it returns,
	/// _SortKind is SortbySize whatever the user had chosen.
	/// </summary>
	void PrintMemoryUsed(PrintCause cause, int SceneID)
	{
		if (!EnableLog) {
			return;
		}
		_SortKind = SortKind.SortbyName;
		// Refreshes the table first, because the summary and GetApplicationMemory read its totals.
		GetMemoryUsed();
		#region Log
		// Snapshots are null when PrintDetail is false; PrintObjectOfTypeInfo returns before using
		// them in that case.
		ObjectMemoryInfo[] TextureObjs = GetMemInfo(typeof(Texture));
		ObjectMemoryInfo[] AnimationObjs = GetMemInfo(typeof(AnimationClip));
		string dateFormat = "yyyy/MM/dd";
		string DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/", string.Empty);
		string Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\";
		DateStr = DateStr.Replace(" ","-");
		DateStr = DateStr.Replace(":","-");
		int count = 0;
		if (!Directory.Exists(Folder)) {
			Directory.CreateDirectory(Folder);
		}
		DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/", "-");
		// The summary goes to yyyy-MM-dd.txt inside the dated folder, one file per day.
		string FilePath = (Folder + DateStr + ".txt");
		long Size = 0;
		string Content =  string.Empty;
		string Text = System.DateTime.Now.ToString() + " SceneID=" + SceneID + LineBreak;
		PROCESS_MEMORY_COUNTERS c = new PROCESS_MEMORY_COUNTERS();
		long UsedVM = 0;
		// A nonzero return means success. "Unknow" is pagefile usage minus GetApplicationMemory:
		// 800 MB pagefile with 300 MB of objects and a 100 MB Mono heap gives 400 MB, and the
		// result can be negative.
		if (GetProcessMemoryInfo(GetCurrentProcess(), out c, (uint)Marshal.SizeOf(c)) > 0) {
			UsedVM = c.PagefileUsage;
			Text += "Virtual Memory=" + ConvertSize(UsedVM);
			Text += " Max=" + ConvertSize(c.PeakPagefileUsage);
			Text += " Unknow=" + ConvertSize(UsedVM - GetApplicationMemory()) + LineBreak;
		}
		for (int i = 0; i < ObjectTypes.Length; i++) {
			Content = ConvertSize(ObjectTypes[i].MemoryUsed);
			string Temp = string.Empty;
			// Only the Texture row also reports the TempBuffer count and size.
			if (ObjectTypes[i].ObjectType == typeof(Texture)) {
				count = 0;
				Size = 0;
				GetTempBufferInfo(ref count,ref Size);
				Temp += "  TempBuffer Count=" + count;
				Temp += " Size=" + ConvertSize(Size);
			}
			Text += ObjectTypes[i].TypeName + ": " + Content;
			Text += " Max: " + ConvertSize(ObjectTypes[i].MaxMemoryUsed);
			Text += " Count=" + ObjectTypes[i].ObjectCount + Temp + LineBreak;
		}
		// Adds the Unity heap and the Mono heap and used sizes after the per-type rows.
		Size = UnityEngine.Profiler.usedHeapSize;
		Text += "usedHeapSize: " + ConvertSize(Size) + LineBreak;
		Size = mono_gc_get_heap_size();
		Text += "mono_gc_get_heap_size: " + ConvertSize(Size) + LineBreak;
		Size = mono_gc_get_used_size();
		Text += "mono_gc_get_used_size: " + ConvertSize(Size) + LineBreak;
		Text += LineBreak;
		WriteContent(FilePath, Text);
		WriteContent(FilePath, LineBreak);
		// Detail reports follow the summary.
		PrintObjectOfTypeInfo(typeof(Texture), TextureObjs);
		PrintObjectOfTypeInfo(typeof(AnimationClip), AnimationObjs);
		_SortKind = SortKind.SortbySize;
		#endregion
		return;
	}
	void Update()
	{
		if ((Time.realtimeSinceStartup - _LastInputTick) < 0.3f) {
			return;
		}
	}

	/// <summary>
	/// Toggles the overlay and stamps the time that Update's 0.3 s check measures from.
	/// </summary>
	public void TriggerProfiler()
	{
		_Visible = !_Visible;
		_LastInputTick = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Divides by 1024 while the value is strictly above 1024, up to GB. 5,242,880 becomes 5120 KB
	/// and then "5.00MB"; exactly 1024 stays "1024.00BYTE", and negatives stay in bytes.
	/// </summary>
	public static string ConvertSize(long size)
	{
		string ext = "BYTE";
		double s = size;
		if (s > 1024) {
			s /= 1024;
			ext = "KB";
		}
		if (s > 1024) {
			s /= 1024;
			ext = "MB";
		}
		if (s > 1024) {
			s /= 1024;
			ext = "GB";
		}
		return (s.ToString("f2") + ext);
	}

	/// <summary>
	/// Tallies loaded objects by exact runtime type and builds one "Type= Count=" line per type
	/// plus a total; the total line keeps Content non-empty.
	/// </summary>
	void PrintTypeOverview()
	{
		Dictionary<Type, UsedTypeOverView> Types = new Dictionary<Type, UsedTypeOverView>();
		UnityEngine.Object[] objs;
		objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
		foreach (UnityEngine.Object obj in objs) {
			Type type = obj.GetType().UnderlyingSystemType;
			UsedTypeOverView UsedType;
			if (Types.TryGetValue(type, out UsedType)) {
				UsedType.Count++;
				// Stores the updated entry back under its key so the incremented count is kept
				// even when the entry is a copy.
				Types[type] = UsedType;
			}else {
				UsedType = new UsedTypeOverView();
				UsedType.type = type;
				UsedType.Count = 1;
				Types.Add(type,UsedType);
			}
		}
		//PrintInfo
		string dateFormat = "yyyy/MM/dd";
		string DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/",string.Empty);
		string Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\";
		string Content =  string.Empty;
		UsedTypeOverView[] TypesInfo = new UsedTypeOverView[Types.Count];
		Types.Values.CopyTo(TypesInfo,0);
		foreach (UsedTypeOverView Info in TypesInfo) {
			Content += string.Format("Type={0}    Count={1}", Info.type, Info.Count) + LineBreak;
		}
		Content += string.Format("Total TypeCount={0}", TypesInfo.Length) + LineBreak;
		// write file
		if (Content != string.Empty) {
			if (!Directory.Exists(Folder)) {
				Directory.CreateDirectory(Folder);
			}
			dateFormat = "HH_mm_ss";
		}
	}

	/// <summary>
	/// Draws the overlay text. The extra labels go below the 14 type rows at row 14+Count: Mono
	/// heap at y=360, used size at 380, usedHeapSize at 400, the method-monitor line at 420.
	/// </summary>
	void ShowMemInfo()
	{
		string Content =  string.Empty;
		int Count = 0;
		long Size = 0;
		GUIStyle LabelStyle = new GUIStyle();
		Size = mono_gc_get_heap_size();
		_MemoryInfo = "mono_gc_get_heap_size: " + ConvertSize(Size);
		GUI.Label(new Rect(10f, _PanelTop + (ObjectTypes.Length + Count) * _ObjectHeight, 300f, _ObjectHeight), _MemoryInfo);
		Count++;
		
		Size = mono_gc_get_used_size();
		_MemoryInfo = "mono_gc_get_used_size: " + ConvertSize(Size);
		GUI.Label(new Rect(10f, _PanelTop + (ObjectTypes.Length + Count) * _ObjectHeight, 300f, _ObjectHeight), _MemoryInfo);
		Count++;
		
		Size = UnityEngine.Profiler.usedHeapSize;
		_MemoryInfo = "usedHeapSize: " + ConvertSize(Size);
		GUI.Label(new Rect(10f, _PanelTop + (ObjectTypes.Length + Count) * _ObjectHeight, 300f, _ObjectHeight), _MemoryInfo);
		Count++;
		
		LabelStyle.normal.textColor = Color.yellow;
		GUI.Label(new Rect(10f, _PanelTop + (ObjectTypes.Length + Count) * _ObjectHeight, 1000f, _ObjectHeight),  MethodMonitor.Instance.GetSimpleInfo(), LabelStyle);
		Count++;
		
		if (_TraceTypeID >= 0) {
			// The traced type is rescanned and sorted on every OnGUI call, without the 0.5 s
			// limit.
			ObjectMemoryInfo[] TopObject = GetTopCostObject(ObjectTypes[_TraceTypeID].ObjectType, 30);
			if (TopObject != null) {
				for (int i = 0; i < TopObject.Length; i++) {
					if (TopObject[i].Object == null) {
						continue;
					}
					_MemoryInfo = TopObject[i].Object.name + ": " + ConvertSize(TopObject[i].MemoryUsed);
					GUI.Label(new Rect(400f, _PanelTop + i * _ObjectHeight, 300f, _ObjectHeight), _MemoryInfo);
				}
			}
			if (TraceRTexture) {
				GUI.DrawTexture(new Rect(600, _PanelTop, TraceRTexture.width, TraceRTexture.height), TraceRTexture);
			}
			TopObject = null;
		}
		//Print All
		for (int i = 0; i < ObjectTypes.Length; i++) {
			Content = ConvertSize(ObjectTypes[i].MemoryUsed);
			_MemoryInfo = ObjectTypes[i].TypeName + ": " + Content + " Count="+ ObjectTypes[i].ObjectCount;
			GUI.Label(new Rect(10f, _PanelTop + i * _ObjectHeight, 350f, _ObjectHeight), _MemoryInfo);
		}
		// The type rows are drawn before this check, so they show values up to 0.5 s old; the
		// refresh itself is throttled.
		if ((Time.realtimeSinceStartup - _LastUpdateTick) < 0.5f) {
			return;
		}
		GetMemoryUsed();
		_LastUpdateTick = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Gets every object of the type in the current sort order and writes a name back onto each. An
	/// AssetBundle with an empty name is renamed after its mainAsset when one exists. This changes
	/// live object names.
	/// </summary>
	ObjectMemoryInfo[] GetObjectsInfo(Type type, ref int Count, ref long Size)
	{
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(type);
		// The GetTopCostObject result has one entry per found object, in the current sort order,
		// so each entry's own Object is used rather than objs[i].
		ObjectMemoryInfo[] MemoryInfos  = GetTopCostObject(type, objs.Length);
		for (int i = 0; i < MemoryInfos.Length; i++) {
			string Path = string.Empty;
			if (Path == string.Empty) {
				Path = MemoryInfos[i].Object.name;
			}
			if ((type == typeof(AssetBundle)) && Path == string.Empty && MemoryInfos[i].Object is AssetBundle) {
				AssetBundle Bundle = MemoryInfos[i].Object as AssetBundle;
				if (Bundle.mainAsset) {
					Path = Bundle.mainAsset.name;
				}
				
			}
			MemoryInfos[i].Object.name = Path;
		}
		return MemoryInfos;
	}
	/// <summary>
	/// Refreshes every slot. MaxMemoryUsed keeps the peak across calls, and the count is written
	/// through ref into the array slot.
	/// </summary>
	void GetMemoryUsed()
	{
		//UnityEngine.Object include texture and material
		for (int iLoop = 0; iLoop < ObjectTypes.Length; iLoop++) {
			ObjectTypes[iLoop].MemoryUsed = GetMemorySize(ObjectTypes[iLoop].ObjectType, ref ObjectTypes[iLoop].ObjectCount);
			ObjectTypes[iLoop].MaxMemoryUsed = Math.Max(ObjectTypes[iLoop].MaxMemoryUsed, ObjectTypes[iLoop].MemoryUsed);
		}
	}
	/// <summary>
	/// Resolves a relative path against Application.dataPath and returns the file length, or 0 when
	/// the file is missing. With "/p/Assets" and "b/x", Replace gives "/p/b/x". Replace changes
	/// every "Assets" in the path.
	/// </summary>
	long GetBundleSize(string RelatedPath)//Registed Path to file
	{
		long Size = 0;
		string Path = Application.dataPath;
		if (Path.Contains("Assets")) {
			Path = Path.Replace("Assets", RelatedPath);
		} else {
			Path = Path + "/..//" + RelatedPath;
		}
		FileInfo Info = new FileInfo(Path);
		if (Info.Exists) {
			Size = Info.Length;
		}
		return Size;
	}
	void PrintBundlePoolSize(int SceneID)
	{
		string content = string.Empty;
		string dateFormat = "yyyy/MM/dd";
		string DateStr = System.DateTime.Now.ToString(dateFormat).Replace("/",string.Empty);
		string Folder = System.IO.Directory.GetCurrentDirectory() + "\\Profile\\" + DateStr + "\\BundlePoolSize\\";
		string FilePath = string.Empty;
		//write content
		if (content != string.Empty) {
			if (!Directory.Exists(Folder)) {
				Directory.CreateDirectory(Folder);
			}
			dateFormat = "HH_mm_ss";
			string Time = System.DateTime.Now.ToString(dateFormat);
			FilePath = (Folder + Time + ".txt");
			File.WriteAllText(FilePath,content);
		}
	}

	/// <summary>
	/// Draws the control buttons. The unlabeled button at row -1 clears tracing; each type row has
	/// a button that selects that type.
	/// </summary>
	void ShowButton()
	{
		if (GUI.Button(new Rect(350f, _PanelTop - _ObjectHeight, 50f, _ObjectHeight), string.Empty)) {
			_TraceTypeID = -1;
		}
		for (int i = 0; i < ObjectTypes.Length; i++) {
			if (GUI.Button(new Rect(350f, _PanelTop + i * _ObjectHeight, 50f, _ObjectHeight), ObjectTypes[i].TypeName)) {
				// ObjectTypes has 14 slots, so the index fits in a byte.
				_TraceTypeID = (byte)i;
				if (ObjectTypes[_TraceTypeID].ObjectType != typeof(RenderTexture)) {
					TraceRTexture = null;
				}
			}
		}
		int yPos = 2;
		if (GUI.Button(new Rect(350f, _PanelTop - _ObjectHeight * yPos, 105f, _ObjectHeight), "LogInfo")) {
			PrintMemoryUsed(PrintCause.Cause_Debug, _CurrentSceneID);
			PrintGameObjectAndComponentInfo();
		}
		if (GUI.Button(new Rect(350f, _PanelTop - _ObjectHeight * yPos, 210f, _ObjectHeight), "LoadMessage")) {
			if (!File.Exists(MessageLogPath)) {
				return;
			}
			// Drops earlier records before reloading. Each record is a 4-byte tag, a 4-byte length
			// read with BitConverter in machine byte order, then that many payload bytes. Reading
			// stops when PeekChar no longer returns a positive value.
			_RecordMessage.Clear();
			FileStream aFile=new FileStream(MessageLogPath,FileMode.Open);
			BinaryReader r=new BinaryReader(aFile);
			while(r.PeekChar()>0)
			{
				byte[] Sign= new byte[4];
				Sign = r.ReadBytes(Sign.Length);
				byte[] BufLen = new byte[4];
				BufLen = r.ReadBytes(BufLen.Length);
				byte[] Buffer = new byte[BitConverter.ToInt32(BufLen,0)];
				Buffer = r.ReadBytes(Buffer.Length);
				_RecordMessage.Enqueue(Buffer);
			}
			r.Close();
			aFile.Close();
		}
		if (GUI.Button(new Rect(560f, _PanelTop - _ObjectHeight * yPos, 210f, _ObjectHeight), "StepMessage")) {
			if (_RecordMessage.Count <= 0) {
				return;
			}
			// Replays one record per click, oldest first.
			MessageDelegate(_RecordMessage.Dequeue());
		}
	}
	/// <summary>
	/// Stretches the rectangle to the current screen size; DrawTexture scales the fixed-size image
	/// to fit.
	/// </summary>
	void ShowBackground()
	{
		if (Screen.width != Background.Rectangle.width ||
		     Screen.height != Background.Rectangle.height) {
			Background.Rectangle.width = Screen.width;
			Background.Rectangle.height = Screen.height;
		}
		GUI.DrawTexture(Background.Rectangle, Background.Image);
	}
	/// <summary>
	/// Sort toggles that act as a radio pair. Clicking the toggle that is already on returns false
	/// and leaves _SortKind unchanged, so one order always stays selected.
	/// </summary>
	void ShowToggle()
	{
		bool SortBySize = false;
		bool SortbyName = false;
		switch (_SortKind) {
		case SortKind.SortbySize:
			SortBySize = true;
			break;
		case SortKind.SortbyName:
			SortbyName = true;
			break;
		}
		if (GUI.Toggle(new Rect(410f, _PanelTop - _ObjectHeight, 100f, _ObjectHeight), 
		           SortBySize, "SortBySize")) {
			_SortKind = SortKind.SortbySize;
			SortbyName = false;
		}
		if (GUI.Toggle(new Rect(510f, _PanelTop - _ObjectHeight, 100f, _ObjectHeight), 
		           SortbyName, "SortbByName")) {
			_SortKind = SortKind.SortbyName;
			SortBySize = false;
		}
	}
	void ShowVisibleBtn()
	{
		GUIStyle ButtonStyle = new GUIStyle(GUI.skin.button);
		// On 1920x1080 the button is 192x108 at (1728, 648) with a font size of 45.
		ButtonStyle.fontSize = Mathf.Min(Screen.width, Screen.height) / 24;
		int Width = Screen.width / 10;
		int Height = Screen.height / 10;
		int PosX = Screen.width - Width;
		int PosY = Screen.height / 2 + Height;
		if (GUI.Button(new Rect(PosX, PosY, Width, Height), "Alt+F9", ButtonStyle)) {
			_Visible = !_Visible;
		}
	}
	/// <summary>
	/// The visibility button is drawn first so it stays reachable while hidden, and the background
	/// is drawn before the labels so the text sits on top.
	/// </summary>
	void OnGUI()
	{
		ShowVisibleBtn();
		if (!_Visible) {
			return;
		}
		ShowBackground();
		ShowMemInfo();
		ShowButton();
		ShowToggle();
	}
#endregion

#region Unity Memory Profiler
	/// <summary>
	/// Resets the count to 0 and sums the runtime size of every loaded object of the type,
	/// subclasses included; returns 0 when there are none.
	/// </summary>
	long GetMemorySize(Type type,ref int ObjectCount)
	{
		long Size = 0;
		ObjectCount = 0;
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(type);
		if (objs == null || objs.Length < 1) {
			return (0);
		}
		ObjectCount = objs.Length;
		foreach (UnityEngine.Object obj in objs) {
			Size += UnityEngine.Profiler.GetRuntimeMemorySize(obj);
		}
		return (Size);
	}
	/// <summary>
	/// Unsorted per-object sizes, or null when PrintDetail is false.
	/// </summary>
	ObjectMemoryInfo[] GetMemInfo(Type type)
	{
		ObjectMemoryInfo[] MemInfo = null;
		if (PrintDetail) {
			UnityEngine.Object[] objs = null;
			objs = Resources.FindObjectsOfTypeAll(type);
			MemInfo = new ObjectMemoryInfo[objs.Length];
			for (int i = 0; i < objs.Length; i++) {
				MemInfo[i].Object = objs[i];
				MemInfo[i].MemoryUsed = UnityEngine.Profiler.GetRuntimeMemorySize(objs[i]);
				string Path = string.Empty;
				if (Path != string.Empty) {
					MemInfo[i].FilePath = Path;
				}
			}
		}
		return MemInfo;
	}
	/// <summary>
	/// Collects all objects of the type, sorts them, and copies the first TopCount, clamped to the
	/// number found. The name order is ascending and case-insensitive; the size order is largest
	/// first, so sizes 5, 9, 2 with TopCount 2 give 9, 5. The comparers return -1, 0 or 1
	/// consistently, as Array.Sort requires.
	/// </summary>
	ObjectMemoryInfo[] GetTopCostObject(Type type, int TopCount)
	{
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(type);
		ObjectMemoryInfo[] Datas  = new ObjectMemoryInfo[objs.Length];
		for (int i = 0; i < objs.Length; i++) {
			Datas[i].Object = objs[i];
			Datas[i].MemoryUsed = UnityEngine.Profiler.GetRuntimeMemorySize(objs[i]);
			string Path = string.Empty;
			if (Path != string.Empty) {
				Datas[i].Object.name = Path;
			}
		}
		switch (_SortKind) {
		case SortKind.SortbyName:
			Array.Sort(Datas, (a, b) => CompareNameMore(a, b) ? 1 : (CompareNameMore(b, a) ? -1 : 0));
			break;
		case SortKind.SortbySize:
			Array.Sort(Datas, (a, b) => CompareSizeMore(a, b) ? -1 : (CompareSizeMore(b, a) ? 1 : 0));
			break;
		}
		TopCount = Math.Min(TopCount, Datas.Length);
		ObjectMemoryInfo[] TopInfo = new ObjectMemoryInfo[TopCount];
		for (int i = 0; i < TopCount; i++) {
			TopInfo[i] = Datas[i];
		}
		return TopInfo;
	}
	bool CompareSizeMore(ObjectMemoryInfo Item1, ObjectMemoryInfo Item2)
	{
		return (Item1.MemoryUsed > Item2.MemoryUsed);
	}
	bool CompareNameMore(ObjectMemoryInfo Item1, ObjectMemoryInfo Item2)
	{
		string Name1 = Item1.Object.name, Name2 = Item2.Object.name;
		string Path1 = string.Empty,Path2 = string.Empty;
		if (Path1 != string.Empty) {
			Name1 = Path1;
		}
		if (Path2 != string.Empty) {
			Name2 = Path2;
		}
		// Names are lowercased so letter case does not affect name sorting.
		Name1 = Name1.ToLower();
		Name2 = Name2.ToLower();
		return (Name1.CompareTo(Name2) > 0);
	}
	bool CompareTypeCount(UsedTypeOverView Item1, UsedTypeOverView Item2)
	{
		return (Item1.Count > Item2.Count);
	}
#endregion
#region AutoProfiler
	/// <summary>
	/// Forwards to MethodMonitor only when an instance exists and PrintDetail is on.
	/// BeginSample(string) checks only the instance, so it still starts a sample when PrintDetail
	/// is off.
	/// </summary>
	public static void BeginSample()
	{
		if (null == _Instance)
			return;
		if (!_Instance.PrintDetail)
			return;
		MethodMonitor.Instance.BeginMonitor(string.Empty);		
	}
	public static void EndSample()
	{
		if (null == _Instance)
			return;
		if (!_Instance.PrintDetail)
			return;
		MethodMonitor.Instance.EndMonitor();		
	}
	public static void BeginSample(string Param)
	{
		if (null == _Instance)
			return;
		MethodMonitor.Instance.BeginMonitor(Param);	
	}
#endregion
}
