/*
 * Two-way conversion between typed parameters T and the Parameters string commands carry.
 */
namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    using System;

    public interface ICommandParameterConverter<T>
    {
        string GetParametersString(T parameters);
        T GetParameters(String parametersString);
    }
}
