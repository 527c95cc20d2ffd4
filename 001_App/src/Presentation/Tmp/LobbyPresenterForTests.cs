/*
 * Draws an immediate-mode GUI panel that calls the use cases directly. It handles login and
 * logout, listing estates and the tours of a chosen estate, and downloading, deleting and
 * launching tours. State lives in fields filled by async continuations and is redrawn on every
 * OnGUI call. Running downloads are kept per tour id in processesDict until they reach Done or are
 * stopped. Entered credentials are saved to PlayerPrefs on login and read back at Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Gateways;
using Domain.Contracts;
using Domain.Contracts.TourContent;
using Domain.Dto;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Authorization;
using Domain.UseCases.Browsing;
using Domain.UseCases.Playing;
using Domain.UseCases.TourContentHandling;
using UniRx;
using UnityEngine;
using Zenject;
using UniRx.Async;

namespace App.Presentation.Tmp
{
	public class LobbyPresenterForTests : MonoBehaviour
	{
		[Inject] private GetEstatesUseCase getEstates     = null;
		[Inject] private GetToursBadgesUseCase getTours   = null;
		[Inject] private DownloadTourUseCase downloadTourUseCase   = null;
		[Inject] private LaunchTourUseCase launcher   = null;
		[Inject] private LoginUseCase login   = null;
		[Inject] private LogoutUseCase logout   = null;
		[Inject] private IAuthService authService   = null;
		[Inject] private RestoreSessionUseCase restoreSession   = null;
		[Inject] private DeleteTourContentUseCase deleteTourContentUseCase = null;
		
		private Estate[] estates;
		private Estate currentEstate;
		private TourBadge[] tours;
		/// <summary>
		/// -1 means no tour; the label at the bottom of the panel only appears for positive ids.
		/// </summary>
		private int currentTourId = -1;
		
		private Dictionary<int, IPatchProcess> processesDict = new Dictionary<int, IPatchProcess>();
		private String loginField;
		private String passField;

		private void Start()
		{
			loginField = PlayerPrefs.HasKey("tmp_username") ? PlayerPrefs.GetString("tmp_username") : "demo@tours.example";
			passField  = PlayerPrefs.HasKey("tmp_pass") ? PlayerPrefs.GetString("tmp_pass") : "<password>";
			
			// The session is restored at start, so HasAuth can already be true without using the
			// login button.
			restoreSession.Execute();
		}

		
		private void OnGUI()
		{
			try
			{
				DrawGUI();
			}
			catch (Exception e)
			{
				Debug.Log($"LobbyPresenterForTests.OnGUI() :: Exception \n {e}");
				// The exception is logged with context and then rethrown, so Unity still reports
				// it as usual.
				throw;
			}
		}

		private void DrawGUI()
		{
			if (GUILayout.Button("Quit"))
			{
				Application.Quit();
			}
			
			GUILayout.BeginHorizontal();

			if (!authService.HasAuth)
			{
				loginField = GUILayout.TextField(loginField, GUILayout.Width(200));
				passField = GUILayout.TextField(passField, GUILayout.Width(200));
				if (GUILayout.Button("Login"))
				{
					PlayerPrefs.SetString("tmp_username", loginField);
					PlayerPrefs.SetString("tmp_pass", passField);
					// Not awaited; once HasAuth changes, a later OnGUI pass draws the logout
					// button instead.
					login.ExecuteAsync(new LoginRequest(loginField, passField, true));
				}
			}
			else
			{
				if (GUILayout.Button("Logout"))
				{
					// After logout the selection and both lists are reset, so data from the ended
					// session is no longer drawn.
					logout.ExecuteAsync().ContinueWith(() =>
					{
						currentEstate    = default(Estate);
						currentTourId    = -1;
						estates          = null;
						tours            = null;
					});
				}
			}

			GUILayout.EndHorizontal();

			if (GUILayout.Button("getEstates"))
			{
				getEstates.ExecuteAsync().ContinueWith((Estate[] result) =>
				{
					estates = result;
					// Logs how many estates came back.
					Debug.Log($"Получено эстейтов : {estates.Length}шт");
				});
			}

			if (estates != null)
			{
				foreach (var estate in estates)
				{
					if (GUILayout.Button($"{estate.Id} | {estate.Title}"))
					{
						getTours.ExecuteAsync(estate.Id).ContinueWith((TourBadge[] x) =>
						{
							// currentEstate is only set once tours arrive, so the estate label and
							// the tour list change together.
							currentEstate = estate;
							tours = x;
						});
					}
				}
			}

			GUILayout.Space(60);

			// A default Estate has Id 0, which is read here as "nothing selected".
			if (currentEstate.Id != 0)
			{
				GUILayout.Label($"Estate : {currentEstate}");
			}

			if (tours != null)
			{
				foreach (var tour in tours)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label($"{tour.Id}", GUILayout.Width(50));
					GUILayout.Label( tour.Title ?? ""            , GUILayout.Width(200));

					// Downloaded tours get only a delete button. EndHorizontal before continue
					// keeps each BeginHorizontal matched.
					if (tour.State == TourBagdeState.Downloaded)
					{
						DeleteButton(tour.Id);
						GUILayout.EndHorizontal();
						continue;
					}

					if (processesDict.ContainsKey(tour.Id))
					{
						var process = processesDict[tour.Id];
						// Pending shows a label, and InProgress shows current/max with a Stop
						// button. Other statuses draw nothing in this slot.
						switch (process.Status)
						{
							case PatchTaskStatus.Pending:
								GUILayout.Label("Pending", GUILayout.Width(100));
								break;

							case PatchTaskStatus.InProgress:
								GUILayout.Label($"{process.Current}/{process.Max}", GUILayout.Width(123));
								if (GUILayout.Button("Stop", GUILayout.Width(50)))
								{
									process.Cancel();
									// Dropping the entry makes the Download button show again on
									// the next draw.
									processesDict.Remove(tour.Id);
								}
								break;
						}
					}
					else
					{
						if (GUILayout.Button("Download", GUILayout.Width(100)))
						{
							var process = downloadTourUseCase.Execute(tour.Id);
							// This branch only runs when the id has no entry, so Add never meets a
							// duplicate key.
							processesDict.Add(tour.Id, process);
							// ObserveEveryValueChanged checks Status every frame. On Done the
							// entry is removed and the badge is marked Downloaded locally, so the
							// next draw shows only the delete row.
							process.ObserveEveryValueChanged(p => p.Status).Subscribe(status =>
							{
								Debug.Log($"Tour {tour.Id} Patch Status : {status}");
								if (status == PatchTaskStatus.Done)
								{
									processesDict.Remove(tour.Id);
									tour.State = TourBagdeState.Downloaded;
								}
							});
						}

						DeleteButton(tour.Id);
					}
					
					GUILayout.Label("Tour status : "                 , GUILayout.Width(80));
					GUILayout.Label(tour.State.ToString()            , GUILayout.Width(50));

					if (GUILayout.Button("Play Online", GUILayout.Width(90)))
					{
						// The second argument picks the launch mode: true here, false for offline
						// below.
						launcher.ExecuteAsync(new LaunchTourRequest(tour.Id, true));
					}
					
					if (GUILayout.Button("Play Offline", GUILayout.Width(90)))
					{
						launcher.ExecuteAsync(new LaunchTourRequest(tour.Id, false));
					}

					GUILayout.EndHorizontal();
				}
			}

			GUILayout.Space(60);
			if (currentTourId > 0)
			{
				GUILayout.Label($"Tour : {tours.First(tour => tour.Id == currentTourId)}");
			}

			// A local function shared by the downloaded and not-downloaded rows. The delete result
			// is only logged.
			void DeleteButton(int tourId)
			{
				if (GUILayout.Button("Delete", GUILayout.Width(100)))
				{
					deleteTourContentUseCase.ExecuteAsync(tourId).ContinueWith((process) =>
					{
						Debug.Log("Yay");
					});
				}
			}
		}
	}
}
