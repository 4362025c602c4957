/*
 * Loads the signed-in user's events into DataManager.events and shows them in a sortable list.
 * Opening an event stores it as DataManager.curEvent before moving to the sets screen. The list
 * reloads only when DataManager.dataChangedEvent is set on enable. A network failure retries the
 * load through the HandleNetworkError override. The screen can also show an update toast at
 * intervals.
 */
using App.Scripts.Base;
using App.VO;
using MEC;
using UIWidgets;
using TMPro;
using System;
using UnityEngine.UI;
using App.Enums;
using App.Managers;
using App.Scripts.Alert;
using App.Services;
using UnityEngine;
using App.Scenes.Home.Events.Renderers;

namespace App.Scenes.Home.Events
{
    public class ScreenEvent : BaseScript
    {
        public ListViewEvents inputListEvents;
        public Toggle inputSortByName;
        public Toggle inputSortByDate;
        public TextMeshProUGUI inputOrderBy;
        public GameObject buildIcon;

        private EnumSortBy sortBy;

        void Awake()
        {
            // An app version from the server greater than DataManager.curVersion marks this build
            // as outdated and shows the build icon.
            if (DataManager.appInfo.Version.CompareTo(DataManager.curVersion) > 0)
            {
                buildIcon.SetActive(true);

                //Toast Msg
                int cur = PlayerPrefs.GetInt(EnumFields.CUR_TOAST_VALUE);
                int max = PlayerPrefs.GetInt(EnumFields.MAX_TOAST_VALUE);

                // The toast shows only when the stored counter is a multiple of the stored
                // interval. With an interval of 3, as StartScript sets it, counts 0, 3 and 6 show
                // it and 1, 2, 4 and 5 do not.
                if (cur % max == 0)
                {
                    ToastManager.ShowOKCancel("New Update is available.", delegate (bool yes) {
                        if (!yes)
                        {
                            return;
                        }

                        Application.OpenURL(DataManager.appInfo.DownloadLink);
                    });
                }

                // The counter moves on at every Awake of an outdated build, whether or not the
                // toast was shown.
                DataManager.SaveToastValue(cur + 1);
            }

            inputSortByName.onValueChanged.AddListener(SortList);
            inputSortByDate.onValueChanged.AddListener(SortList);
        }

        void OnEnable()
        {
            // When the flag is clear, the screen keeps the list it already holds and makes no
            // request.
            if (!DataManager.dataChangedEvent)
            {
                return;
            }

            // The flag is cleared before the request, so later enables reuse this result.
            DataManager.dataChangedEvent = false;
            GetEvents();
        }

        public void GetEvents()
        {
            BusyIndicator.Show();
            Timing.RunCoroutine(EventService.GetEvents(EventHandler));
        }

        void EventHandler(VOError error, VOEvent[] events)
        {
            // The indicator is hidden before the error check, so the error path clears it as well.
            BusyIndicator.Hide();

            if (error != null)
            {
                ErrorHandler(error);
                return;
            }

            DataManager.events = events;
            inputListEvents.DataSource = new ObservableList<VOEvent>(DataManager.events);
            // A fresh list is always sorted by the current sortBy key, in ascending order.
            SortList(true);
        }

        protected override void HandleNetworkError()
        {
            GetEvents();
        }

        public void ShowDetail(int index, ListViewItem item)
        {
            VOEvent _event = inputListEvents.SelectedItem;
            // Sets are flagged for reload only when the chosen event differs from the last one, so
            // reopening the same event keeps its cached sets.
            if (DataManager.curEvent == null || DataManager.curEvent.Id != _event.Id)
            {
                DataManager.dataChangedSet = true;
            }
            DataManager.curEvent = _event;

            ResetListSelection();
            ScreenManager.ShowScreen(EnumScreens.SET);
        }

        public void SortList(bool value)
        {
            // A toggle turning off flips sortBy to the other key and returns without sorting. The
            // toggle turning on then sorts by that key.
            if(!value)
            {
                sortBy = sortBy == EnumSortBy.NAME ? EnumSortBy.DATE : EnumSortBy.NAME;
                return;
            }

            if(sortBy == EnumSortBy.NAME)
            {
                // Titles compare by the current culture and ignore case, so "apple" sorts before
                // "Banana".
                inputListEvents.DataSource.Sort((p1, p2) => string.Compare(p1.Title, p2.Title, StringComparison.CurrentCultureIgnoreCase));
            }
            else
            {
                inputListEvents.DataSource.Sort((p1, p2) => p1.DateObj.CompareTo(p2.DateObj));
            }

            ResetListSelection();
        }

        public void ReOrderList(bool value)
        {
            // One of two icon glyphs is chosen from value. The list itself is reversed in place
            // and not sorted again.
            inputOrderBy.text = value ? "\uF160" : "\uF161";
            inputListEvents.DataSource.Reverse();

            ResetListSelection();
        }

        private void ResetListSelection()
        {
            // An index of -1 leaves no row selected.
            inputListEvents.SelectedIndex = -1;
        }
    }
}
