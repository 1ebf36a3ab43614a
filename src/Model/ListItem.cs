/*
 * One row of the booking detail list: a title over a plain or formatted description, with flags
 * for the success and changed icons.
 */
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.Model
{
    public class ListItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public FormattedString FormattedString { get; set; }
        public bool Success { get; set; }
        public bool IsChanged { get; set; }
    }
}
