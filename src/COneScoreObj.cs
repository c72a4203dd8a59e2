/*
 * Groups the parent transform, rank, name and score labels and focus sprite of one score row.
 */
using UnityEngine;

public class COneScoreObj
{
    public Transform m_Parent = null;
    public UILabel m_Lab_Rank = null;
    public UILabel m_Lab_Name = null;
    public UILabel m_Lab_Score = null;
    public UISprite m_FocusPic = null;
}
