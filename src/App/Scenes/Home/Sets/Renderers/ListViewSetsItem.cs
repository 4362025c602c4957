/*
 * A single row of the sets list, showing a set's title, date and image count.
 */
using UnityEngine;
using TMPro;
using App.VO;
using UIWidgets;

namespace App.Scenes.Home.Sets.Renderers
{
    public class ListViewSetsItem : ListViewItem, IViewData<VOSet>
    {
        public TextMeshProUGUI inputTitle;
        public TextMeshProUGUI inputDate;
        public TextMeshProUGUI inputImageCount;

        /// <summary>
        /// Called with each VOSet to fill the row. The date is shown as a long date string and the
        /// count as plain digits.
        /// </summary>
        public void SetData(VOSet item)
        {
            this.inputTitle.text = item.Title;
            this.inputDate.text = item.DateObj.ToLongDateString();
            this.inputImageCount.text = item.ImageCount.ToString();
        }
    }
}
