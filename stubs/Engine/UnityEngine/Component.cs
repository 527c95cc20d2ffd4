// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour. The MonoBehaviour messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by reflection and
// called by Lifecycle and the PlayerLoop as Unity calls them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject go) => owner = go;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set
            {
                if (owner != null) owner.name = value;
                else base.name = value;
            }
        }

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
            // with an error and leaves both in place.
            if (this is Transform)
            {
                owner.DestroyNow();
                return;
            }
            Lifecycle.Destroying(this);
            owner?.RemoveComponent(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Frames = new Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        internal object Waiting;
        internal bool Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Frames.Push(routine);
        }
    }

    public class YieldInstruction
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;
        internal bool Enabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this);
    }
}
