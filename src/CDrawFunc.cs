/*
 * Static helpers for immediate-mode drawing from OnGUI: textures with optional alpha, tint, source
 * sub-rects and borders, one horizontal strip of a stacked texture, single-pixel lines, shadowed
 * labels, and a text field that merges IME input. Each texture helper first passes CheckCanDraw,
 * so it draws only on Repaint events and only with a non-null texture. DrawText does its own
 * Repaint check instead. Helpers that change GUI.color or GUI.matrix save the value first and
 * restore it after drawing, so later GUI calls in the same OnGUI pass are not affected. The line
 * helpers share one cached 1×1 texture and the color last written into it.
 */
using UnityEngine;

    //==================================================================
    // 所有繪圖相關的function
    // 會畫兩次是為了將文字畫出陰影效果
    //==================================================================
public class CDrawFunc : MonoBehaviour
{
	//-------------------------------------------------------------
	// 判斷可否draw
	// 是否為OnGUI觸發絕對前提
	// 傳入的texture是否為null
	//-------------------------------------------------------------
	static bool CheckCanDraw( Texture cTexture)
	{			
		// OnGUI is also called for Layout and input events, and drawing only on Repaint issues
		// each texture once per frame. A null texture, or no current event at all (outside OnGUI),
		// also returns false.
		if(cTexture != null
           && Event.current != null
           && Event.current.type == EventType.Repaint)
		{
			return true;
			
		}
		
		return false;
	}
	
	//-------------------------------------------------------------
	// 畫圖片
	//-------------------------------------------------------------
	public static void DrawPic( Texture	tTexture, int iShowX, int iShowY)
	{
		if( CheckCanDraw(tTexture) == false)
		{ return;	}
		
		// The rect uses the texture's own pixel size, so the image is drawn unscaled with its
		// top-left at (iShowX, iShowY). For example, a 64×32 texture at (10,20) covers x 10..74
		// and y 20..52.
		Rect cRect = new Rect( iShowX , iShowY, tTexture.width, tTexture.height);

		DrawPic(tTexture,cRect);
		
	}
	
	//-------------------------------------------------------------
	// 畫圖片 Rect
	//-------------------------------------------------------------
	public static void DrawPic( Texture aTexture, Rect aDRect)
	{
		if( CheckCanDraw(aTexture) == false)
		{ return;	}
		
		GUI.DrawTexture(aDRect,aTexture);

	}
	
	//-------------------------------------------------------------
	// 可控制alpha值 畫圖片
	//-------------------------------------------------------------
	public static void DrawPic( Texture aTexture, Rect aDRect,float aAlpha)
	{
		if( CheckCanDraw(aTexture) == false)
		{ return;	}
		
		// Saved so the alpha affects only this texture, because GUI.color multiplies every later
		// GUI draw until it is restored below.
		Color colTemp = GUI.color;

		// White keeps the texture's own colors and only alpha changes. For example, 0.5 draws the
		// texture half transparent.
		GUI.color = new Color(1,1,1,aAlpha);

		GUI.DrawTexture(aDRect,aTexture);
		
		//==================================================
		// 還原原有的色彩
		GUI.color = colTemp;
	}

	//-------------------------------------------------------------
	// 依傳入指定區域 
    // 預設Border為0,0,0，topRight是為 == clipRect的right/top
    // 取兩個角來使用 如果 Material 有裝尺放圖的shader
    // 圖才能不變形
	//-------------------------------------------------------------
	public static void DrawPic( Texture cTexture,Rect DestRC, Rect SrcRC)
	{

		if( CheckCanDraw(cTexture) == false)
		{ return;	}
		
		// SrcRC is in normalized texture coordinates (0..1), so Rect(0,0,0.5,1) takes the left
		// half of the texture and stretches it into DestRC.
		Graphics.DrawTexture( DestRC, cTexture, SrcRC, 0,0,0,0);
	}
	
	public static void DrawPic( Texture cTexture,Rect DestRC, Rect SrcRC, float fAlpha)
	{

		if( CheckCanDraw(cTexture) == false)
		{ return;	}
		// The tint passed to Graphics.DrawTexture has RGB 0.5 and fAlpha as its alpha. Unlike the
		// GUI.color overloads, no GUI state is changed here, so nothing needs restoring.
		Color tempColor = new Color( 0.5f,0.5f,0.5f, fAlpha);

		// The four zero borders mean the source region is stretched to DestRC with no fixed edges.
		Graphics.DrawTexture(DestRC, cTexture, SrcRC,0,0,0,0,tempColor);
	}
	
	//-------------------------------------------------------------
	// 利用DrawTexture去畫圖
	//-------------------------------------------------------------
	public static void NewDrawPic( Texture aTexture, Rect aDRect)
	{
		if( CheckCanDraw(aTexture) == false)
		{ return;	}
		
		// 校正一樣丟進來的Rect 是右上角算x,y 要修正成左下角
		aDRect = new Rect( aDRect.x , Screen.height - aDRect.y , aDRect.width , aDRect.height );
		
		// The y of the rect has been replaced by Screen.height - y before drawing, while x, width
		// and height stay as given. For example, on a 600-pixel-high screen, y = 100 becomes 500.
		GUI.DrawTexture( aDRect , aTexture );
	}
	
	public static void NewDrawPic( Rect DRect,
                               Texture texture,
                               Rect	ClipRect,
                               int	iLeftBorder,
                               int	iRightBorder,
                               int	iTopBorder,
                               int 	iBottomBorder,
                              Color	color)
	{
		if( CheckCanDraw(texture) == false)
		{ return;	}
		
		// The border values are pixels of the texture that stay unscaled while the middle
		// stretches to fill DRect. ClipRect is the normalized source region, and color tints the
		// result.
		Graphics.DrawTexture( DRect , texture , ClipRect , iLeftBorder , iRightBorder , iTopBorder , iBottomBorder , color );
	}
	
	//-------------------------------------------------------------
	// 指定繪圖顏色 畫一張圖出來
	// 若之前有先畫過一個灰的再把圖疊在上面並指定顏色
	// 外面進度條經常要畫二種顏色 所以之前畫的顏色都會影響
	// 因此針對畫出來後還原之前圖片應有的色彩需寫入
	//-------------------------------------------------------------
	public static void DrawPicColor(Texture cTexture, Rect DestRC, Color DrawColor)
	{
		if( CheckCanDraw(cTexture) == false)
		{ return;	}
		
		
		//===================================
		// 用暫時變數紀錄下來 紀錄現行的顏色
		Color TempColor = GUI.color;
			
		// GUI.color multiplies the texture's colors, so white draws the texture unchanged and
		// (1,0,0,1) keeps only its red channel.
		GUI.color = DrawColor; // 設定要用的顏色
		GUI.DrawTexture(DestRC, cTexture);
		
		//==================================================
		// 還原原有的色彩
		GUI.color = TempColor;
	}
	
	//-------------------------------------------------------------
	// 划出圖片的其中一節
	//-------------------------------------------------------------
	public static void DrawSegmentPic( Texture PicTexture, byte byTotalPicStep, byte bySegmentIdx, int iShowX, int iShowY)
	{
		if( CheckCanDraw(PicTexture) == false)
		{ return;	}
		
		// This is the height of one strip as a fraction of the texture. For example,
		// byTotalPicStep 4 gives 0.25.
		float fPicHeightStep 	= 1.0f/ byTotalPicStep;
		
									// GUIy 右下到左上，所以Dest的Y要轉換
		Rect DestRect 	= new Rect( iShowX , Screen.height - ( iShowY )	, PicTexture.width , PicTexture.height * fPicHeightStep );
		// Texture y starts at the bottom, so the segment index counts strips from the top. With 4
		// steps, index 1 gives y = 0.25*(4-1) = 0.75, the top quarter, and index 4 gives y = 0,
		// the bottom quarter.
		Rect SrcRect 	= new Rect( 0.0f , 0.0f+ ( fPicHeightStep * ( byTotalPicStep -  bySegmentIdx ) ) , 1.0f , 1.0f * fPicHeightStep  );

		// The destination height is the texture height times the step, so a 128-pixel texture
		// split into 4 strips draws a 32-pixel strip. Its y was set to Screen.height - iShowY
		// above.
		Graphics.DrawTexture( DestRect, PicTexture, SrcRect,0,0,0,0);

	}
	



#region - - - - - - - - - - - - - - - - - - - - - - - - - - - Line -

							////////////////////////////////////////
							/// Line
							///
							/// <calling>
							/// DrawLine( Rect rec)
							/// DrawLine( Rect rec, color)
							/// DrawLine( Rect rec, width)
							/// DrawLine( Rect rec, color, width)
							///
							/// DrawLine( Vector2 pointA, Vector2 pointB)
							/// DrawLine( Vector2 pointA, Vector2 pointB, color)
							/// DrawLine( Vector2 pointA, Vector2 pointB, width)
							/// DrawLine( Vector2 pointA, Vector2 pointB, color, width)
							////////////////////////////////////////
							static Color lastColor;
							/// <summary>
							/// One 1×1 texture is reused by every DrawLine call. lastColor holds
							/// the color last written into it, so SetPixel and Apply run only when
							/// a different color is asked for.
							/// </summary>
							static Texture2D lineTex;

							/// <summary>
							/// Overloads that leave out color use GUI.contentColor, and those that
							/// leave out width use 1.
							/// </summary>
							public static void DrawLine (Rect rect) { DrawLine(rect, GUI.contentColor, 1f); }
							public static void DrawLine (Rect rect, Color color) { DrawLine(rect, color, 1f); }
							public static void DrawLine (Rect rect, float width) { DrawLine(rect, GUI.contentColor, width); }
							/// <summary>
							/// A Rect is drawn as its diagonal, from corner (x, y) to the opposite
							/// corner (x+width, y+height).
							/// </summary>
							public static void DrawLine (Rect rect, Color color, float width) { DrawLine(new Vector2(rect.x, rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width); }
							
							/// <summary>
							/// The point overloads fill in the same defaults and all end in the
							/// four-argument version.
							/// </summary>
							public static void DrawLine (Vector2 pointA, Vector2 pointB) { DrawLine(pointA, pointB, GUI.contentColor, 1f); }
							public static void DrawLine (Vector2 pointA, Vector2 pointB, Color color) { DrawLine(pointA, pointB, color, 1f); }
							public static void DrawLine (Vector2 pointA, Vector2 pointB, float width) { DrawLine(pointA, pointB, GUI.contentColor, width); }
							public static void DrawLine (Vector2 pointA, Vector2 pointB, Color color, float width) {
								// Save the current GUI matrix, since we're going to make changes to it.
								Matrix4x4 matrix = GUI.matrix;

								// Generate a single pixel texture if it doesn't exist
								if (!lineTex) { lineTex = new Texture2D(1, 1); }

								// Change the texture's color if it dont' match
								if(color != lastColor)
								{
									// Apply uploads the changed pixel to the GPU; without it the
									// texture keeps drawing its old color.
									lineTex.SetPixel(0, 0, color);
									lineTex.Apply();
									lastColor = color;
								}
								
								// Calculate degrees from points.VECTOR是向量
								float degrees = Vector3.Angle(pointB-pointA, Vector2.right);
								// Vector3.Angle is unsigned (0–180), so the sign comes from
								// comparing the y values. GUI y grows downward, so A(0,0) to
								// B(10,10) gives 45, and A(0,10) to B(10,0) gives -45.
								if(pointA.y > pointB.y) { degrees = -degrees; }
								
								// Fix UVs到texture上的一個座標
								GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x, pointA.y+0.5f));
								// Both calls fold into GUI.matrix. The 1×1 rect drawn next is
								// first stretched to the segment length by width, then turned
								// about pointA. The scale pivot sits at pointA.y + 0.5, the middle
								// of the pixel, so thickness spreads evenly: width 3 maps the
								// rect's y-range 0..1 to -1..2 around pointA.y.
								GUIUtility.RotateAroundPivot ( degrees, pointA);
								
								// Draw the line
								GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);

								// Restore the GUI matrix.還原以前GUI matrix 
								GUI.matrix = matrix;
							}
							//-------------------------------------------------------------
							// 畫出文字有陰影效果
							// 畫二次: 先黑色陰影 再主色
							//-------------------------------------------------------------
							public static void DrawText_withBG(string strMsg , float fPosX, float fPosY,
																byte byMainTextColor = 1,
																int		iFontSize = 0)
							{
															// 顔色是黑白 且有一定程度的相反
								CDrawFunc.DrawText(		strMsg,
														new Vector2( fPosX + 1, fPosY + 1) ,
														2,
														iFontSize);
																	
								// The first pass above uses color type 2 (black), offset one pixel
								// right and down, as the shadow. This second pass draws the main
								// color at the exact position so it sits on top. The default
								// byMainTextColor of 1 is white.
								CDrawFunc.DrawText(		strMsg,
														new Vector2( fPosX , fPosY),
														byMainTextColor,
														iFontSize);
							}

							//---------------------------------------------------------------
							// DrawText 遷就部分字會多空白使部分情況不能或用PtRightTop
							// 字串長度* 字格長寬
							//---------------------------------------------------------------
							public static void DrawText(	string strText,
														Vector2		PtLeftTop,
														byte		ColorType,
														int			iFontSize = 0)
							{

								// 判斷可否draw
								if( Event.current == null 
									|| Event.current.type.Equals(EventType.Repaint) == false )
								{ return;	}
								
								// Null or empty text draws nothing. The Repaint check above is
								// done inline because DrawText has no texture to hand to
								// CheckCanDraw.
								if( string.IsNullOrEmpty(strText) == true)
								{ return;	}

								// A fresh style is made on each call. An iFontSize of 0 or less
								// keeps the style's default size.
								GUIStyle FontStyle = new GUIStyle();

								if( iFontSize > 0)
								{ FontStyle.fontSize = iFontSize;}
								
								//-------------------------------------------------------------
								// 定義字串長度小幅改變 因為有時會吃到空白字元
								// 判斷依ColorType
								//-------------------------------------------------------------
								int	WordWid= strText.Length *30;
								
								// The label is 30 pixels wide per character (12 characters give
								// 360) and is always 800 pixels high. ColorType 1–6 select white,
								// black, yellow, red, cyan and green. Any other value leaves the
								// fresh style's default text color.
								if( ColorType == 1)
								{
									//---------------------------------------------------------
									FontStyle.normal.textColor = new Color( 1f,1f,1f,1f);
								}
								else if( ColorType == 2)
								{
									//---------------------------------------------------------
									FontStyle.normal.textColor = new Color( 0f,0f,0f,1f);
								}
								else if( ColorType == 3)
								{
									//---------------------------------------------------------
									FontStyle.normal.textColor = Color.yellow;
								}
								else if( ColorType == 4)
								{
									//---------------------------------------------------------
									FontStyle.normal.textColor = Color.red;
								}
								else if( ColorType == 5)
								{
									//---------------------------------------------------------
									FontStyle.normal.textColor = Color.cyan;
								}
								else if( ColorType == 6)
								{
									//---------------------------------------------------------
									FontStyle.normal.textColor = Color.green;
								}
									
								GUI.Label( new Rect( 	PtLeftTop.x,
														PtLeftTop.y,
														WordWid,	// 給一大區塊 隨字串的字數
														800),
											strText,
											FontStyle);
											
								return;
							}
#endregion //- - - - - - - - - - - - - - - - - - - - - - - - - - - Line -


//-------------------------------------------------------------
// 放文字輸入區域(加控制編輯區位置)
//-------------------------------------------------------------
public static string ShowEditor( 	string	strFocusControlName,
									Texture2D texture,
									ref string strMsg,
									ref string strMsg2, 
									byte	byWordLenth,
									Rect 	ShowPos,
									Vector2 v2OffsetPos,
									RectOffset	RcOffset,
									TextAnchor	Alignment)
{

	//-------------------------------------------------------
	// 建造字型style
	//-------------------------------------------------------
	GUIStyle ChattingAreaStyle = new GUIStyle();
	// The background and layout settings come from the caller, and the text color is always white.
	ChattingAreaStyle.normal.background	= texture;
	ChattingAreaStyle.normal.textColor	= Color.white;
	ChattingAreaStyle.alignment 		= Alignment;
	ChattingAreaStyle.contentOffset 	= v2OffsetPos;
	ChattingAreaStyle.padding			= RcOffset;

	// Focus is known only by name. SetNextControlName below gives the text field this name, and
	// GetNameOfFocusedControl returns that name once the field holds focus.
	if( GUI.GetNameOfFocusedControl().Equals(strFocusControlName) == true)
	{


		//=================================================
		// strMsg2 最前存置初式作為比對用
		// 點方向鍵左右作為輸入分離出strMsg2
		if ( Input.GetMouseButtonDown(0) &&
			string.IsNullOrEmpty(Input.inputString) == false)
		{
			// The current text is stashed with a leading space, so strMsg2 is non-empty even when
			// strMsg was empty. The merge below strips the space again with Substring(1).
			if( string.IsNullOrEmpty(strMsg2) == true)
			{ strMsg2 = " " + strMsg; }
			// strMsg becomes the first half of inputString, using integer division. For example,
			// "abab" gives "ab", and a 5-character string gives its first 2 characters.
			strMsg = Input.inputString.Substring( 0, (int) Input.inputString.Length /2);
		}
		
		
		//=================================================
		// 編輯區Focus時andinputString 是空白andcompositionString 是空 andstrMsg2 不為空
		// 將strMsg2+strMsg 起來且因初式的space所以hack方式截掉
		// 但Backspace在文字輸入不算因此不用判斷 re3.5
		//=================  
		if( string.IsNullOrEmpty( Input.compositionString) == true
			&& string.IsNullOrEmpty(Input.inputString) == true
			&& string.IsNullOrEmpty(strMsg2)== false)
		{
			// This runs once no IME composition or typed characters remain, and it puts the
			// stashed text (without its space) back in front. For example, strMsg "hi" with
			// inputString "xyxy" stashes " hi" and sets "xy", then merges to "hixy". Clearing
			// strMsg2 makes the merge happen only once.
			strMsg	= strMsg2.Substring(1, strMsg2.Length -1) + strMsg;
			strMsg2 = string.Empty;
		}
		
		//=================================================
		// 偵測到按下Enter為換行字串
		// 把多餘換行拿掉避免只有一行文字卻偵測到換行
		//	re3.5
		//-------------------
		if ( Event.current.keyCode == KeyCode.Return	
			&& Event.current.rawType == EventType.KeyDown
			&& string.IsNullOrEmpty(Input.compositionString) == true)
		{
			// An Enter key-down while no IME composition is in progress removes every newline and
			// carriage return, so the text stays on one line.
			strMsg = strMsg.Replace( "\n", string.Empty);
			strMsg = strMsg.Replace( "\r", string.Empty);
		}
	}

	//-------------------------------------------------------
	// 否則編輯區沒有Focus時 隨意游移到其他區塊 這部分要先確認
	//-------------------------------------------------------
	else
	{
		//=================================================
		// 編輯區沒有Focus時andinputString 是空白andcompositionString 是空 andstrMsg2 不為空
		// 將strMsg2+strMsg 起來且因初式的space所以hack方式截掉
		// 但Backspace在文字輸入不算因此不用判斷 re3.5
		//=================  
		if( string.IsNullOrEmpty( Input.compositionString) == true
			&& string.IsNullOrEmpty(Input.inputString) == true
			&& string.IsNullOrEmpty(strMsg2)== false)
		{
			// This is the same merge as in the focused branch, so a stash left behind when focus
			// moves away is still folded back.
			strMsg	= strMsg2.Substring(1, strMsg2.Length -1) + strMsg;
			strMsg2 = string.Empty;
		}
		

	}

	// 為一個空白的控制textfield 指定起一名稱以便後續抓取哪個是Focus
	GUI.SetNextControlName (strFocusControlName);

	//-------------------------------------------------------
	// 依計算的出的比例將textfield拉出
	//-------------------------------------------------------
	strMsg = GUI.TextField(	ShowPos,
							strMsg,
							byWordLenth,
							ChattingAreaStyle  );

	// The edited text is already stored in ref strMsg, and returning it as well lets the caller
	// use either. byWordLenth is a byte, so input is capped at 255 characters at most.
	return strMsg;
}




//-------------------------------------------------------------
//	遇中文字會有字太密情形 要以中文字判斷一行 space要能調
//	目前把style fontstyle anchor 等 直接在配置處直接先配好(不public開啟參數調)
//-------------------------------------------------------------
public static void ShowWordLine(	string		sMsgInfo,
									TextAnchor	TextAnchorKind,
									bool		bShowBack,
									Color		Textcolor,
									int			iFontSize,
									Rect		RcShowPos,
									Vector2		v2OffsetPos,
									Texture		texture,
									RectOffset	Border)

{
	//===================================================================
	// 建font style
	//===================================================================
	GUIStyle ShowWordLineStyle		= new GUIStyle();
	ShowWordLineStyle.fontSize		= iFontSize;
	ShowWordLineStyle.alignment		= TextAnchorKind;
	ShowWordLineStyle.contentOffset	= new Vector2(v2OffsetPos.x, v2OffsetPos.y);	// 父區域內，剩於的框框排列

	if( texture != null)
	{
		// This is an as-cast, so a texture that is not a Texture2D gives no background. Border is
		// applied only when a texture is given.
		ShowWordLineStyle.normal.background	= texture as Texture2D;
		ShowWordLineStyle.border			= Border;
	}
	
	if( bShowBack == true)
	{
		//===================================================================
		// 先畫黑色的陰影字
		for( int i = 0 ; i <= 2 ; i++)
		{
			// Three black copies are drawn at 0, 1 and 2 pixels right and down. Each uses the
			// text's own alpha, so faded text gets an equally faded shadow.
			ShowWordLineStyle.normal.textColor	= new Color( 0f , 0f, 0f, Textcolor.a);
			GUI.Label( new Rect( RcShowPos.x + i, RcShowPos.y + i, RcShowPos.width, RcShowPos.height),
						sMsgInfo,
						ShowWordLineStyle);
		}
	}

	// The main color is set only after the shadow passes, because they share the style's
	// textColor. The final label at the unshifted rect covers the shadow drawn at offset 0.
	ShowWordLineStyle.normal.textColor	= Textcolor;

	GUI.Label( RcShowPos, sMsgInfo, ShowWordLineStyle);
}
}
