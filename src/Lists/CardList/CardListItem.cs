/*
 * Holds the title, subtitle and body text for one card list entry, all of them settable.
 */
namespace MitaLix.Common.Client.Blazor.Components.Lists.CardList
{
    public class CardListItem
    {

        public CardListItem() { }
        /// <summary>
        /// Sets all three texts in one call.
        /// </summary>
        public CardListItem(string title, string titleSub, string body)
        {
            Title = title;
            TitleSub = titleSub;
            Body = body;
        }
        public string Title { get; set; }
        public string TitleSub { get; set; }
        public string Body { get; set; }
    }
}
