/*
 * Adds mouse text selection to an NGUI UILabel: press and drag set the start and end character
 * indices, shift-click moves the end, Ctrl+A selects everything and Ctrl+C copies the selection
 * with some bracket markup removed. SelectionStr draws a cursor texture above the label and a
 * highlight texture behind it, stores the selected substring and starts the cursor blinking. Keys
 * act only while the label is active, which select or release turns on; a change of the linked
 * scroll bar deselects and hides the overlay.
 */
using UnityEngine;

using System.Security;
using System.Security.Cryptography ;
using System.Text;

public class StringSelectionLabel : MonoBehaviour {

    public Texture curTexture;

	public Color curColor = Color.white;
	public Color highlightColor = Color.white;

    UILabel uiLabel;

    UITexture curUITexture;
    UITexture highlightUITexture;

	string selectStr = string.Empty;

    /// <summary>
    /// Character indices from GetCharacterIndexAtPosition; start can exceed end after a backward
    /// drag, so SelectionStr orders them before taking the substring.
    /// </summary>
    int start;
    int end;

    /// <summary>
    /// isSelection is set by a plain mouse event and cleared by shift-click, so the press that
    /// follows a shift-click does not reset start.
    /// </summary>
    bool isSelection = false;
    bool isActive = false;

    public UIScrollBar uiScrollBar;

    void Start()
    {
        uiLabel = gameObject.GetComponent<UILabel>();

        // Routes press, select and release to this script; release is sent to onSelect as well, so
        // releasing on the label also activates keys.
        UIEventTrigger trigger = uiLabel.gameObject.AddComponent<UIEventTrigger>();
        if (trigger != null)
        {
            EventDelegate.Add(trigger.onPress, onPress);
            EventDelegate.Add(trigger.onSelect, onSelect);
            EventDelegate.Add(trigger.onRelease, onSelect);
        }

        if (uiScrollBar != null)
        {
            // Any scroll bar change calls onDeselect by name, which clears isActive and hides the
            // overlay.
            uiScrollBar.onChange.Add(new EventDelegate(this, "onDeselect"));
        }
    }
	// Update is called once per frame
	void Update () {
	}

	void OnGUI ()
	{
        if (isActive)
        {
            bool ctrlPressed = (Event.current.modifiers & EventModifiers.Control) != 0;
            switch (Event.current.keyCode)
            {
                case KeyCode.A:
                    if (ctrlPressed)
                    {
                        // Using the event stops other GUI handlers from acting on the same key
                        // press.
                        Event.current.Use();
                        start = 0;
                        end = uiLabel.text.Length;
						SelectionStr();
                    }
                    break;

                case KeyCode.C:
                    if (ctrlPressed)
                    {
                        Event.current.Use();
						// Copies selectStr as last computed by SelectionStr, after stripping tags
						// with getStringWithInformal.
						NGUITools.clipboard = getStringWithInformal(selectStr);
                    }
                    break;
            }

            bool shiftPressed = (Event.current.modifiers & EventModifiers.Shift) != 0;

			if (Event.current.isMouse)
			{
				if (shiftPressed)
				{
					// Stops the blink before recomputing; SelectionStr starts it again.
					CancelInvoke("ChangeCurEnable");

					isSelection = false;
					end = uiLabel.GetCharacterIndexAtPosition(UICamera.lastHit.point, false);
					SelectionStr();
				}
				else
				{
					isSelection = true;
				}
			}
        }
	}

    void SelectionStr()
    {

        // Both widgets are created on the label's game object at the first selection, then reused
        // with the pivot refreshed.
        if (curUITexture == null)
        {
            curUITexture = NGUITools.AddWidget<UITexture>(uiLabel.cachedGameObject, int.MaxValue);
            curUITexture.mainTexture = curTexture;
            curUITexture.fillGeometry = false;
            curUITexture.pivot = uiLabel.pivot;
            // Cursor depth is one above the label and highlight depth one below, so the highlight
            // sits behind the text.
            curUITexture.depth = uiLabel.depth + 1;
            curUITexture.SetAnchor(uiLabel.cachedTransform);
        }
        else
        {
            curUITexture.pivot = uiLabel.pivot;
            curUITexture.MarkAsChanged();
            curUITexture.enabled = true;
        }

        if (highlightUITexture == null)
        {
            highlightUITexture = NGUITools.AddWidget<UITexture>(uiLabel.cachedGameObject, int.MaxValue);
            highlightUITexture.mainTexture = curTexture;
            highlightUITexture.fillGeometry = false;
            highlightUITexture.pivot = uiLabel.pivot;
            highlightUITexture.depth = uiLabel.depth - 1;
            highlightUITexture.SetAnchor(uiLabel.cachedTransform);
        }
        else
        {
            highlightUITexture.pivot = uiLabel.pivot;
            highlightUITexture.MarkAsChanged();
        }

        // With empty text, no overlay is printed and selectStr keeps its previous value.
        if (string.IsNullOrEmpty(uiLabel.text)) return;

        uiLabel.PrintOverlay(start, end, curUITexture.geometry, highlightUITexture.geometry, curColor, highlightColor);

        // The highlight shows only when PrintOverlay produced highlight vertices for the range.
        highlightUITexture.enabled = highlightUITexture.geometry.hasVertices;

        int iMax = Mathf.Max(start, end);
        int iMin = Mathf.Min(start, end);
        // Example: start 7 and end 3 give Substring(3, 4), the same text as start 3 and end 7.
        selectStr = uiLabel.text.Substring(iMin, iMax - iMin);

        // Toggles the cursor every 0.5 s, the first time 0.5 s from now.
        InvokeRepeating("ChangeCurEnable", 0.5f, 0.5f);
    }

    void ChangeCurEnable()
    {
        if (curUITexture != null)
        {
            curUITexture.enabled = !curUITexture.enabled;
        }
    }

    public void HideSelection()
    {
        CancelInvoke("ChangeCurEnable");

        if (highlightUITexture != null)
        {
            highlightUITexture.enabled = false;
        }
        if (curUITexture != null)
        {
            curUITexture.enabled = false;
        }
    }

    void onPress()
    {
        CancelInvoke("ChangeCurEnable");
        // Touch ID -1 is the left mouse button in NGUI; a press starts a new empty selection at
        // the hit point.
        if (isSelection && UICamera.currentTouchID == -1)
        {
            _dragCount = 0;
            start = uiLabel.GetCharacterIndexAtPosition(UICamera.lastHit.point, false);
            end = start;
            SelectionStr();
        }
    }

	/// <summary>
	/// Zero marks the first drag event after a press, where start is re-read from the hit point;
	/// later drag events move only end.
	/// </summary>
	int _dragCount = 0;

    void OnDrag()
    {
        CancelInvoke("ChangeCurEnable");

        if (UICamera.currentTouchID == -1)
        {
            if (_dragCount == 0)
            {
                start = uiLabel.GetCharacterIndexAtPosition(UICamera.lastHit.point, false);
            }
            _dragCount++;

            end = uiLabel.GetCharacterIndexAtPosition(UICamera.lastHit.point, false);
            SelectionStr();
        }
    }

    void onSelect()
    {
        isActive = true;
    }

    public void onDeselect()
    {
        isActive = false;
        HideSelection();
    }

	/// <summary>
	/// Copies str without tags whose content is b, i, s, u, starts with url, or is six characters
	/// passing the range check; any other '[' is kept with its text. Example: "[b]Hi[/b]" becomes
	/// "Hi[/b]", because "/b" matches no case.
	/// </summary>
	public static string getStringWithInformal(string str)
	{
		string temp = string.Empty;
		int len = str.Length;
		for(int i=0; i<len; i++)
		{
			if (str[i] == '[')
			{
                if (i + 1 >= len)
                {
                    temp += str[i];
                    continue;
                }

                // When the next character encodes to more than one byte in Encoding.Default, the
                // '[' is kept as text without looking for ']'.
                if (System.Text.Encoding.Default.GetBytes(str[i+1].ToString()).Length > 1)
				{
					temp += str[i];
					continue;
				}

                int iRightPos = str.IndexOf(']', i);
                if (iRightPos < 0)
                {
                    temp += str[i];
                    continue;
                }
                string type = str.Substring(i+1, iRightPos-i-1);

				if (type == "b" || type == "i" || type == "s" || type == "u" || type.StartsWith("url"))
				{
					i = iRightPos;    //[b],[i],[s],[u],[url
				}
				else if (type.Length == 6)	//rgb EncodeColor
				{
					// A tag is dropped only when all six characters pass the check; the first
					// failing character keeps the '[' and ends the scan, so "[ff0000]" is removed.
					for (int j=0; j<type.Length; j++)
					{
						if ((type[j] >= '0' && type[j] <= '9') || ( type[j] >= 'a' && type[j] <= 'z' ) || ( type[j] >= 'A' && type[j] <= 'F' ) )
						{
							if (j == 5)
							{
								i = iRightPos;
							}
							else
							{
								continue;
							}
						}
						else
						{
							temp += str[i];
							break;
						}
					}
				}
				else
				{
					temp += str[i];
				}
			}
			else
			{
				temp += str[i];
			}
		}
		return temp;
	}
}
