// Stand-in of the Unity engine (UnityEngine.Renderer, reached through GameObject.renderer / Component.renderer):
// written for this project's headless build, not the engine itself. Nothing is drawn; it keeps its materials.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_aryMaterials = new Material[0];

        public Material material
        {
            get { return m_aryMaterials.Length > 0 ? m_aryMaterials[0] : null; }
            set
            {
                if (m_aryMaterials.Length == 0) m_aryMaterials = new Material[1];
                m_aryMaterials[0] = value;
            }
        }
        public Material[] materials
        {
            get { return (Material[])m_aryMaterials.Clone(); }
            set { m_aryMaterials = value ?? new Material[0]; }
        }
    }
}
