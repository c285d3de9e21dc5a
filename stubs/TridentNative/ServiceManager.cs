// Stand-in for the Trident SDK's native layer: hands out the SDK's services. Billing and notices are
// here; there is no LINE graph service for a guest, so any other service answers null.
using System;
using System.Collections.Generic;

namespace Trident
{
    public class ServiceManager
    {
        private static readonly ServiceManager instance = new ServiceManager();
        private readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();

        public static ServiceManager getInstance()
        {
            return instance;
        }

        public T getService<T>() where T : Service
        {
            lock (services)
            {
                Service service;
                if (!services.TryGetValue(typeof(T), out service))
                {
                    if (typeof(T) == typeof(BillingService)) service = new BillingService();
                    else if (typeof(T) == typeof(LCNoticeService)) service = new LCNoticeService();
                    if (service != null) services.Add(typeof(T), service);
                }
                return service as T;
            }
        }

        public T getService<T>(ServiceType serviceType) where T : Service
        {
            T service = getService<T>();
            return (service != null && service.type() == serviceType) ? service : null;
        }
    }
}
