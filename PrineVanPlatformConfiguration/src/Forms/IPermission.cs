namespace PrineVan.Platform.Configuration.Forms
{
    /// <summary>
    /// A read or update permission of a container; no member is read through it.
    /// </summary>
    public interface IPermission
    {
    }
}
