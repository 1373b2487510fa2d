// Stand-in for UnityEngine.EventSystems' UIBehaviour (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
