/*
 * Immutable pair of UI manager flags: whether a form can be closed by a close-all, and whether it
 * needs a drag component.
 */
namespace Game.Logic
{
    internal struct RUIMngInfo
    {
        private bool FCanBeAllClose;

        private bool FNeedDragComp;

        public bool CanBeAllClose => FCanBeAllClose;

        public bool NeedDragComp => FNeedDragComp;

        public RUIMngInfo(bool bCanBeAllClose, bool bNeedDrag)
        {
            FCanBeAllClose = bCanBeAllClose;
            FNeedDragComp = bNeedDrag;
        }
    }
}
