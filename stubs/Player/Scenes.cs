// Stand-in for the app's two Unity scenes, StartScene and HomeScene: their objects built in code,
// plain, with the fields that the scripts read set and the methods that the scenes bind wired.
using App.Managers;
using App.Scenes;
using App.Scenes.Home.Events;
using App.Scenes.Home.Events.Renderers;
using App.Scenes.Home.Images;
using App.Scenes.Home.Login;
using App.Scenes.Home.Sets;
using App.Scenes.Home.Sets.Renderers;
using App.Scripts.Alert;
using App.Scripts.BusyIndicator;
using App.Scripts.Header;
using App.Scripts.SideMenu;
using App.Scripts.TabFocus;
using App.Scripts.Toast;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    static class Scenes
    {
        public static void BuildStart()
        {
            var start = Add<StartScript>("Start", null);
            start.busyIndicator = Add<BusyIndicatorScript>("BusyIndicator", start.transform, false);
            start.alert = Add<AlertScript>("Alert", start.transform);

            start.alert.alertOK = Add<AlertOKScript>("AlertOK", Add<Image>("AlertOKPanel", start.alert.transform).transform);
            start.alert.alertOK.inputMessage = Add<TextMeshProUGUI>("Message", start.alert.alertOK.transform);
            Button("OK", start.alert.alertOK.transform, start.alert.alertOK.ClickOK);

            AlertOKCancelScript okCancel = start.alert.alertOkCancel = Add<AlertOKCancelScript>("AlertOKCancel", Add<Image>("AlertOKCancelPanel", start.alert.transform).transform);
            okCancel.inputMessage = Add<TextMeshProUGUI>("Message", okCancel.transform);
            Button("OK", okCancel.transform, okCancel.ClickOK);
            Button("Cancel", okCancel.transform, okCancel.ClickCancel);

            start.ToastManager = Add<ToastManager>("Toast", start.transform);
            ToastOKCancel toast = start.ToastManager.toastOkCancel = Add<ToastOKCancel>("ToastOKCancel", Add<Image>("ToastPanel", start.ToastManager.transform).transform);
            toast.inputMessage = Add<TextMeshProUGUI>("Message", toast.transform);
            Button("ToastOK", toast.transform, toast.ClickOK);
            Button("ToastCancel", toast.transform, toast.ClickCancel);
        }

        public static void BuildHome()
        {
            var manager = Add<ScreenManager>("ScreenManager", null);

            var login = Add<ScreenLogin>("Login", manager.transform, false);
            login.inputUsername = Add<TMP_InputField>("Username", login.transform);
            login.inputPassword = Add<TMP_InputField>("Password", login.transform);
            login.inputRememberMe = Toggle("RememberMe", login.transform, true, null);
            Button("Login", login.transform, login.ClickLogin);
            login.gameObject.AddComponent<TabFocusScript>().inputs = new[] { login.inputUsername, login.inputPassword };

            var events = Add<ScreenEvent>("Events", manager.transform, false);
            events.inputListEvents = Add<ListViewEvents>("EventList", events.transform);
            var eventRow = events.inputListEvents.DefaultItem = Add<ListViewEventsItem>("Event", events.inputListEvents.transform, false);
            eventRow.inputTitle = Add<TextMeshProUGUI>("Title", eventRow.transform);
            eventRow.inputDate = Add<TextMeshProUGUI>("Date", eventRow.transform);
            events.inputListEvents.OnSelect.AddListener(events.ShowDetail);
            events.inputOrderBy = Sorting(events.transform, events.ReOrderList, events.GetEvents, out events.inputSortByName, out events.inputSortByDate);
            events.buildIcon = Chrome(events.transform, false, out _, out _);

            var sets = Add<ScreenSet>("Sets", manager.transform, false);
            sets.inputEventTitle = Add<TextMeshProUGUI>("EventTitle", sets.transform);
            sets.inputListSets = Add<ListViewSets>("SetList", sets.transform);
            var setRow = sets.inputListSets.DefaultItem = Add<ListViewSetsItem>("Set", sets.inputListSets.transform, false);
            setRow.inputTitle = Add<TextMeshProUGUI>("Title", setRow.transform);
            setRow.inputDate = Add<TextMeshProUGUI>("Date", setRow.transform);
            setRow.inputImageCount = Add<TextMeshProUGUI>("ImageCount", setRow.transform);
            sets.inputListSets.OnSelect.AddListener(sets.ShowDetail);
            sets.inputOrderBy = Sorting(sets.transform, sets.ReOrderList, sets.GetSets, out sets.inputSortByName, out sets.inputSortByDate);
            sets.buildIcon = Chrome(sets.transform, true, out _, out _);

            var images = Add<ScreenImages>("Images", manager.transform, false);
            images.inputEventTitle = Add<TextMeshProUGUI>("EventTitle", images.transform);
            images.inputTitle = Add<TextMeshProUGUI>("Title", images.transform);
            images.inputDate = Add<TextMeshProUGUI>("Date", images.transform);
            images.inputImageCount = Add<TextMeshProUGUI>("ImageCount", images.transform);
            images.inputFolder = Add<TextMeshProUGUI>("Folder", images.transform);
            images.inputProgress = Add<Slider>("Progress", images.transform, false);
            images.inputProgressText = Add<TextMeshProUGUI>("ProgressText", images.inputProgress.transform);
            images.inputImage = Add<Image>("Image", images.transform);
            images.btnBrowse = Button("Browse", images.transform, images.ClickBrowse);
            images.btnGo = Button("Go", images.transform, images.ClickGo);
            images.btnGo.interactable = false;
            images.btnCancel = Button("CancelUpload", images.transform, images.ClickCancel);
            images.btnCancel.gameObject.SetActive(false);
            images.buildIcon = Chrome(images.transform, true, out images.btnBack, out images.btnLogout);

            manager.screens = new[] { login.gameObject, events.gameObject, sets.gameObject, images.gameObject };
        }

        static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            gameObject.SetActive(active);
            return gameObject.AddComponent<T>();
        }

        static Button Button(string name, Transform parent, UnityAction click)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(click);
            return button;
        }

        static Toggle Toggle(string name, Transform parent, bool on, ToggleGroup group)
        {
            var toggle = Add<Toggle>(name, parent);
            toggle.isOn = on;
            toggle.group = group;
            return toggle;
        }

        /// <summary>
        /// The sort toggles, the order toggle with its icon, and the reload button of a list screen.
        /// </summary>
        static TextMeshProUGUI Sorting(Transform screen, UnityAction<bool> reOrder, UnityAction reload, out Toggle byName, out Toggle byDate)
        {
            var group = screen.gameObject.AddComponent<ToggleGroup>();
            byName = Toggle("SortByName", screen, true, group);
            byDate = Toggle("SortByDate", screen, false, group);
            Toggle orderBy = Toggle("OrderBy", screen, false, null);
            orderBy.onValueChanged.AddListener(reOrder);
            Button("Refresh", screen, reload);
            var icon = Add<TextMeshProUGUI>("OrderByIcon", orderBy.transform);
            icon.text = "\uF161";
            return icon;
        }

        /// <summary>
        /// The screen's header and side menu; gives the side menu's build icon.
        /// </summary>
        static GameObject Chrome(Transform screen, bool withBack, out Button back, out Button logout)
        {
            var header = Add<HeaderScript>("Header", screen);
            back = withBack ? Button("Back", header.transform, header.ClickBack) : null;
            logout = Button("Logout", header.transform, header.ClickLogout);

            var sideMenu = Add<SideMenu>("SideMenu", screen);
            sideMenu.inputVersion = Add<TextMeshProUGUI>("Version", sideMenu.transform);
            GameObject buildIcon = Button("BuildIcon", sideMenu.transform, sideMenu.ClickShowToast).gameObject;
            buildIcon.SetActive(false);
            return buildIcon;
        }
    }
}
