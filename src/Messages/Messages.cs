/*
 * The messages sent on the in-app message bus: sign-in and sign-out replace App's root page, the
 * navigation messages push the booking detail or the free bookings page onto the detail stack.
 */
using OBLAVIK.XamarinApp.Messages.Base;

namespace OBLAVIK.XamarinApp.Messages
{
    public class UserLoggedInMessage : BaseMessage
    {
    }

    public class UserLogoutMessage : BaseMessage
    {
    }

    public class OpenBookingDetailMessage : BaseMessage
    {
        public int OblavikID { get; set; }

        public bool IsReturn { get; set; }
    }

    public class OpenBookingsPageMessage : BaseMessage
    {
    }
}
