/*
 * Routes messages in memory to handlers registered for the message's exact generic type. Optional
 * string tags let a group of handlers be removed together. Subscribe appends to a per-type list,
 * Send calls each matching handler in registration order, and UnSubscribe removes every handler
 * with a given tag from all lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBLAVIK.XamarinApp.Services
{
    public class MessageBus : IMessageBus
    {
        #region constructor

        public MessageBus()
        {

        }

        #endregion

        #region fields

        private readonly Dictionary<Type, List<Subscriber>> _handlers = new Dictionary<Type, List<Subscriber>>();

        #endregion

        #region subscriber model

        private class Subscriber
        {
            public Delegate Delegate { get; set; }

            private IEnumerable<string> _tags;

            /// <summary>
            /// Returns an empty array instead of null so UnSubscribe can call Contains on untagged
            /// handlers; those handlers are never removed by tag.
            /// </summary>
            public IEnumerable<string> Tags
            {
                get
                {
                    if (_tags == null)
                        return new string[0];

                    return _tags;
                }
                set
                {
                    _tags = value;
                }
            }
        }

        #endregion

        #region public functions

        /// <summary>
        /// Matches on typeof(T), the compile-time type, so a derived message sent as its base type
        /// reaches only base-type handlers; the list is copied first, so handlers that subscribe or
        /// unsubscribe while running do not disturb this loop.
        /// </summary>
        public void Send<T>(T message)
        {
            var type = typeof(T);
            var subscribers = _handlers.Where(o => o.Key == type).SelectMany(o => o.Value).ToList();

            foreach (var sub in subscribers)
            {
                var action = sub?.Delegate as Action<T>;

                action?.Invoke(message);
            }
        }

        /// <summary>
        /// The same action subscribed twice is stored twice and runs twice per Send.
        /// </summary>
        public void Subscribe<T>(Action<T> action, IEnumerable<string> tags = null)
        {
            var type = typeof(T);
            var newHandler = new Subscriber()
            {
                Delegate = action,
                Tags = tags
            };

            if (_handlers.ContainsKey(type))
            {
                _handlers[type].Add(newHandler);
            }
            else
            {
                _handlers[type] = new List<Subscriber>()
                {
                    newHandler
                };
            }
        }

        public void UnSubscribe(string tag)
        {
            foreach (var sub in _handlers.Values)
            {
                sub.RemoveAll(o => o.Tags.Contains(tag));
            }
        }

        #endregion
    }
}
