// Stand-in of the Unity engine (UnityEngine.Behaviour): written for this project's headless build, not the engine itself.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_bEnabled = true;

        // 切換時對 MonoBehaviour 呼叫 OnEnable / OnDisable (物件在場景中啟用時)
        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !m_bDestroyed && m_cGameObject != null && m_cGameObject.activeInHierarchy && mb.m_bAwoken)
                    Engine.CallLife(mb, value ? CoreLife.OnEnable : CoreLife.OnDisable);
            }
        }
        public bool isActiveAndEnabled { get { return m_bEnabled && m_cGameObject != null && m_cGameObject.activeInHierarchy; } }
    }
}
