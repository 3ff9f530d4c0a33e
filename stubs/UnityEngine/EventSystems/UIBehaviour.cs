// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour, the base of the uGUI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Active in the hierarchy (a script here is not disabled on its own).</summary>
        public virtual bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }
}
