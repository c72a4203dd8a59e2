/*
 * On click, reads the URL under the last touch position from this object's UILabel and, when one
 * is found, writes it into the linked UIInput.
 */
using UnityEngine;

public class GetURLOnClick : MonoBehaviour
{
    public UIInput m_UInput;

	void OnClick ()
    {
        UILabel label = GetComponent<UILabel>();
        string url = string.Empty;
        if (label != null)
        {
            url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
        }
        if (m_UInput != null && !string.IsNullOrEmpty(url))
        {
            m_UInput.value = string.Empty;
            m_UInput.value = url;
        }
	}
}
