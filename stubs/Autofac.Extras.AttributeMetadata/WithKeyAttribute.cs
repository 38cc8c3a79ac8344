// Stand-in for Autofac.Extras.AttributeMetadata.WithKeyAttribute (not served), written from its caller in
// Views.WPF: a constructor parameter marked with it receives the service registered under the key.
// Hands on to Autofac's own KeyFilterAttribute.
using System.Reflection;
using Autofac.Features.AttributeFilters;

namespace Autofac.Extras.AttributeMetadata
{
    public sealed class WithKeyAttribute : ParameterFilterAttribute
    {
        private readonly KeyFilterAttribute m_keyFilter;

        public WithKeyAttribute(object key)
        {
            Key = key;
            m_keyFilter = new KeyFilterAttribute(key);
        }

        public object Key { get; }

        public override object ResolveParameter(ParameterInfo parameter, IComponentContext context)
        {
            return m_keyFilter.ResolveParameter(parameter, context);
        }
    }
}
