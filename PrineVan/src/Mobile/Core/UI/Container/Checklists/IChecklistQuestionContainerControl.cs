/*
 * A control for one checklist question: it knows its relationship and configuration, takes answer
 * values and scores, binds and validates data, and exposes events for a changed value and a click
 * on details.
 */
using System;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using static PrineVan.Mobile.Core.Data.Checklist.ChecklistQuestionInformation;

namespace PrineVan.Mobile.Core.UI.Container.Checklists
{
    public interface IChecklistQuestionContainerControl : IMultiRelationshipData
    {
        IFormRelationship Container { get; }

        IConfigurationContext ConfigurationContext { get; }
        IChecklistQuestionBuilder Builder { get; }

        /// <summary>
        /// AnswerInformation is the type nested in ChecklistQuestionInformation, written without
        /// qualification because of the using static import.
        /// </summary>
        void Validate(bool isExplicit, AnswerInformation answerInformation);

        void Databind();

        void SetBooleanValue(int? value);

        void SetTextValue(string text);

        void SetScore(int? value);

        void ShowDetails();

        event EventHandler<ChecklistAnswer> ValueChanged;

        event EventHandler<int> DetailsClicked;
    }
}
