/*
 * Two-way conversion between TTo and TFrom, each direction in try form.
 */
namespace PrineVan.Mobile.Core.DataConversion
{
    public interface IDataConverter<TTo, TFrom>
    {
        bool ConvertFrom(TFrom value, out TTo result);

        bool ConvertTo(TTo value, out TFrom result);
    }
}
