/*
 * Shows a repeatable list of input rows for one named relationship, each row an
 * AddAnotherInputControl wrapping a RelationshipController for one relationship entity, with an
 * add button below them. DataBind creates a row for each stored relationship of the parent that
 * matches the relationship and entity names; applying configuration tops the rows up to
 * MinimumItems and labels the button; a click adds a blank row. Validate, Save, ConsumeValueChange
 * and RefetchEntities pass through to every row's controller. UpdateAddRemoveAvailablility runs
 * after configuration and after each add or remove to keep the button and per-row removal within
 * MinimumItems and MaximumItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.AddAnother
{
    /// <summary>
    /// Represents a container control for Add Another Template
    /// </summary>
    public class AddAnotherTemplateControl : BaseRelationshipControl, IMultiRelationshipController, IMultiRelationshipData, IBuildMyChildContainers, IDontRequireTopMargin
    {
        /// <summary>
        /// Every row ever added; removed rows stay in this list, so counts go by IsActive.
        /// </summary>
        private IList<AddAnotherInputControl> inputs;

        bool IMultiRelationshipController.Visible => ((IContainerControl)this).Visible;

        public string ParentType { get; set; }

        public int ParentId { get; set; }

        public string RootParentType { get; set; }

        public int RootParentId { get; set; }

        public string RelationshipName { get; private set; }

        public string RelationshipEntityName { get; private set; }

        public IEnumerable<IEntityController<RelationshipEntity>> InputRelationshipControllers => GetInputRelationshipControllers();

        public PrineVan.Platform.Configuration.IConfigurationContext ConfigurationContext { get; set; }

        protected TextView AddInput { get; private set; }

        protected LinearLayout AddInputContainer { get; private set; }

        /// <summary>
        /// Counts only rows whose IsActive is true; this is the number compared against
        /// MinimumItems and MaximumItems.
        /// </summary>
        protected int InputCount => inputs.Count(i => i.IsActive);

        protected IEnumerable<AddAnotherInputControl> Inputs => inputs;

        protected IContainerBuilder ContainerBuilder { get; private set; }

        public AddAnotherTemplateControl(Context context, IContainer config)
            : base(context, config)
        {
            inputs = new List<AddAnotherInputControl>();
            ContainerBuilder = new AndroidContainerBuilder(context);

            // Without an IFormRelationship config both names stay null, and without Settings the
            // entity name does; DataBind and new rows rely on these names.
            if (config is IFormRelationship formRelationship)
            {
                RelationshipName = formRelationship.Name;

                if (formRelationship.Settings != null)
                {
                    RelationshipEntityName = formRelationship.Settings.EntityName;
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            int verticalPadding = (int)Resources.GetDimension(Resource.Dimension.MarginNormal);
            int paddingBottom = (int)Resources.GetDimension(Resource.Dimension.MarginNormalDouble);
            int paddingHorizontal = (int)Resources.GetDimension(Resource.Dimension.MarginXLarge);
            int paddingRight = (int)Resources.GetDimension(Resource.Dimension.MarginLarge);

            var controlLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            AddInputContainer = new LinearLayout(Context);
            AddInputContainer.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.formrow_foot);

            AddInput = new TextView(Context);
            AddInput.Clickable = true;
            AddInput.Click += AddInput_Click;
            AddInput.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.primaryButton)));
            AddInput.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.FontSizeMedium));
            AddInput.SetPadding(paddingHorizontal, verticalPadding, paddingRight, paddingBottom);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(AddInput);

            AddInputContainer.AddView(AddInput, controlLayoutParams);
            // The button container is now the last child; AddInputControl inserts each row at
            // ChildCount - 1 so rows stay above it, which requires OnCreate to have run first.
            AddView(AddInputContainer, controlLayoutParams);
        }

        public void DataBind()
        {
            // Parent type and id are copied into locals for the query; rows built here hold
            // existing entities, so they are not marked edit-active and never take focus.
            string parentType = ParentType;
            int parentId = ParentId;
            var relExpressions = new IEntityPredicateExpression[] {
                new EntityPredicateExpression<RelationshipEntity>(r =>
                    r.RelationshipEntityName == RelationshipEntityName
                    ),
                new EntityPredicateExpression<RelationshipEntity>(r =>
                    r.RelationshipName == RelationshipName
                    )
            };

            IEnumerable<RelationshipEntity> relationships = RelationshipUtilities.GetRelationships(parentType, parentId, relExpressions);
            foreach (var relationshipEntity in relationships)
            {
                AddInputControl(relationshipEntity);
            }
        }

        public bool Validate(bool isSilent)
        {
            bool valid = true;

            foreach (AddAnotherInputControl input in inputs)
            {
                // Every row is validated even after a failure, so each row can report its own
                // errors; the result is false if any row failed.
                if (!input.Controller.Validate(false, isSilent))
                {
                    valid = false;
                }
            }

            return valid;
        }

        public bool Save(bool explicitSave)
        {
            foreach (AddAnotherInputControl input in inputs)
            {
                // Stops at the first row that fails to save, so later rows are not attempted.
                if (!input.Controller.Save(explicitSave))
                {
                    return false;
                }
            }

            return true;
        }

        public void ConsumeValueChange(string key)
        {
            foreach (AddAnotherInputControl input in inputs)
            {
                input.Controller.ConsumeValueChange(key);
            }
        }

        /// <summary>
        /// Adds inputs up to the minimum number of items and sets the add button text
        /// </summary>
        /// <param name="config"></param>
        /// <param name="configContext"></param>
        protected override void OnConfigurationApplied(IFormRelationship config, PrineVan.Platform.Configuration.IConfigurationContext configContext)
        {
            base.OnConfigurationApplied(config, configContext);

            if (MinimumItems.HasValue)
            {
                if (MinimumItems.Value >= 1)
                {
                    // MinimumItems 3 with one active row adds two blank rows; if active rows
                    // already meet the minimum, numToAdd is zero or less and the loop adds none. A
                    // minimum below 1 adds nothing.
                    var numToAdd = MinimumItems.Value - InputCount;
                    for (var i = numToAdd; i > 0; i--) AddInputControl();
                }

            }

            // A null Title fills the button's format string with an empty string.
            AddInput.Text = String.Format(Resources.GetString(Resource.String.add_button_template), (config.Title != null ? config.Title.Evaluate(configContext) : String.Empty));

            UpdateAddRemoveAvailablility();
        }

        /// <summary>
        /// Child containers are built per row in AddInputControl, so views handed to this override
        /// are dropped.
        /// </summary>
        protected override void AddChildView(View child)
        {
        }

        protected void AddInput_Click(object sender, EventArgs e)
        {
            AddInputControl(true);
            UpdateAddRemoveAvailablility();
        }

        protected virtual void AddInputControl(bool requestFocus = false)
        {
            AddInputControl(null, requestFocus);
        }

        protected virtual void AddInputControl(RelationshipEntity entity, bool requestFocus = false)
        {
            RelationshipController relationshipController;
            bool newEntityCreated = false;
            //if add a relationship input (in case where we dynamically add one with no entity)
            if (entity == null)
            {
                // A null entity means a blank row: a new relationship is created under the parent
                // and root parent, using this control's relationship and entity names.
                entity = RelationshipController.CreateNewRelationship(
                   EntityParentUtilities.CreateParentInformation(ParentType, ParentId, RootParentType, RootParentId),
                   RelationshipName,
                   RelationshipEntityName);
                newEntityCreated = true;
            }

            relationshipController = new RelationshipController(entity, ConfigurationContext);

            //Instantiate a new input control and handle its removal.
            var inputControl = new AddAnotherInputControl(Context, relationshipController);
            inputControl.ParentContainer = this;
            // When a row asks to be removed it is taken off screen, and the add button and remove
            // options are recomputed.
            inputControl.InputRemoved += (sender, args) =>
            {
                if (sender is AddAnotherInputControl)
                {
                    RemoveInputControl((AddAnotherInputControl)sender);
                    UpdateAddRemoveAvailablility();
                }
            };

            //We want to build all the child controls into the control. We do so with the container built provided.
            foreach (var control in relationshipController.BuildChildContainers(ContainerBuilder, ContainerConfig.Containers))
            {
                // Each row gets its own child controls, built from this control's container config
                // and bound to that row's controller.
                inputControl.AddChildView(control);
            }
            
            this.inputs.Add(inputControl);

            //We want to add the input control before the "Add Another" button. If other controls have been added
            //before, they will be before this one.
            AddView(inputControl, ChildCount - 1);

            if (newEntityCreated)
            {
                // Only newly created rows are marked edit-active, and only those can take focus,
                // so rows loaded by DataBind never grab it.
                relationshipController.UpdateEditActive(true);
            }

            inputControl.Focusable = true;
            if (requestFocus && newEntityCreated)
            {
                inputControl.RequestFocus();
            }
        }

        protected virtual void RemoveInputControl(AddAnotherInputControl input)
        {
            if (input != null)
            {
                if (input.Controller != null)
                {
                    // The row is marked edit-inactive and removed from view but stays in inputs,
                    // so Validate, Save and the controller list still include it.
                    input.Controller.UpdateEditActive(false);
                }

                RemoveView(input);
                input = null;
                System.GC.Collect();
            }
        }

        protected virtual void UpdateAddRemoveAvailablility()
        {

            // A read-only form hides the add button and disables removal on every row.
            if (!Editable)
            {
                AndroidControlUtility.SetVisible(AddInputContainer, false);
                foreach (AddAnotherInputControl input in Inputs)
                {
                    input.CanRemove = false;
                }
            }
            else
            {
                // The add button shows when no maximum is set or active rows are below it;
                // MaximumItems 3 with three active rows hides it.
                bool visible = !(MaximumItems.HasValue) || InputCount < MaximumItems.Value;
                AndroidControlUtility.SetVisible(AddInputContainer, visible);

                // Removal is allowed only above the minimum: MinimumItems 1 with one active row
                // disables it on every row, two active rows enable it. With no minimum, CanRemove
                // is left as it was.
                if (MinimumItems.HasValue)
                {
                    foreach (AddAnotherInputControl input in Inputs)
                    {
                        input.CanRemove = InputCount > MinimumItems.Value;
                    }
                }
            }
        }

        private IEnumerable<IEntityController<RelationshipEntity>> GetInputRelationshipControllers()
        {
            // Lazy iterator, so each read of InputRelationshipControllers walks the current list.
            foreach (AddAnotherInputControl input in inputs)
            {
                yield return input.Controller;
            }
        }

        public void RefetchEntities()
        {
            foreach (AddAnotherInputControl input in inputs)
            {
                // Every row's controller reloads its entity, including rows removed from view but
                // still in the list.
                input.Controller.RefetchEntity();
            }

        }
    }


}
