/*
 * Declares a typed in-app message bus: sending a message of any type, subscribing an action with
 * optional tags, and unsubscribing by tag.
 */
using System;
using System.Collections.Generic;

namespace OBLAVIK.XamarinApp.Services
{
    public interface IMessageBus
    {
        void Send<T>(T message);

        void Subscribe<T>(Action<T> action, IEnumerable<string> tags = null);

        void UnSubscribe(string tag);
    }
}
