/*
 * Converts a value between two types, returning false when no conversion succeeds.
 */
namespace PrineVan.Platform.Configuration.Expressions
{
    public interface IConfigurationExpressionValueConverter
    {
        bool TryConvert<TFrom, TTo>(TFrom from, out TTo to);
    }
}
