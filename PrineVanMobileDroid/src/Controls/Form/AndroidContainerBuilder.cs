/*
 * Creates the Android control for each kind of form configuration element handed to it, as the
 * IContainerBuilder for this platform. Components, data points, forms, user interfaces and
 * summaries each map straight to one control class built with the shared Context. Fields and
 * relationships are sent by their type to a specific control or to a helper builder. Form actions
 * come from the injected action provider. Other containers get no control. The builder keeps the
 * constructor arguments and two helper builders, and does not change them after construction.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Actions;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls.Form.Field;
using PrineVan.Mobile.Droid.Controls.Form.Relationship;
using PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup;
using PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Platform.Configuration;
using ELEMENTFORMS = PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Forms;
using Environment = System.Environment;
using Resources = Android.Content.Res.Resources;


namespace PrineVan.Mobile.Droid.Controls.Form
{
    /// <summary>
    /// Maps form configuration elements to Android container controls.
    /// </summary>
    public class AndroidContainerBuilder : IContainerBuilder
    {
        protected Context Context { get; private set; }

        protected AndroidRelationshipLookupBuilder RelationshipLookupBuilder { get; private set; }

        protected AndroidTemplateViewBuilder TemplateViewBuilder { get; private set; }

        protected IActionProvider ActionProvider { get; private set; }

        protected ISubmitEntityController<RecordEntity> RecordController { get; private set; }

        /// <summary>
        /// Both the action provider and the record controller are optional. The lookup and
        /// template-view helper builders are created here from the same context, so every control
        /// this builder returns shares that one Context.
        /// </summary>
        public AndroidContainerBuilder(Context context, IActionProvider actionProvider = null, ISubmitEntityController<RecordEntity> recordController = null)
        {
            Context = context;
            ActionProvider = actionProvider;
            RelationshipLookupBuilder = new AndroidRelationshipLookupBuilder(context);
            TemplateViewBuilder = new AndroidTemplateViewBuilder(context);
            RecordController = recordController;
        }

        public IContainerControl BuildComponent(IContainer component)
        {
            return new ComponentControl(Context, component);
        }

        public IContainerControl BuildDataPoint(IContainer datapoint)
        {
            return new DataPointControl(Context, datapoint);
        }

        public IFieldContainerControl BuildField(IFormField field)
        {
            // Stays null only until the switch below assigns it. The default branch means every
            // field type, known or not, gets a control.
            IFieldContainerControl control = null;

            // Input types are set per field type as written: Integer and Decimal allow decimal
            // digits, Text uses a text keyboard, and String and unknown types use a plain text field.
            switch (field.Settings.FieldType)
            {
                case FieldType.Boolean:
                    // Boolean is the only field type built through a static Create factory rather
                    // than a constructor.
                    control = BooleanFieldControl.Create(Context, field);
                    break;
                case FieldType.Date:
                    control = new DateFieldControl(Context, field);
                    break;
                case FieldType.Time:
                    control = new TimeFieldControl(Context, field);
                    break;
                case FieldType.DateTime:
                    control = new DateTimeFieldControl(Context, field);
                    break;
                case FieldType.Integer:
                    // SetTextInputType returns the control itself, so the configured instance can
                    // be assigned in a single expression.
                    control = new TextFieldControl(Context, field).SetTextInputType(global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal);
                    break;
                case FieldType.Decimal:
                    control = new TextFieldControl(Context, field).SetTextInputType(global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal);
                    break;
                case FieldType.Text:
                    control = new TextFieldControl(Context, field).SetTextInputType(global::Android.Text.InputTypes.ClassText);
                    break;
                case FieldType.String:
                default:
                    control = new TextFieldControl(Context, field);
                    break;
            }

            return control;
        }

        public IFormContainerControl BuildForm(IForm form)
        {
            return new FormControl(Context, form);
        }

        public IContainerControl BuildUserInterface(IContainer ui)
        {
            return new UserInterfaceControl(Context, ui);
        }

        public IContainerControl BuildRelationship(IFormRelationship relationship)
        {
            IContainerControl control = null;

            // Unknown relationship types return null.
            switch (relationship.GetFormRelationshipType())
            {
                case FormRelationshipType.Lookup:
                    // Lookup and TemplateView relationships are passed to the helper builders
                    // created in the constructor, so their control classes are chosen there.
                    control = RelationshipLookupBuilder.Build(relationship);
                    break;
               case FormRelationshipType.TemplateView:
                    control = TemplateViewBuilder.Build(relationship);
                    break;
                case FormRelationshipType.AddAnother:
                    // AddAnother needs no helper builder and is constructed directly from the
                    // context and the relationship.
                    control = new Relationship.AddAnother.AddAnotherTemplateControl(Context, relationship);
                    break;
                default:
                    break;
            }

            return control;
        }

        public IContainerControl BuildFormAction(IFormAction action)
        {
            // Actions are built only when both a record controller and an action provider were
            // supplied; otherwise null is returned.
            if (RecordController != null && ActionProvider != null)
            {
                // The record controller only decides whether the action is built; it is not passed
                // to the provider, which chooses the control alone.
                return ActionProvider.GetAction(action);
            }

            return null;
        }

        public IContainerControl BuildOther(IContainer other)
        {
            // Every other container gets null from this method, so no control is created for it.
            return null;
        }

        public IContainerControl BuildSummary(IContainer container)
        {
            return new SummaryControl(Context, container);
        }
    }
}
