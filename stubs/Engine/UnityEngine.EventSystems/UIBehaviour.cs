// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of UI components, with the messages as overridable methods.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>Whether the component is enabled on an active object.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
