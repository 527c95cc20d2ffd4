/*
 * Drives two UI containers, one found on the TV root and one on the VR root. ToSpinner puts each
 * side's own spinner page into its container, and ToEmpty clears both. BannerLock adds or removes
 * the lock panel on the VR side only. Initialize must run before the other members, since they use
 * the containers it looks up.
 */
using UnityEngine;
using Zenject;

namespace App.Presentation
{
    using UIType = IContainer<RectTransform>;

    // Переключает модули условного вр-меню
    public class FrontSpaceRouter : MonoBehaviour, IInitializable
    {
        [SerializeField] GameObject tvRoot;
        [SerializeField] GameObject vrRoot;

        UIType tvContainer;
        UIType vrContainer;

        [SerializeField] GameObject lockPanel;
        
        [SerializeField] public RectTransform tvSpinnerPage;
        [SerializeField] public RectTransform vrSpinnerPage;

        public void Initialize()
        {
            Debug.Log("FrontSpaceRouter :: Initialize");

            // Both roots must carry an IContainer<RectTransform> component for the later calls to
            // work.
            tvContainer = tvRoot.GetComponent<UIType>();
            vrContainer = vrRoot.GetComponent<UIType>();
        }

        public void ToSpinner()
        {
            Debug.Log("FrontSpaceRouter :: ToSpinner");
            tvContainer.Replace(tvSpinnerPage);
            vrContainer.Replace(vrSpinnerPage);
        }

        public void ToEmpty()
        {
            tvContainer.Clear();
            vrContainer.Clear();
        }

        /// <summary>
        /// This is write-only. True adds the lock panel to the VR container and false removes it;
        /// the TV container is left alone.
        /// </summary>
        public bool BannerLock
        {
            set
            {
                if (value)
                    vrContainer.Add((RectTransform)lockPanel.transform);
                else
                    vrContainer.Remove((RectTransform)lockPanel.transform);

            }
        }

    }
}
