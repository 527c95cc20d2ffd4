/*
 * Immutable state for the tour list of one estate. It keeps two sources: the estate's tour ids,
 * and a dictionary of badges by tour id that outlives estate changes. The list constructor
 * resolves the ids against the dictionary into Tours and reports a ToursProblem when ids or badges
 * are missing. Loading states keep the dictionary but drop the ids, and badge changes rebuild the
 * state from the current ids.
 */
using System.Collections.Generic;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace App.State
{
    public class TourState : IState
    {
        public readonly bool IsLoading;
        public readonly string EstateTitle;
        public readonly bool ShowPortfolioEstates;
        private readonly int[] toursId;
        private readonly Dictionary<int, TourBadge> toursStatus;

        public readonly ToursProblem ToursProblem;

        public readonly TourBadge[] Tours;
        private TourState()
        {
            IsLoading = true;
        }

        public TourState(string estateTitle, bool showPortfolioEstates, Dictionary<int, TourBadge> toursStatus)
        {
            IsLoading = true;
            EstateTitle = estateTitle;
            ShowPortfolioEstates = showPortfolioEstates;
            this.toursStatus = toursStatus;
        }

        /// <summary>
        /// Ids are resolved in order, and the first id without a badge stops the loop. Example: ids
        /// [5, 7] with only 5 in the dictionary gives Tours[0] as badge 5, Tours[1] null and
        /// ToursProblem LacksBadges.
        /// </summary>
        private TourState(string estateTitle, bool showPortfolioEstates, Dictionary<int, TourBadge> toursStatus,
            int[] toursId)
        {
            IsLoading = false;
            EstateTitle = estateTitle;
            ShowPortfolioEstates = showPortfolioEstates;
            this.toursId = toursId;
            this.toursStatus = toursStatus;
            // Null ids come out as EstateIsEmpty and a null dictionary as LacksBadges; in both
            // cases Tours stays null.
            if (toursId == null)
            {
                ToursProblem = new ToursProblem.EstateIsEmpty();
                return;
            }

            if (toursStatus == null)
            {
                ToursProblem = new ToursProblem.LacksBadges();
                return;
            }

            Tours = new TourBadge[toursId.Length];
            var i = 0;
            foreach (var tourId in toursId)
            {
                if (toursStatus.TryGetValue(tourId, out var tourStatus))
                {
                    Tours[i] = tourStatus;
                    i++;
                    continue;
                }

                ToursProblem = new ToursProblem.LacksBadges();

                return;
            }
        }
        private TourState(string estateTitle, bool showPortfolioEstates, Dictionary<int, TourBadge> toursStatus,
            ToursProblem toursProblem)
        {
            IsLoading = false;
            EstateTitle = estateTitle;
            ShowPortfolioEstates = showPortfolioEstates;
            this.toursStatus = toursStatus;
            ToursProblem = toursProblem;
        }

        public static TourState CreateEmptyState()
        {
            return new TourState();
        }

        /// <summary>
        /// Starting to load an estate keeps the badges already received but drops the ids, Tours
        /// and any problem.
        /// </summary>
        public static TourState ReductorLoadingState(TourState state, string estateTitle, bool showPortfolioEstates)
        {
            return new TourState(estateTitle, showPortfolioEstates, state.toursStatus);
        }
        /// <summary>
        /// Same as above, but the estate title is cleared too.
        /// </summary>
        public static TourState ReductorLoadingState(TourState state)
        {
            return new TourState(null, state.ShowPortfolioEstates, state.toursStatus);
        }

        public static TourState ReductorUnavailableTours(TourState state)
        {
            return new TourState(state.EstateTitle, state.ShowPortfolioEstates, state.toursStatus, new ToursProblem.UnavailableTours());
        }
        public static TourState Reductor(TourState state, int[] toursId)
        {
            return new TourState(state.EstateTitle, state.ShowPortfolioEstates, state.toursStatus, toursId);
        }
        /// <summary>
        /// Only EstateIsEmpty becomes a ToursProblem; any other problem returns the same state
        /// unchanged.
        /// </summary>
        public static TourState Reductor(TourState state, GetToursOfEstateProblems problem)
        {
            switch (problem)
            {
                case GetToursOfEstateProblems.EstateIsEmpty problems:
                    return new TourState(state.EstateTitle, state.ShowPortfolioEstates, state.toursStatus,
                        new ToursProblem.EstateIsEmpty(problems));
                default:
                    return state;
            }
        }
        /// <summary>
        /// When the previous state has a dictionary, it is updated in place, so both states see the
        /// change; only a missing dictionary is replaced by a new one. The result goes through the
        /// list constructor, so it is not loading and Tours is resolved again from the current ids.
        /// </summary>
        public static TourState Reductor(TourState state, TourBadge change)
        {
            var tempToursStatus = state.toursStatus ?? new Dictionary<int, TourBadge>();
            if (tempToursStatus.ContainsKey(change.Id))
            {
                tempToursStatus[change.Id] = change;
            }
            else
            {
                tempToursStatus.Add(change.Id, change);
            }

            return new TourState(state.EstateTitle, state.ShowPortfolioEstates, tempToursStatus, state.toursId);
        }
        /// <summary>
        /// Removing the badge of a tour still listed in the ids makes the rebuilt state report
        /// LacksBadges. Removing an id that is not in the dictionary leaves the dictionary
        /// unchanged.
        /// </summary>
        public static TourState Reductor(TourState state, TourIsUnavailableForUser unavailableTour)
        {
            var tempToursStatus = state.toursStatus ?? new Dictionary<int, TourBadge>();
            tempToursStatus.Remove(unavailableTour.TourId);
            return new TourState(state.EstateTitle, state.ShowPortfolioEstates, tempToursStatus, state.toursId);
        }
    }
    public abstract class ToursProblem
    {
        public class EstateIsEmpty : ToursProblem
        {
            public EstateIsEmpty()
            {
            }
            public EstateIsEmpty(GetToursOfEstateProblems.EstateIsEmpty estateIsEmpty)
            {
            }
        }
        public class LacksBadges : ToursProblem
        {
            public LacksBadges()
            {
            }
        }
        public class UnavailableTours : ToursProblem
        {
            public UnavailableTours()
            {
            }
        }
    }
}
