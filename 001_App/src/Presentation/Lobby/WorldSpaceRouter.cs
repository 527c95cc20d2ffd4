/*
 * Switches the lobby among the estate grid, the tour grid of one estate, and an empty view.
 * Initialize runs through Zenject: it finds the two containers and subscribes to badge and header
 * clicks. An estate click opens that estate's tours. A tour click checks the tour's local badge
 * state to choose an online or offline launch. Each navigation writes its settings into
 * DataRefresher, and ShowBadges then refreshes and refills the containers.
 */
using System;
using App.Gateways;
using App.Presentation.BadgesComponents;
using Domain.Contracts;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Entities;
using Domain.UseCases.Browsing;
using Domain.UseCases.Playing;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Presentation.Lobby
{
	public class WorldSpaceRouter :MonoBehaviour, IInitializable
	{
		[SerializeField] GameObject tvvrRoot;
		[SerializeField] GameObject vrRoot;

        /// <summary>
        /// Found on the root objects in Initialize; before that, ShowBadges and ToEmpty have no
        /// containers to use.
        /// </summary>
        IContainer<RectTransform> tvvrContainer;
        IContainer<RectTransform> vrContainer;
        
        [Inject] IAuthService authService;
        
        public ReactiveCommand IntentToAuth = new ReactiveCommand();

        [SerializeField] RectTransform tabBar;
        [SerializeField] private BadgesController badgesController;
        [Inject] private UltimateUiController ultimateUiController;
        [HideInInspector] public App.Presentation.LobbyTabBarComponent.LobbyTabBarDelegate lobbyTabBarDelegate = default;
        [SerializeField] private App.Presentation.TabBarComponent.TabBar TabBar = default; 
        /// <summary>
        /// bb is the regular local badge repository, and dbb is the one bound under the "Demo" id.
        /// </summary>
        [Inject] private ILocalTourBadgesRepository bb;
        [Inject(Id = "Demo")] private ILocalTourBadgesRepository dbb;
        [Inject] private IsDemoTourService isdm;

        public void Initialize()
        {
	        tvvrContainer = tvvrRoot.GetComponent<IContainer<RectTransform>>();
	        vrContainer = vrRoot.GetComponent<IContainer<RectTransform>>();
	        
			CreateSubscription();
        }

        private void Start()
        {
	        // Setting Delegate makes TabBar destroy any old tabs and build new ones from this
	        // delegate's TabsData.
	        TabBar.Delegate = lobbyTabBarDelegate;
        }

        private void CreateSubscription()
        {
	        badgesController.badgeClick.Subscribe(async o =>
	        {
		        switch (o)
		        {
			        case Estate estate:
				        // The current demo flag is carried over, so an estate's tours come from
				        // the same source as the estate list.
				        ToTours(estate.Id, estate.Title, DataRefresher.isDemo);
				        break;
			        case TourBadge tour:
				        TourBadge came;
				        // Any exception from the regular repository makes the lookup retry in the
				        // demo repository.
				        try
				        {
					        came = await bb.GetByTourId(tour.Id);
				        }
				        catch (Exception)
				        {
					        came = await dbb.GetByTourId(tour.Id);
				        }

				        // Only NotDownloaded launches online; every other badge state launches
				        // offline.
				        var launchModeOnline = came.State == TourBagdeState.NotDownloaded;
				        ultimateUiController.IntentToPlay(tour.Id, launchModeOnline);
				        Debug.Log($"LaunchTour {tour.Id} {tour.Title}, launchMode {(launchModeOnline ? $"Online" : $"Offline")}");
				        break;
		        }
	        });

	        // The header is only placed in tours mode, so this click always leads back to the
	        // estate grid.
	        header.Click.Subscribe(unit => ToEstates(DataRefresher.isDemo));
        }

        public DataRefresher DataRefresher;

        public void ToToursCold()
        {
	        // A cold switch keeps the earlier EstateId and isDemo. Refresh then only updates the
	        // title and loads nothing.
	        this.DataRefresher.Cold = true;
	        DataRefresher.gridMode = DataRefresher.GridMode.Tours;
	        ShowBadges();
        }

        public void ToTours(int estateId, string estateName, bool isDemo)
        {
	        DataRefresher.isDemo = isDemo;
	        DataRefresher.EstateId = estateId;
	        DataRefresher.EstateName = estateName;
	        this.DataRefresher.Cold = false;
	        DataRefresher.gridMode = DataRefresher.GridMode.Tours;
	        ShowBadges();
        }

        public void ToEstates(bool isDemo)
        {
	        this.DataRefresher.Cold = false;

	        // Real estates need auth: without it both containers are emptied and IntentToAuth
	        // fires instead of a load. Demo mode skips the check.
	        if (!isDemo)
	        {
		        if (!authService.HasAuth)
		        {
			        ToEmpty();
			        IntentToAuth.Execute();
			        return;
		        }
	        }
	        
	        DataRefresher.isDemo = isDemo;
	        DataRefresher.gridMode = DataRefresher.GridMode.Estates;
	        ShowBadges();
        }

        public BadgesGridHeader header;

        [SerializeField] RectTransform pageViewExtendeedTransform;

        void ShowBadges()
		{
			// The load starts before the containers are rebuilt. For tours the result is header
			// plus page view in the tvvr container and the tab bar in the vr container; for
			// estates the header is left out.
			DataRefresher.Refresh();
			ToEmpty();
			if (DataRefresher.gridMode == DataRefresher.GridMode.Tours)
			{
				tvvrContainer.Add(header.transform as RectTransform);
			}
			
			tvvrContainer.Add(pageViewExtendeedTransform);
			vrContainer.Add(tabBar);
        }

        public void ToEmpty()
        {
	        vrContainer.Clear();
	        tvvrContainer.Clear();
        }
	}
}
