/*
 * The app's own enums. BookingsListView imports this namespace; no enum is needed yet.
 */
namespace OBLAVIK.XamarinApp.Enums
{
}
