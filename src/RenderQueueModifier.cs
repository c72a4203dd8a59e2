using UnityEngine;

/// <summary>
/// 讓掛上的 3D 物件 (粒子等) 畫在指定 NGUI 元件的前面或後面.
/// 此處不繪圖, 只保留目標與排序方式.
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
    public enum RenderType
    {
        FRONT,  // 畫在目標前面
    }

    public UIWidget m_target = null;
    public RenderType m_type = RenderType.FRONT;
}
