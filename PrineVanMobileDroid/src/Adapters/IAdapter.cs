/*
 * Small adapter contracts: IAdapter exposes items with bind and rebind, IAsyncAdapter adds
 * asynchronous variants and a progress view id, IFilterable takes a filter input, and
 * IPagingAdapter pages by index.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Droid.Adapters
{
    public interface IAdapter<T>
    {
        IEnumerable<T> Items { get; }
        void DataBind();
        void Rebind();
    }

    public interface IAsyncAdapter<T> : IAdapter<T>
    {
        int ProgressViewId { get; set; }
        void DataBindAsync();
        void RebindAsync();
    }

    public interface IFilterable<in TFilterInput>
    {
        void ApplyFilter(TFilterInput filter);
    }

    public interface IPagingAdapter
    {
        int PageSize { get; set; }
        int NumberOfPages { get; }
        int CurrentPageIndex { get; }
        void ShowPage(int index); 
    }
}
