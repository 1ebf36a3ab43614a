/*
 * Verifies that UnSubscribe removes only the handlers registered under that tag; a handler with a
 * different tag still receives later messages.
 */
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.Services;
using Xunit;

namespace OBLAVIK.XamarinApp.Tests
{
    public class MessageBusTests
    {
        [Fact]
        public void UnSubscribeRemovesOnlyHandlersWithThatTag()
        {
            var bus = new MessageBus();
            int app = 0, other = 0;
            // Each handler counts its calls, so the asserts can tell which one survived.
            bus.Subscribe<UserLoggedInMessage>(_ => app++, new[] { "App" });
            bus.Subscribe<UserLoggedInMessage>(_ => other++, new[] { "Other" });

            bus.UnSubscribe("App");
            bus.Send(new UserLoggedInMessage());

            Assert.Equal(0, app);
            Assert.Equal(1, other);
        }
    }
}
