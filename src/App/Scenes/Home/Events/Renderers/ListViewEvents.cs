/*
 * A list view that shows VOEvent values as ListViewEventsItem rows.
 */
using UIWidgets;
using App.VO;

namespace App.Scenes.Home.Events.Renderers
{
    public class ListViewEvents : ListViewCustom<ListViewEventsItem, VOEvent> { }
}
