/*
 * Drag-drop item that keeps the base drop behaviour unchanged.
 */
using Game.Utility;
using UnityEngine;

public class CustomDrag : ExampleDragDropItem
{

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
    }
}
