/*
 * Common base of the messages that travel on the in-app message bus.
 */
namespace OBLAVIK.XamarinApp.Messages.Base
{
    public abstract class BaseMessage
    {
    }
}
