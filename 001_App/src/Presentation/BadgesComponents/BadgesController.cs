/*
 * Shows an array of data items as badges, six to a page, and acts as the data source for a paged
 * view. Refresh either only rebinds the existing badges, when the same creator and item count come
 * back, or returns every badge to its creator, rebuilds the pages and pops a fresh badge for each
 * item. Pages come from a lazily built pool of pagePrefab, which the page view reaches through
 * MakePage and Free. A left-button pointer-down on a badge sends that badge's data item through
 * badgeClick. These click subscriptions are dropped and rebuilt on every bind.
 */
using System;
using System.Collections.Generic;
using App.Presentation.PageView;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App.Presentation.BadgesComponents
{
    public class BadgesController : UIBehaviour, IPageViewDataSource
    {
        [SerializeField] [Tooltip("Ссылка на управляемый PageView")]
        private PageViewExtended pageView;

        [SerializeField] private Transform poolStash;
        [SerializeField] private RectTransform pagePrefab;

        protected CompositeDisposable badgesSubs = new CompositeDisposable();

        private Action<BadgeView> unbindFunc;
        private BadgesCreator badgesCreator;

        public List<RectTransform> pages;

        public ReactiveCommand<object> badgeClick = new ReactiveCommand<object>();

        private SimplePool<RectTransform> pool;

        private readonly List<BadgeView> badges = new List<BadgeView>();

        public void Refresh<T>(BadgesCreator creator, T[] data, Action<T, BadgeView> bind, Action<BadgeView> unbind)
        {
            // The fast path keeps the badge instances and their parents and only rebinds them. For
            // example, ten items followed by another ten from the same creator do not rebuild the
            // pages.
            if (badgesCreator == creator && data.Length == badges.Count)
            {
                BindBadges(data, bind);
                return;
            }

            // This must run before the creator and unbind action are replaced, because it uses the
            // old ones to return each badge to the creator it came from.
            UnbindBadges();

            badgesCreator = creator;
            unbindFunc = unbind;

            // Pages must exist before CreateBadges runs, because GetParentForItem indexes the
            // pages list, and only MakePage adds to that list.
            RefreshPages(data.Length);

            CreateBadges(badgesCreator, data.Length);
            BindBadges(data, bind);
        }

        public int PagesCount { get; private set; }

        public RectTransform MakePage(int index)
        {
            var page = Pool.Pop();
            page.name = $"Page {index}";
            pages.Add(page);
            return page;
        }

        public void Free(RectTransform page)
        {
            Pool.Push(page);
        }

        /// <summary>
        /// The pool is created on first use, so pagePrefab only has to be assigned by then.
        /// </summary>
        private SimplePool<RectTransform> Pool =>
            pool = pool ?? new SimplePool<RectTransform>(pagePrefab);

        private void Awake()
        {
            // The view is hooked up in Awake, so it can ask for pages before any Refresh call.
            pageView.dataSource = this;
        }

        private Transform GetParentForItem(int index)
        {
            // There are six badges per page. Item 7 gives 7 / 6 = 1 and goes onto the second page.
            return pages[index / 6].transform;
        }

        private void CreateBadges(BadgesCreator badgesCreator, int length)
        {
            for (var i = 0; i < length; i++)
            {
                var badge = badgesCreator.Pop();
                badges.Add(badge);
                badge.transform.SetParent(GetParentForItem(i), false);
                badge.transform.localScale = Vector3.one;
            }
        }

        private void BindBadges<T>(T[] data, Action<T, BadgeView> bind)
        {
            // Old subscriptions are cleared first, even when the counts differ below, so a reused
            // badge never emits a data item it was bound to earlier.
            badgesSubs.Clear();

            if (badges.Count != data.Length)
            {
                return;
            }

            for (var i = 0; i < data.Length; i++)
            {
                var badge = badges[i];
                SubscribeBadgesIntents(badge, data[i]);
                bind(data[i], badge);
            }
        }

        private void UnbindBadges()
        {
            // On the first Refresh there is no creator or unbind action yet, so there is nothing
            // to return.
            if (unbindFunc == null || badgesCreator == null)
            {
                return;
            }

            // Pushing in reverse order leaves badges[0] on top of the creator's stack pool, so the
            // next CreateBadges pops the same instances back into the same slots.
            for (var i = badges.Count - 1; i >= 0; i--)
            {
                unbindFunc(badges[i]);
                badgesCreator.Push(badges[i]);
            }

            badges.Clear();
        }

        private void RefreshPages(int length)
        {
            pages.Clear();
            pageView.Clear();

            // Thirteen items give ceil(13 / 6) = 3 pages. Zero items give 0, so the method returns
            // after clearing and the view is never refreshed.
            PagesCount = Mathf.CeilToInt(length / 6f);
            if (PagesCount < 1)
            {
                return;
            }

            pages.Capacity = PagesCount;
            pageView.Refresh();
        }

        /// <summary>
        /// Subclasses override this to add more per-badge streams. Anything they subscribe must go
        /// into badgesSubs so the next bind clears it.
        /// </summary>
        protected virtual void SubscribeBadgesIntents<T>(BadgeView view, T data)
        {
            view.OnPointerDownAsObservable()
                .Where(d => d.button == PointerEventData.InputButton.Left)
                .Subscribe(_ => badgeClick.Execute(data))
                .AddTo(badgesSubs);
        }
    }
}
