// The start, part 2: the program's scene, as Unity would load it. It holds the installers in the
// order their comments require, the scene components they and the scripts look up, and the view
// prefabs of the two view providers. Load() builds it, runs the scene context and wakes it.
using System;
using App.Di;
using App.Gateways.TourLauncher;
using App.Gateways.TourLauncher.Vr;
using App.Presentation;
using App.Presentation.BadgesComponents;
using App.Presentation.ButtonsBarComponents;
using App.Presentation.ToastComponent;
using App.View;
using App.View.ButtonsBar;
using App.ViewProvider;
using App.Violation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    public static class Scene
    {
        public static SceneContext Load()
        {
            var b = new SceneBuilder("Scene");
            var root = b.Root.transform;
            b.Concrete<BadgesCreator>("prefab", typeof(EstateBadgeView));
            b.Companion<TourBadgeView, TourStatusBadge>();

            var eventSystem = SceneBuilder.Child("EventSystem", root);
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>();

            // The scene objects that others point at.
            var ultimate = b.Single<UltimateUiController>("UltimateUiController");
            var front = b.Single<FrontSpaceRouter>("FrontSpaceRouter");
            var monitor = b.Single<MonitorSpaceRouter>("MonitorSpaceRouter");
            var manipulating = b.Single<ManipulatingManager>("ManipulatingManager");
            b.Single<TourLauncher>("TourLauncher");
            var uiController = b.Single<UIController>("Lobby");
            var camBoxes = b.Single<CamBoxController>("CamBoxController");
            b.Single<ButtonsBarPresenter>("ButtonsBar");
            b.Single<ToastController>("Toasts");
            b.Single<ManipulatorVR>("ManipulatorVR");

            // The front space: a container on the monitor and one in the headset, with their
            // spinner pages and the lock panel.
            foreach (var space in new[] { "tvRoot", "vrRoot" })
            {
                var container = SceneBuilder.Child(space, front.transform);
                container.AddComponent<AppContainer>();
                Set(front, space, container);
                var spinner = space == "tvRoot" ? "tvSpinnerPage" : "vrSpinnerPage";
                Set(front, spinner, SceneBuilder.Child(spinner, container.transform, false).transform);
            }
            SceneBuilder.Child("lockPanel", front.transform, false);

            // The monitor's modal windows, closed, each with its content inside.
            Modal<AuthFrame>(b, monitor, "AuthModal", "authFrame");
            Modal<UpdateFrame>(b, monitor, "UpdateModal", "updateFrame");
            Modal<LaunchByIdFrame>(b, monitor, "LaunchByIdModal", "launchByIdFrame");
            Set(monitor, "settingsModal", SceneBuilder.Child("SettingsModal", monitor.transform, false));
            Set(monitor, "player", SceneBuilder.Child("Player", monitor.transform, false));
            Set(monitor, "lockPanel", SceneBuilder.Child("lockPanel", monitor.transform, false));

            // The monitor rig is on, the headset rig off.
            Set(manipulating, "vrRig", SceneBuilder.Child("vrRig", manipulating.transform, false));
            Set(manipulating, "reticle", SceneBuilder.Child("reticle", manipulating.transform, false));

            foreach (var single in b.Root.GetComponentsInChildren<MonoBehaviour>(true)) b.Fill(single);
            foreach (var box in camBoxes.GetComponentsInChildren<CamBox>(true)) box.gameObject.AddComponent<MeshRenderer>();

            // The view prefabs of the two view providers.
            var views = new BaseView[]
            {
                b.Prefab<EstateView>("EstateView"),
                TourViewPrefab(b),
                b.Prefab<BlockView>("BlockView"),
                b.Prefab<DownloadManagerView>("DownloadManagerView"),
                ButtonsBarViewPrefab(b)
            };

            var installers = SceneBuilder.Child("Installers", root);
            var context = installers.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[]
            {
                installers.AddComponent<ProjectDependencyMonoInstaller>(),
                installers.AddComponent<InnerDependencyInstaller>(),
                Filled<GatewaysDependencyInstaller>(b, installers),
                installers.AddComponent<DomainDependencyInstaller>(),
                Filled<MarkerDependencyMonoInstaller>(b, installers),
                ViewProviders(installers, uiController, views)
            };

            context.Run();
            b.Root.SetActive(true);
            return context;
        }

        private static void Modal<T>(SceneBuilder b, MonitorSpaceRouter monitor, string name, string field) where T : Component
        {
            var modal = b.Add<ModalComponent>(name, monitor.transform);
            modal.gameObject.SetActive(false);
            Set(monitor, field, b.Add<T>(field, modal.transform));
        }

        private static BaseView TourViewPrefab(SceneBuilder b)
        {
            b.Concrete<BadgesCreator>("prefab", typeof(TourBadgeView));
            var view = b.Prefab<TourView>("TourView");
            b.Concrete<BadgesCreator>("prefab", typeof(EstateBadgeView));
            return view;
        }

        /// <summary>
        /// The bar has a button for each of its ids; the toggles are toggles.
        /// </summary>
        private static BaseView ButtonsBarViewPrefab(SceneBuilder b)
        {
            var view = b.Prefab<ButtonsBarView>("ButtonsBarView");
            var toggles = new[] { ButtonsBarEnum.Dollhouse, ButtonsBarEnum.VRTVModeToggle, ButtonsBarEnum.FullScreenToggle };
            var volume = (VolumeSlider)Get(view, "volumeSlider");
            UnityEngine.Object.DestroyImmediate(((Slider)Get(view, "volume")).gameObject);
            Set(view, "volume", Get(volume, "slider"));
            volume.gameObject.SetActive(false);
            var buttons = Array.ConvertAll((ButtonsBarEnum[])Enum.GetValues(typeof(ButtonsBarEnum)), id =>
            {
                if (id == ButtonsBarEnum.Volume) return new ButtonBar { type = id, obj = volume.gameObject };
                var obj = SceneBuilder.Child(id.ToString(), view.transform, false);
                if (Array.IndexOf(toggles, id) >= 0) obj.AddComponent<Toggle>();
                else obj.AddComponent<Button>();
                return new ButtonBar { type = id, obj = obj };
            });
            Set(view, "buttons", buttons);
            return view;
        }

        private static T Filled<T>(SceneBuilder b, GameObject go) where T : MonoInstaller
        {
            var installer = go.AddComponent<T>();
            b.Fill(installer);
            return installer;
        }

        private static MonoInstaller ViewProviders(GameObject go, UIController uiController, BaseView[] views)
        {
            var installer = go.AddComponent<ViewProviderDependencyInstaller>();
            foreach (var field in new[] { "instantiatesViewProviderScriptableObject", "keepViewProviderScriptableObject" })
            {
                var provider = ScriptableObject.CreateInstance<ViewProviderScriptableObject>();
                provider.view = views;
                Set(installer, field, provider);
            }
            Set(installer, "uiController", uiController);
            return installer;
        }

        /// <summary>Sets a serialized field, as the scene file would.</summary>
        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

        public static object Get(object target, string field) => Field(target, field).GetValue(target);

        private static System.Reflection.FieldInfo Field(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
