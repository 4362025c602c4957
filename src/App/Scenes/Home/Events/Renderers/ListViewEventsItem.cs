/*
 * Fills one event row of a UIWidgets list view with the event's title and its date, written as a
 * long date string in the current culture.
 */
using App.VO;
using UIWidgets;
using TMPro;

namespace App.Scenes.Home.Events.Renderers
{
    public class ListViewEventsItem : ListViewItem, IViewData<VOEvent>
    {
        public TextMeshProUGUI inputTitle;
        public TextMeshProUGUI inputDate;

        public void SetData(VOEvent item)
        {
            inputTitle.text = item.Title;
            inputDate.text = item.DateObj.ToLongDateString();
        }
    }
}
