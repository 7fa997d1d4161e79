using System.Collections.Generic;

namespace MitaLix.Common.Client.Blazor.Entity.CustomForms
{
    public class CustomListItemModel
    {
        public string Id { get; set; }
        public string Caption { get; set; }
    }

    /// <summary>
    /// The choices of a drop list or radio group.
    /// </summary>
    public class CustomItemListModel
    {
        public IList<CustomListItemModel> Items { get; set; }
    }
}
