// The start, part 2: the program's scene, as Unity would load it. It holds the installers in the
// order their comments require, the scene components they and the scripts look up, and the view
// prefabs of the two view providers. Load() builds it, runs the scene context and wakes it.
using System;
using App.Di;
using App.Gateways.TourLauncher;
using App.Gateways.TourLauncher.Vr;
using App.Gateways.VrStuff;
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
using HTC.UnityPlugin.Vive;
using TMPro;
using UiKit.Action;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.Action.Video;
using UiKit.Overlay;
using UiKit.Overlay.FontSize;
using UiKit.Overlay.Mesh;
using UiKit.Overlay.OverlayTooltip;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Reticle;
using UiKit.Rounded;
using UiKit.Settings;
using UiKit.Utils;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.Video;
using Zenject;
using static Host.PersistentCall;

namespace Host
{
    public static class Scene
    {
        /// <summary>The SteamVR device indices of the headset's controllers.</summary>
        public const int LeftController = 1, RightController = 2;

        private const int UiLayer = 5;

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
            var manipulatorVr = b.Single<ManipulatorVR>("ManipulatorVR");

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
            Set(monitor, "tourLauncher", launcher);
            TourViews(b, monitor);
            Set(monitor, "lockPanel", SceneBuilder.Child("lockPanel", monitor.transform, false));

            // The monitor rig is on, the headset rig off.
            VrRig(b, manipulating, manipulatorVr, front);

            foreach (var single in b.Root.GetComponentsInChildren<MonoBehaviour>(true)) b.Fill(single);
            foreach (var box in camBoxes.GetComponentsInChildren<CamBox>(true)) box.gameObject.AddComponent<MeshRenderer>();
            WireModals(monitor, settings);

            // The view prefabs of the two view providers.
            var views = new BaseView[]
            {
                EstateViewPrefab(b),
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
        /// The top panel's two tabs, the portfolio's and the user's estates; each has its mark (an
        /// underline, blank art) that shows while it is the chosen one.
        /// </summary>
        private static BaseView EstateViewPrefab(SceneBuilder b)
        {
            var view = b.Prefab<EstateView>("EstateView");
            foreach (var (tab, mark, handler) in new[] { ("Portfolio", "activePortfolioEstates", "ClickToPortfolioEstates"), ("My estates", "activeUserEstates", "ClickToUserEstates") })
            {
                var underline = ((GameObject[])Get(view, mark))[0];
                underline.transform.SetParent(Wire(SceneBuilder.Child(tab, Obj(view, "upPanel").transform), view, handler).transform, false);
                underline.AddComponent<Image>().sprite = SceneBuilder.BlankSprite();
            }
            return view;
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
            var image = MapImage(b, minimap, view, "MinimapImage", 200, open);
            foreach (var button in new[] { "expandButton", "foldButton" }) Put<Button>(b, minimap, button, map);
            Put<Button>(b, minimap, "closeButton", open);
            Put<Button>(b, minimap, "openButton", Put(minimap, "closeContainer", minimap.transform));
            var input = Put<ScreenInput>(b, minimap, "screenInput", minimap.transform);
            Set(input, "trigger", image.gameObject.AddComponent<ObservablePointerClickTrigger>());
            Set(input, "minimapImageTransform", image.transform);
            Set(input, "screenCamera", Get(launcher, "monitorCamera"));
        }

        /// <summary>A minimap's image (square, pivot at its lower left) with the marker, and its floors.</summary>
        private static RawImage MapImage(SceneBuilder b, MinimapWrapper minimap, MinimapView view, string name, float size, Transform floors)
        {
            var image = Put<RawImage>(b, view, "image", view.transform, name);
            ((RectTransform)image.transform).sizeDelta = new Vector2(size, size);
            ((RectTransform)image.transform).pivot = Vector2.zero;
            Put<Marker>(b, minimap, "marker", image.transform);
            Put<FloorSelector>(b, minimap, "floorSelector", floors);
            return image;
        }

        /// <summary>
        /// The headset's rig, on while in VR: the two controllers with their hints, the pointer (the
        /// right hand holds it first) and the controls that bind them; on the left hand the extra
        /// buttons and the VR minimap (a world canvas a thousandth of a unit a pixel) with its chin;
        /// the headset's front space. Their UI is on the UI layer, which the pointer tells from the
        /// tour. The reticle is beside the rigs, its size by the layer it is on.
        /// </summary>
        private static void VrRig(SceneBuilder b, ManipulatingManager manipulating, ManipulatorVR manipulatorVr, FrontSpaceRouter front)
        {
            var rig = ((GameObject)Get(manipulating, "vrRig")).transform;
            ((GameObject)Get(front, "vrRoot")).transform.SetParent(rig, false);
            var left = Controller(b, rig, "LeftController", LeftController, -0.2f);
            var right = Controller(b, rig, "RightController", RightController, 0.2f);
            Set(b.Add<HintStartersController>("Hints", rig), "starters", new[] { left.GetComponent<HintStarter>(), right.GetComponent<HintStarter>() });
            var pointer = b.Add<ViveRaycaster>("Pointer", rig);
            var caster = pointer.gameObject.AddComponent<CasterListener>();
            caster.raycaster = pointer;
            Set(caster, "uiLayer", (LayerMask)(1 << UiLayer));
            var attacher = b.Add<PointerAttacher>("Controls", rig);
            var controls = attacher.gameObject.AddComponent<DirtyHackVrCastAttachConnectBehaviour>();
            var marker = b.Single<App.Ui.VrUtils.VrControllerMarker>("VrControllerMarker", rig);
            foreach (var (owner, field, value) in new (object, string, object)[]
                     {
                         (attacher, "left", left.transform), (attacher, "right", right.transform), (attacher, "caster", pointer),
                         (controls, "caster", caster), (controls, "left", left), (controls, "right", right), (marker, "left", left), (marker, "right", right)
                     })
                Set(owner, field, value);

            var buttons = b.Add<ExtraControllerButtons>("ExtraButtons", left.transform);
            b.Add<Text>("text", Put<Button>(b, buttons, "nothingButton", buttons.transform).transform);
            var minimap = b.Add<VrMinimapWrapper>("VrMinimap", left.transform);
            minimap.transform.localScale = Vector3.one / 1000;
            Set(manipulatorVr, "vrMinimap", minimap);
            var panel = Put(minimap, "container", minimap.transform);
            var view = Put<MinimapView>(b, minimap, "view", Put(minimap, "minimapViewContainer", panel));
            view.GetComponent<LayoutElement>().minWidth = 400;
            var image = MapImage(b, minimap, view, "VrMinimapImage", 400, panel);
            var input = Put<RaycastInput>(b, minimap, "vrInput", minimap.transform);
            Set(input, "trigger", image.gameObject.AddComponent<ObservablePointerDownTrigger>());
            Set(input, "minimapImageTransform", image.transform);
            Set(input, "canvasScale", 1 / 1000f);
            var chin = b.Add<VrMinimapChin>("VrMinimapChin", panel);
            manipulatorVr.vrMinimapChin = chin;
            b.Fill(buttons);
            b.Fill(chin);
            foreach (var ui in new Component[] { buttons, minimap })
            foreach (var t in ui.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = UiLayer;

            var reticle = Put<ReticleView>(b, manipulating, "reticle", manipulating.transform);
            reticle.gameObject.SetActive(false);
            Set(reticle, "reticleInfo", new[] { Look(1 << UiLayer, 0.03f), Look(~0, 0.3f) });

            ReticleView.ReticleInfo Look(int layers, float scale)
            {
                var look = new ReticleView.ReticleInfo();
                Set(look, "layerMask", (LayerMask)layers);
                Set(look, "scale", scale);
                return look;
            }
        }

        /// <summary>
        /// A hand's controller, the SteamVR device of that index, with its hints: the trigger's and
        /// the touchpad's, copies of a label turned to the headset.
        /// </summary>
        private static VrController Controller(SceneBuilder b, Transform rig, string name, int index, float x)
        {
            var controller = b.Add<VrController>(name, rig);
            controller.transform.localPosition = new Vector3(x, -0.4f, 0.3f);
            Set(controller, "deviceIndex", index);
            var hints = controller.gameObject.AddComponent<HintStarter>();
            Set(hints, "hints", new[]
            {
                new Hint { key = "TriggerHint", Message = R.Hint_Trigger, Offset = new Vector3(0, 0.05f, 0.1f) },
                new Hint { key = "TouchpadHint", Message = R.Hint_Touchpad, Offset = new Vector3(0, 0.1f, 0) }
            });
            var label = b.Add<Billboard>("hintLabel", controller.transform);
            label.gameObject.SetActive(false);
            label.gameObject.AddComponent<TextMeshPro>();
            label.target = rig;
            Set(hints, "label", label);
            return controller;
        }

        /// <summary>
        /// The launched tour's overlays, their tooltip and the views of their actions, in the player
        /// (ToPlay shows them). An overlay's prefab has its clickable parts as colliders, which the
        /// mouse's messages reach, each with the tooltip controller of its element; the images and
        /// labels are canvases of 1000 units a metre. The popup and the video play on the monitor
        /// or in the headset, following it; popup, video and sound close on a new point, as their
        /// buttons do.
        /// </summary>
        private static void TourViews(SceneBuilder b, MonitorSpaceRouter monitor)
        {
            var player = ((GameObject)Get(monitor, "player")).transform;
            var overlays = b.Add<OverlayView>("Overlays", player);
            Set(overlays, "imagePrefab", ImageOverlay(b));
            Set(overlays, "textPrefab", Label(b, Asset<OverlayTextElement>("OverlayTextElement")));
            Set(overlays, "ellipsePrefab", MeshOverlay(b, Asset<OverlayEllipseElement>("OverlayEllipseElement")));
            Set(overlays, "polygonPrefab", MeshOverlay(b, Asset<OverlayPolygonElement>("OverlayPolygonElement")));
            var polyline = Asset<OverlayPolylineElement>("OverlayPolylineElement");
            var label = b.Add<OverlayTextElement>("label", polyline.transform);
            Set(polyline, "textElement", Label(b, label));
            foreach (var end in new[] { "startArrow", "finishArrow" })
            {
                var arrow = Put<ArrowController>(b, polyline, end, polyline.transform);
                Set(arrow, "arrow", Put<MeshRenderer>(b, arrow, "meshRenderer", arrow.transform, "cone").transform);
            }
            Set(overlays, "polylinePrefab", MeshOverlay(b, polyline));
            // The lines, arrows and meshes are drawn in a colour of their own.
            foreach (var prefab in new[] { "imagePrefab", "textPrefab", "ellipsePrefab", "polygonPrefab", "polylinePrefab" })
            foreach (var renderer in ((Component)Get(overlays, prefab)).GetComponentsInChildren<Renderer>(true))
                renderer.sharedMaterial = new Material(Shader.Find("Unlit/Color"));

            var tooltip = b.Add<OverlayTooltipUIView>("Tooltip", player);
            var box = Put<RectTransform>(b, tooltip, "tooltip", tooltip.transform);
            box.gameObject.SetActive(false);
            Put<TextMeshProUGUI>(b, tooltip, "text", box, "TooltipText");

            var popup = b.Add<ActionPopupView>("ActionPopup", player);
            var headset = Put<RectTransform>(b, popup, "attachToCamera", popup.transform);
            Set(popup, "vrCanvas", headset.gameObject.AddComponent<Canvas>());
            Set(popup, "popups", new[] { PopupFor(b, popup, popup.transform, "playTvMode"), PopupFor(b, popup, headset, "playVrMode") });

            var video = b.Add<ActionVideoView>("ActionVideo", player);
            var videoPlayer = video.gameObject.AddComponent<VideoPlayer>();
            (videoPlayer.source, videoPlayer.playOnAwake) = (VideoSource.Url, false);
            var videoViews = new ActionVideoBase[] { b.Add<ActionVideoBase>("Video", video.transform), b.Add<ActionVideoVR>("VrVideo", video.transform) };
            foreach (var (view, mode) in new[] { (videoViews[0], "playTvMmode"), (videoViews[1], "playVrMode") })
            {
                Set(view, mode, true);
                Set(view, "videoPlayer", videoPlayer);
                Wire(SceneBuilder.Child("closeVideoButton", view.transform), video, "ClickClose");
                view.gameObject.SetActive(false);
            }
            Set(video, "videoPlayer", videoPlayer);
            Set(video, "videoViews", videoViews);
            var volume = b.Add<ActionVideoSlider>("VideoVolume", videoViews[0].transform);
            Set(volume, "videoView", videoViews);
            Wire(Put<Slider>(b, volume, "slider", volume.transform).gameObject, volume, "ChangeValueSlider", "onValueChanged");
            Wire(Put<OnPointer>(b, volume, "buttonPointer", volume.transform, "muteButton").gameObject, volume, "Click");
            ((Slider)Get(volume, "slider")).maxValue = 100;

            var sound = b.Add<ActionSoundView>("ActionSound", player);
            Wire(SceneBuilder.Child("stopSoundButton", sound.transform), sound, "ClickClose");
            foreach (var view in new UiKit.Base.BaseView[] { popup, video, sound }) view.gameObject.AddComponent<CloseAction>();
            Set(monitor, "tourViews", new UiKit.Base.BaseView[] { overlays, tooltip, popup, video, sound });
        }

        /// <summary>An element's prefab, to be built: filled by the caller.</summary>
        private static T Asset<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            UnityEngine.Object.MarkAsAsset(go);
            return go.AddComponent<T>();
        }

        /// <summary>A clickable part of an overlay, with the tooltip controller of its element.</summary>
        private static T Clickable<T>(Component element, string name) where T : Collider
        {
            var go = SceneBuilder.Child(name, element.transform);
            Set(go.AddComponent<TooltipOverlayController>(), "overlayElement", element);
            return go.AddComponent<T>();
        }

        /// <summary>An image's or a label's canvas, which may turn to the camera, clicked on its button.</summary>
        private static GameObject Button<TPerspective>(Component element, Vector3 size) where TPerspective : Component
        {
            element.transform.localScale = Vector3.one / 1000;
            element.gameObject.AddComponent<Billboardmode>();
            element.gameObject.AddComponent<TPerspective>();
            var box = Clickable<BoxCollider>(element, "button");
            box.size = size;
            return box.gameObject;
        }

        /// <summary>The image (a preset's, or loaded) and, while the mouse is over it, its hover image.</summary>
        private static OverlayImageElement ImageOverlay(SceneBuilder b)
        {
            var element = Asset<OverlayImageElement>("OverlayImageElement");
            var button = Button<PerspectiveImage>(element, new Vector3(200, 200, 10));
            var image = Put<Image>(b, element, "image", button.transform);
            var hover = Put<Image>(b, element, "imageHover", button.transform);
            hover.gameObject.SetActive(false);
            Set(button.AddComponent<ButtonHolderActive>(), "target", hover.gameObject);
            Set(button.AddComponent<ButtonHolderDisable>(), "target", image.gameObject);
            Set(element, "button", button.transform);
            Set(element, "buttonHolderActive", button.GetComponent<ButtonHolderActive>());
            Set(element, "buttonHolderDisable", button.GetComponent<ButtonHolderDisable>());
            Set(element, "imagePreset", Array.ConvertAll(new[] { 1, 2 }, id =>
            {
                var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
                sprite.name = $"preset {id}";
                return new ImagePreset { id = id, image = sprite };
            }));
            b.Fill(element);
            return element;
        }

        /// <summary>A label: its text on a bar with a border, clicked on the bar; it lets clicks through until given actions.</summary>
        private static OverlayTextElement Label(SceneBuilder b, OverlayTextElement element)
        {
            var button = Button<PerspectiveText>(element, new Vector3(400, 100, 10));
            button.layer = LayerMask.NameToLayer("tourignorecollider");
            Set(element, "buttonLayout", button.AddComponent<HorizontalLayoutGroup>());
            Set(element, "buttonElement", button.AddComponent<LayoutElement>());
            var bar = Put<Image>(b, element, "barImage", button.transform, "bar");
            Set(element, "barRounded", bar.gameObject.AddComponent<RoundedControl>());
            var border = Put<ProceduralImage>(b, element, "borderImage", button.transform, "border");
            Set(element, "borderRounded", border.gameObject.AddComponent<UniformModifier>());
            Put<TextMeshProUGUI>(b, element, "text", button.transform);
            Set(element, "fontSize", new[] { new OverlayTextElement.FontSize { key = "sans", size = ScriptableObject.CreateInstance<FontSizeScriptableObject>() } });
            b.Fill(element);
            return element;
        }

        /// <summary>An outline, polygon or line overlay: clicked on its mesh.</summary>
        private static T MeshOverlay<T>(SceneBuilder b, T element) where T : Component
        {
            var collider = Clickable<MeshCollider>(element, "mesh");
            var mesh = collider.gameObject;
            mesh.transform.SetAsFirstSibling();
            var points = mesh.AddComponent<PointMesh>();
            Set(points, "meshFilter", mesh.AddComponent<MeshFilter>());
            Set(points, "meshRenderer", mesh.AddComponent<MeshRenderer>());
            Set(points, "meshCollider", collider);
            Set(element, "mesh", points);
            Set(element, "mainCollider", collider);
            b.Fill(element);
            return element;
        }

        /// <summary>A popup, closed, for one display mode: its title, body and link buttons, and its close button.</summary>
        private static ActionPopupView.PopupObj PopupFor(SceneBuilder b, ActionPopupView view, Transform parent, string mode)
        {
            var frame = SceneBuilder.Child(mode == "playTvMode" ? "Popup" : "VrPopup", parent, false);
            var popup = b.Add<Popup>("popup", frame.transform);
            var title = Put(popup, "titleObj", popup.transform);
            Put<TextMeshProUGUI>(b, popup, "title", title, "title");
            b.Fill(popup);
            var button = (PopupButton)Get(popup, "buttonPrefab");
            Wire(button.gameObject, button, "Click");
            Wire(SceneBuilder.Child("closePopupButton", frame.transform), view, "ClickClose");
            var obj = new ActionPopupView.PopupObj();
            Set(obj, mode, true);
            Set(obj, "popup", popup);
            Set(obj, "parent", frame);
            return obj;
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
