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
using App.Presentation.Minimap;
using App.Presentation.Minimap.Input;
using App.Presentation.ToastComponent;
using App.View;
using App.View.ButtonsBar;
using App.View.UI;
using App.View.DownloadManager;
using App.ViewProvider;
using App.Violation;
using Domain.Entities;
using TMPro;
using UiKit.Settings;
using UiKit.Utils;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Host.PersistentCall;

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
            var launcher = b.Single<TourLauncher>("TourLauncher");
            b.Single<App.UltimateDollhouseState>("UltimateDollhouseState");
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
            var settings = Modal<SettingsView>(b, monitor, "SettingsModal", "settingsView");
            Set(monitor, "settingsModal", settings.transform.parent.gameObject);
            Player(b, monitor, manipulating, launcher);
            Set(monitor, "lockPanel", SceneBuilder.Child("lockPanel", monitor.transform, false));

            // The monitor rig is on, the headset rig off.
            Set(manipulating, "reticle", SceneBuilder.Child("reticle", manipulating.transform, false));

            foreach (var single in b.Root.GetComponentsInChildren<MonoBehaviour>(true)) b.Fill(single);
            foreach (var box in camBoxes.GetComponentsInChildren<CamBox>(true)) box.gameObject.AddComponent<MeshRenderer>();
            WireModals(monitor, settings);

            // The view prefabs of the two view providers.
            var views = new BaseView[]
            {
                b.Prefab<EstateView>("EstateView"),
                TourViewPrefab(b),
                b.Prefab<BlockView>("BlockView"),
                DownloadManagerViewPrefab(b),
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
            // The settings window's title, a label of the scene in the language just loaded.
            settings.transform.parent.GetComponent<ModalComponent>().SetTitle(R.Settings.Localized());
            b.Root.SetActive(true);
            return context;
        }

        private static T Modal<T>(SceneBuilder b, MonitorSpaceRouter monitor, string name, string field) where T : Component
        {
            var modal = b.Add<ModalComponent>(name, monitor.transform);
            modal.gameObject.SetActive(false);
            var content = b.Add<T>(field, modal.transform);
            Set(monitor, field, content);
            return content;
        }

        /// <summary>
        /// The handlers the modals' controls call: the fields report their focus for Tab, the
        /// settings' controls save, and a button leads from the settings to the download manager.
        /// </summary>
        private static void WireModals(MonitorSpaceRouter monitor, SettingsView settings)
        {
            var auth = Get(monitor, "authFrame");
            ((TMP_InputField)Get(auth, "passwordField")).contentType = TMP_InputField.ContentType.Password;
            WireFocus(Obj(auth, "loginField"), (Component)auth, "LoginFieldSelect");
            WireFocus(Obj(auth, "passwordField"), (Component)auth, "PasswordFieldSelect");
            var launch = Get(monitor, "launchByIdFrame");
            WireFocus(Obj(launch, "input"), (Component)launch, "InputFieldSelected");

            Wire(Obj(settings, "useAzimuth"), settings, "UseAzimuthOnValueChanged", "onValueChanged");
            Wire(Obj(settings, "teleportToggle"), settings, "TeleportToggleOnValueChanged", "onValueChanged");
            Wire(Obj(settings, "teleportDistance"), settings, "TeleportDistanceOnEndEdit", "onEndEdit");
            Wire(Obj(settings, "teleportDistancePlus"), settings, "TeleportDistanceChanged", argument: true);
            Wire(Obj(settings, "teleportDistanceMinus"), settings, "TeleportDistanceChanged", argument: false);
            Wire(SceneBuilder.Child("downloadManagerButton", settings.transform), monitor, "OpenDownloadManager");
        }

        private static void WireFocus(GameObject field, Component target, string handler)
        {
            Wire(field, target, handler, "onSelect", true);
            Wire(field, target, handler, "onDeselect", false);
        }

        /// <summary>
        /// Each group holds its rows, their count and size, and its button for all of them; a row's
        /// buttons call its main (delete, cancel, update) or additional (pause, resume) action.
        /// </summary>
        private static BaseView DownloadManagerViewPrefab(SceneBuilder b)
        {
            var view = b.Prefab<DownloadManagerView>("DownloadManagerView");
            Wire(SceneBuilder.Child("closeButton", view.transform), view, "ClickClose");
            Wire(SceneBuilder.Child("settingsButton", view.transform), view, "ClickReturnToSettings");
            foreach (var (group, rows, size, button, handler) in new[]
                     {
                         ("downloadingNowGroup", "parentDownloadingNow", "downloadingSize", "cancelAllButton", "ClickCancelDownloadAndDeleteTourAll"),
                         ("availableUpdateGroup", "parentAvailableForUpdate", "availableForUpdateSize", "updateAllButton", "ClickUpdateAll"),
                         ("offlineGroup", "parentOffline", "offlineSize", "deleteAllButton", "ClickDeleteAll")
                     })
            {
                var parent = Obj(view, group).transform;
                Obj(view, rows).transform.SetParent(parent, false);
                Obj(view, size).transform.SetParent(parent, false);
                Wire(SceneBuilder.Child(button, parent), view, handler);
            }
            var row = (DownloadManagerElementUI)Get(view, "prefab");
            Progress(row, "processObj");
            foreach (var (control, handler) in new[] { ("deleteButton", "MainClick"), ("updateButton", "MainClick"), ("pauseButton", "AdditionalClick"), ("resumeButton", "AdditionalClick") })
                Wire(Obj(row, control), row, handler);
            return view;
        }

        private static BaseView TourViewPrefab(SceneBuilder b)
        {
            b.Concrete<BadgesCreator>("prefab", typeof(TourBadgeView));
            var view = b.Prefab<TourView>("TourView");
            // The badge's buttons: its state's controls, cancel with the progress, delete and show.
            var status = ((Component)Get(Get(view, "tourBadgeCreator"), "prefab")).GetComponent<TourStatusBadge>();
            foreach (var (control, handler) in new[] { ("downloadButton", "DownloadClick"), ("resumeButton", "DownloadClick"), ("pauseButton", "PauseClick"), ("updateButton", "UpdateClick") })
                Wire(Obj(status, control), status, handler);
            Progress(status, "progressObj");
            Wire(SceneBuilder.Child("cancelButton", Obj(status, "progressObj").transform), status, "CancelAndDeleteClick");
            Wire(SceneBuilder.Child("deleteButton", status.transform), status, "DeleteClick");
            Wire(SceneBuilder.Child("showButton", status.transform), status, "ShowClick");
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
            // The volume's icon: the slider shows while the pointer is over it.
            volume.name = "Volume";
            volume.gameObject.AddComponent<Button>();
            Set(volume, "pointerEnter", volume.gameObject.AddComponent<OnPointerEnter>());
            Set(volume, "pointerExit", volume.gameObject.AddComponent<OnPointerExit>());
            var slider = (Slider)Get(volume, "slider");
            (slider.maxValue, slider.wholeNumbers) = (100, true);
            slider.gameObject.SetActive(false);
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

        /// <summary>
        /// The player on the monitor: the point's title and the minimap (open: the map with the
        /// marker and its size buttons, the floors, the close button; closed: the open button). The map is 200 px
        /// square at the screen's lower right, where ScreenInput takes it. The launcher's tour goes
        /// under Tour; the rigs (the main camera on the monitor, the eyes in the headset) follow its
        /// spectator.
        /// </summary>
        private static void Player(SceneBuilder b, MonitorSpaceRouter monitor, ManipulatingManager manipulating, TourLauncher launcher)
        {
            Set(launcher, "root", SceneBuilder.Child("Tour", b.Root.transform).transform);
            Set(launcher, "rig", manipulating.transform);
            var tvRig = Put(manipulating, "tvRig", manipulating.transform);
            var camera = b.Single<CameraMarker>("Camera", tvRig);
            camera.tag = "MainCamera";
            Set(launcher, "monitorCamera", camera.gameObject.AddComponent<Camera>());
            var vrRig = Put(manipulating, "vrRig", manipulating.transform);
            vrRig.gameObject.SetActive(false);
            Set(launcher, "leftEye", SceneBuilder.Child("leftEye", vrRig).transform);
            Set(launcher, "rightEye", SceneBuilder.Child("rightEye", vrRig).transform);

            var player = Put(monitor, "player", monitor.transform, "Player");
            player.gameObject.SetActive(false);
            Put<TextMeshProUGUI>(b, monitor, "pointTitle", player, "PointTitle");
            var minimap = Put<App.MonitorMinimapWrapper>(b, monitor, "minimap", player, "Minimap");
            var open = Put(minimap, "openContainer", minimap.transform);
            var map = Put(minimap, "minimapViewContainer", open);
            var view = Put<MinimapView>(b, minimap, "view", map);
            view.GetComponent<LayoutElement>().minWidth = 200;
            var image = Put<RawImage>(b, view, "image", view.transform, "MinimapImage");
            ((RectTransform)image.transform).sizeDelta = new Vector2(200, 200);
            ((RectTransform)image.transform).pivot = Vector2.zero;
            Put<Marker>(b, minimap, "marker", image.transform);
            Put<FloorSelector>(b, minimap, "floorSelector", open);
            foreach (var button in new[] { "expandButton", "foldButton" }) Put<Button>(b, minimap, button, map);
            Put<Button>(b, minimap, "closeButton", open);
            Put<Button>(b, minimap, "openButton", Put(minimap, "closeContainer", minimap.transform));
            var input = Put<ScreenInput>(b, minimap, "screenInput", minimap.transform);
            Set(input, "trigger", image.gameObject.AddComponent<ObservablePointerClickTrigger>());
            Set(input, "minimapImageTransform", image.transform);
            Set(input, "screenCamera", Get(launcher, "monitorCamera"));
        }

        /// <summary>A new child set to a serialized GameObject field.</summary>
        private static Transform Put(object owner, string field, Transform parent, string name = null)
        {
            var go = SceneBuilder.Child(name ?? field, parent);
            Set(owner, field, go);
            return go.transform;
        }

        /// <summary>A new child with a component, set to a serialized field.</summary>
        private static T Put<T>(SceneBuilder b, object owner, string field, Transform parent, string name = null) where T : Component
        {
            var component = b.Add<T>(name ?? field, parent);
            Set(owner, field, component);
            return component;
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

        /// <summary>The progress bar: a filled image inside the progress object.</summary>
        private static void Progress(Component owner, string progress)
        {
            var image = (Image)Get(owner, "processImage");
            image.type = Image.Type.Filled;
            image.transform.SetParent(Obj(owner, progress).transform, false);
        }

        /// <summary>The object of a serialized GameObject or component field.</summary>
        private static GameObject Obj(object target, string field) => Get(target, field) as GameObject ?? ((Component)Get(target, field)).gameObject;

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
