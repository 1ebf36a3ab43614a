/*
 * One group of the booking detail list; the group is itself the collection of its rows.
 */
using OBLAVIK.XamarinApp.Model;
using System.Collections.ObjectModel;

namespace OBLAVIK.XamarinApp.Models
{
    public class ListGroup : ObservableCollection<ListItem>
    {
    }
}
