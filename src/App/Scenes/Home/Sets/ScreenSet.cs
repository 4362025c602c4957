/*
 * Lists the sets of DataManager.curEvent in a sortable list. Choosing a set stores it as
 * DataManager.curSet and opens the images screen. The list is fetched again only when
 * DataManager.dataChangedSet is set. ScreenEvent.ShowDetail sets it when a different event is
 * opened, and ScreenImages.ClickGo sets it when an upload starts. A network failure retries the
 * fetch.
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
using App.Scenes.Home.Sets.Renderers;

namespace App.Scenes.Home.Sets
{
    public class ScreenSet : BaseScript
    {
        public TextMeshProUGUI inputEventTitle;

        public ListViewSets inputListSets;
        public Toggle inputSortByName;
        public Toggle inputSortByDate;
        public TextMeshProUGUI inputOrderBy;
        public GameObject buildIcon;

        private EnumSortBy sortBy;

        void Awake()
        {
            if (DataManager.appInfo.Version.CompareTo(DataManager.curVersion) > 0)
            {
                buildIcon.SetActive(true);
            }

            inputSortByName.onValueChanged.AddListener(SortList);
            inputSortByDate.onValueChanged.AddListener(SortList);
        }

        void OnEnable()
        {
            // The event title updates on every enable, even when the cached list is kept.
            inputEventTitle.text = DataManager.curEvent.Title;
            if (!DataManager.dataChangedSet)
            {
                return;
            }

            // Cleared before the request, so later enables reuse the result unless another screen
            // sets the flag again.
            DataManager.dataChangedSet = false;
            GetSets();
        }

        public void GetSets()
        {
            BusyIndicator.Show();
            Timing.RunCoroutine(SetService.GetSets(DataManager.curEvent.Id, SetHandler));
        }

        void SetHandler(VOError error, VOSet[] sets)
        {
            // Hidden before the error check, so both paths clear the indicator.
            BusyIndicator.Hide();

            if(error != null)
            {
                ErrorHandler(error);
                return;
            }

            DataManager.sets = sets;
            inputListSets.DataSource = new ObservableList<VOSet>(DataManager.sets);
            // Each fresh list is sorted ascending by the current sortBy key.
            SortList(true);
        }

        protected override void HandleNetworkError()
        {
            GetSets();
        }

        public void ShowDetail(int index, ListViewItem item)
        {
            // ScreenImages reads this in its OnEnable, so it must be set before the screen change.
            DataManager.curSet = inputListSets.SelectedItem;

            ResetListSelection();
            ScreenManager.ShowScreen(EnumScreens.IMAGES);
        }

        public void SortList(bool value)
        {
            // A toggle turning off flips sortBy to the other key and returns. The toggle turning
            // on then sorts by that key.
            if(!value)
            {
                sortBy = sortBy == EnumSortBy.NAME ? EnumSortBy.DATE : EnumSortBy.NAME;
                return;
            }

            if(sortBy == EnumSortBy.NAME)
            {
                inputListSets.DataSource.Sort((p1, p2) => string.Compare(p1.Title, p2.Title, StringComparison.CurrentCultureIgnoreCase));
            }
            else
            {
                // Sets compare by DateObj, earliest first.
                inputListSets.DataSource.Sort((p1, p2) => p1.DateObj.CompareTo(p2.DateObj));
            }

            ResetListSelection();
        }

        public void ReOrderList(bool value)
        {
            // Chooses one of two icon glyphs by value, then reverses the current order in place
            // without sorting again.
            inputOrderBy.text = value ? "\uF160" : "\uF161";
            inputListSets.DataSource.Reverse();

            ResetListSelection();
        }

        private void ResetListSelection()
        {
            inputListSets.SelectedIndex = -1;
        }
    }
}
