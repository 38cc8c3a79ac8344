/*
 * Registers one shared CallHistoryProvider under both the store and query interfaces, so writers
 * and readers use the same instance and connection.
 */
using Autofac;

using Contracts;
using Contracts.CallHistory.Interface;
using Contracts.Preference;

namespace SQLLite.CallHistory
{
    public class AutofacRegistration : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<CallHistoryProvider>()
                .As<ICallHistoryStore>()
                .As<ICallHistoryQuery>()
                .SingleInstance();
        }
    }
}
