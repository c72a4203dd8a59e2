/*
 * Hides a maze sprite while its rectangle is off screen and shows it when on screen, working out
 * the rectangle once from local position and sprite size. For block pieces with a parent panel it
 * also turns the panel on and off with the sprite and sets the panel depth from AdjFix while
 * visible.
 */
using UnityEngine;

namespace Game.Logic
{
    public class Maze_BlockObj : MonoBehaviour
    {
        UISprite m_UISpriteBlock;
        public UISprite UISpriteBlock
        {
            set { m_UISpriteBlock = value; }
            get { return m_UISpriteBlock; }
        }

        /// <summary>
        /// Computed once; FRcComplete stays true afterwards, so later moves or size changes do not
        /// update it.
        /// </summary>
        Rect m_rcShow = new Rect(0, 0, 0, 0);
        bool FRcComplete = false;

        public bool IsBlock = false;
        public int AdjFix = 0;
        public UIPanel Panel_Parent = null;

        /// <summary>
        /// Waits until the sprite exists and is enabled. Blocks offset the rectangle by half the
        /// height, other pieces by the full height: with y 100 and height 40, a block gets y 80 and
        /// any other piece y 60.
        /// </summary>
        private void CheckRCShowComplete()
        {
            if (FRcComplete)
                return;

            if (!m_UISpriteBlock)
                return;

            if (m_UISpriteBlock.enabled == false)
                return;

            if (IsBlock)
            {
                m_rcShow = new Rect(this.transform.localPosition.x, this.transform.localPosition.y - m_UISpriteBlock.height/2, m_UISpriteBlock.width, m_UISpriteBlock.height);
            }
            else
            {
                m_rcShow = new Rect(this.transform.localPosition.x, this.transform.localPosition.y - m_UISpriteBlock.height, m_UISpriteBlock.width, m_UISpriteBlock.height);
            }
            FRcComplete = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (!m_UISpriteBlock)
                return;

            CheckRCShowComplete();

            bool isInScreen = isInScreen = WL.isInScreen(m_rcShow);
            
            if (m_UISpriteBlock.enabled != isInScreen)
            {
                UISpriteBlock.enabled = isInScreen;
            }

            // Only block pieces with a parent panel have their panel depth and enabled state
            // driven here.
            if (IsBlock && Panel_Parent)
            {
                if(isInScreen)
                {
                    int iTmpFix = AdjFix;
                    if (!IsBlock)
                    {
                        iTmpFix -= m_UISpriteBlock.height / 2;
                    }

                    // Depth is assigned only when it differs, and only while the piece is on
                    // screen.
                    if (Panel_Parent.depth != iTmpFix)
                    {
                        Panel_Parent.depth = iTmpFix;
                    }
                }
                
                if (Panel_Parent.enabled != isInScreen)
                {
                    Panel_Parent.enabled = isInScreen;
                }
            }
        }
    }

}
