/*
 * Drag-drop item for item slots, carrying a tag, an equipment image and the owning form type. It
 * cancels a drag when a second touch arrives and scales the drag movement. EnableUIColl turns item
 * colliders back on in every open item, compound, bank, storage, auto-throw, vendor and shelf
 * form.
 */
using Game.Logic;
using Game.Type;
using Game.Utility;
using UnityEngine;

public class CustomDragDropItem : UIDragDropItem
{
    private int m_iTag;

    private CTCY_EquipImage m_EquipImage;

    private E_FormType m_WhichForm;

    /// <summary>
    /// Divides drag movement; with a value of 2, a 10-pixel finger move moves the item 5 pixels.
    /// </summary>
    public float m_fScale = 1f;
    public int iTag => m_iTag;
    public CTCY_EquipImage EquipImage => m_EquipImage;
    public E_FormType WhichForm => m_WhichForm;

    protected override void OnDrag(Vector2 delta)
    {
        // More than one active touch ends the drag. When cloneOnDrag is set, this game object is
        // destroyed first.
        if (UICamera.activeTouches.Count > 1)
        {
            if (mDragging)
            {
                mDragging = false;
            }
            if (cloneOnDrag)
            {
                g_Func.DestroyAndGC(base.gameObject, false, false, false);
            }
            OnDragDropEnd();
        }
        else
        {
            delta /= m_fScale;
            base.OnDrag(delta);
        }
    }

    /// <summary>
    /// Records which slot, equipment image and form the dragged item belongs to.
    /// </summary>
    public void SetItemInfo(int iTag, CTCY_EquipImage eqimage, E_FormType eform)
    {
        m_iTag = iTag;
        m_EquipImage = eqimage;
        m_WhichForm = eform;
    }

    public void SetITag(int iTag)
    {
        m_iTag = iTag;
    }

    public void EnableUIColl()
    {
        // Each form is only touched if it exists and has a shown object (or is visible, for the
        // last three). Bank and storage also re-enable their grids.
        if (UIHandle.UI_ItemForm != null && UIHandle.UI_ItemForm.FShowObj != null)
        {
            UIHandle.UI_ItemForm.EnableItemColl();
        }
        if (UIHandle.UI_ComPoundForm != null && UIHandle.UI_ComPoundForm.FShowObj != null)
        {
            UIHandle.UI_ComPoundForm.EnableItemColl();
        }
        if (UIHandle.UI_BankForm != null && UIHandle.UI_BankForm.FShowObj != null)
        {
            UIHandle.UI_BankForm.EnableItemColl();
            if (UIHandle.UI_BankForm.BankGrid != null)
            {
                UIHandle.UI_BankForm.BankGrid.EnableItemColl();
            }
        }
        if (UIHandle.UI_StorageForm != null && UIHandle.UI_StorageForm.FShowObj != null)
        {
            UIHandle.UI_StorageForm.EnableItemColl();
            if (UIHandle.UI_StorageForm.StorageGrid != null)
            {
                UIHandle.UI_StorageForm.StorageGrid.EnableItemColl();
            }
        }
        if (UIHandle.UI_AutoPlayForm != null && UIHandle.UI_AutoPlayForm.mAutoThrowForm != null)
        {
            if (UIHandle.UI_AutoPlayForm.GetVisible())
            {
                UIHandle.UI_AutoPlayForm.mAutoThrowForm.EnableItemColl();
            }
        }
        if (UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible())
        {
            UIHandle.VenderForm.EnableItemColl();
        }
        if (UIHandle.ShelfForm != null && UIHandle.ShelfForm.GetVisible())
        {
            UIHandle.ShelfForm.EnableItemColl();
        }
    }
}
