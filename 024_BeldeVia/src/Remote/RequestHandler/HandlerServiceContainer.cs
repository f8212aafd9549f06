/*
 * Keeps two thread-safe registries keyed by a message's exact runtime type: one maps request types
 * to request handlers, the other maps notification types to notification handlers. Each type can
 * be registered only once. A request lookup throws when nothing is registered, while a
 * notification lookup reports that by returning false.
 */
using System;
using System.Collections.Concurrent;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.RequestHandler
{
    internal class HandlerServiceContainer : IHandlerServiceContainer
    {
        private ConcurrentDictionary<Type, IRequestHandler> serviceContainer = new ConcurrentDictionary<Type, IRequestHandler>();

        private ConcurrentDictionary<Type, INotificationHandler> notificationServiceContainer = new ConcurrentDictionary<Type, INotificationHandler>();

        public IRequestHandler Get<T>() where T : IRequestMessage
        {
            // The dictionary indexer throws KeyNotFoundException when no handler was added for
            // this type.
            return serviceContainer[typeof(T)];
        }

        public void Add<T>(IRequestHandler requestHandler) where T : IRequestMessage
        {
            // TryAdd fails for a type already present, so a second registration throws instead of
            // replacing the first.
            if (!serviceContainer.TryAdd(typeof(T), requestHandler))
                throw new ArgumentException("value cannot be added");
        }

        public IRequestHandler Get(Type t)
        {
            return serviceContainer[t];
        }

        public IRequestHandler Get(IRequestMessage message)
        {
            // Matches on the runtime type only, so a handler registered under a base type or
            // interface is not found for a derived message.
            return serviceContainer[message.GetType()];
        }

        public bool TryGetNotificationHandler(INotificationMessage message, out INotificationHandler handler)
        {
            return notificationServiceContainer.TryGetValue(message.GetType(), out handler);
        }

        public void Add<T>(INotificationHandler notificationHandler) where T : INotificationMessage
        {
            if (!notificationServiceContainer.TryAdd(typeof(T), notificationHandler))
                throw new ArgumentException("value cannot be added");
        }
    }
}
