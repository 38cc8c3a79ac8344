// Stand-in for the WithAttributeFilter registration extension of Autofac.Extras.AttributeMetadata (not served),
// written from its callers in Views.WPF. Hands on to Autofac's own WithAttributeFiltering, which resolves
// every constructor parameter marked with a filter attribute (such as WithKey) through that attribute.
using Autofac.Builder;
using Autofac.Features.AttributeFilters;

namespace Autofac.Extras.AttributeMetadata
{
    public static class RegistrationExtensions
    {
        public static IRegistrationBuilder<TLimit, TReflectionActivatorData, TRegistrationStyle>
            WithAttributeFilter<TLimit, TReflectionActivatorData, TRegistrationStyle>(
                this IRegistrationBuilder<TLimit, TReflectionActivatorData, TRegistrationStyle> builder)
            where TReflectionActivatorData : ReflectionActivatorData
        {
            return builder.WithAttributeFiltering();
        }
    }
}
