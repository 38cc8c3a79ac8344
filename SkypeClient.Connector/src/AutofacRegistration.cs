/*
 * Autofac module that wires the connector's services into the container. Validation, connector,
 * queue detector, common helper and delegator manager are each registered against their interface
 * as one shared instance per container.
 */
namespace SkypeClient.Connector
{
    using global::Autofac;
    using global::Contracts.Skype_Connector.Interfaces;
    using global::SkypeClient.Connector.Common;
    using global::SkypeClient.Connector.Common.Interface;
    using global::SkypeClient.Connector.Delegator;
    using global::SkypeClient.Connector.Queue;
    public class AutofacRegistration : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SkypeClientValidation>()
                .As<ISkypeClientValidation>().SingleInstance();
            builder.RegisterType<SkypeClientConnector>()
                .As<ISkypeClientConnector>().SingleInstance();

          
            // Resolved as its concrete type, with a new instance per resolve; ExternallyOwned
            // means the container never disposes it, so whoever resolves it must.
            builder.RegisterType<SkypeConversation>()
                .ExternallyOwned();
    
           
            builder.RegisterType<SkypeQueueDetector>()
            .As<ISkypeQueueDetector>().SingleInstance(); 
            builder.RegisterType<SkypeCommon>()
            .As<ISkypeCommon>().SingleInstance();
            builder.RegisterType<SkypeDelegatorManager>()          
            .As<ISkypeDelegatorManager>().SingleInstance(); 
        }
    }
}
