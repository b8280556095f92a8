/*
 * Application configuration: its forms, models and workflows plus the ApplicableOn time. Validate
 * checks it; Invalidate goes with the Invalidated event that holders can subscribe to.
 */
namespace PrineVan.Mobile.Core.Configuration
{
    using System;
    using System.Collections.Generic;

    using PrineVan.Platform.Configuration.Forms;
    using PrineVan.Platform.Configuration.Models;
    using PrineVan.Platform.Configuration.Workflows;

    public interface IApplicationConfiguration
    {
        DateTime ApplicableOn { get; }

        bool Validate();

        void Invalidate();

        event EventHandler Invalidated;

        IEnumerable<IForm> Forms { get; }

        IEnumerable<IModel> Models { get; }

        IEnumerable<IWorkflowEntity> Workflows { get; }
    }
}
