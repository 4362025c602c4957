/*
 * A list view that shows VOSet values as ListViewSetsItem rows.
 */
using UIWidgets;
using App.VO;

namespace App.Scenes.Home.Sets.Renderers
{
    public class ListViewSets : ListViewCustom<ListViewSetsItem, VOSet> { }
}
