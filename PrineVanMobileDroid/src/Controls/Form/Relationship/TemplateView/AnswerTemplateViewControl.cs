/*
 * Shows a checklist inside a form relationship and lets the user answer it. The control reads a
 * checklist id from the configuration context and loads that checklist. Once the checklist is
 * ready, it deserializes the checklist's JSON settings, loads every question under the root
 * question, and binds them into a MultiAnswerController, a summary control and a level control. If
 * the checklist is not ready, a download command is queued, and broadcast receivers follow it,
 * swapping the pending area between syncing, pending and failed layouts until a success triggers
 * the bind. Drilling into a category or into answer details opens ChecklistLevelActivity for a
 * result, and OnActivityResult rebinds the returned filter and answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.UI;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Droid.Activities.Form;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Droid.Messaging.BroadcastReceivers;
using PrineVan.Mobile.Hub.Orm.Entities;
using Configuration = PrineVan.Platform.Configuration;
using Orm = PrineVan.Mobile.Core.Storage.Orm.Entity;
using Command = PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Service;
using PrineVan.Mobile.Core.I18n;
using Android.Support.V4.Widget;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView
{
	/// <summary>
	/// Most relationship properties hold no state of their own and read or write through
	/// MultiAnswerController, so that controller must exist before any of them is touched.
	/// </summary>
	public class AnswerTemplateViewControl : BaseRelationshipControl, IMultiRelationshipController, IMultiRelationshipData, IBuildMyChildContainers, IFullHeightContainerControl, IActivityResultRequester, INamingContainer, IContainerControl
	{
		/// <summary>
		/// Reads Current on every access, so CurrentActivity below is whichever activity is current
		/// at the time of the call.
		/// </summary>
		protected Mobile.Droid.Application.AndroidApplication.VelocityApplication VelocityApplication { get { return Mobile.Droid.Application.AndroidApplication.VelocityApplication.Current; } }
		#region Model
		protected MultiAnswerController MultiAnswerController { get; private set; }
		/// <summary>
		/// This property and the five that follow forward to MultiAnswerController. RootParentId is
		/// later read back from it to find the inspection record shown in the summary and pending
		/// layouts.
		/// </summary>
		public string ParentType
		{
			get { return this.MultiAnswerController.ParentType; }
			set { this.MultiAnswerController.ParentType = value; }
		}

		public int ParentId
		{
			get { return this.MultiAnswerController.ParentId; }
			set { this.MultiAnswerController.ParentId = value; }
		}

		public string RootParentType
		{
			get { return this.MultiAnswerController.RootParentType; }
			set { this.MultiAnswerController.RootParentType = value; }
		}

		public int RootParentId
		{
			get { return this.MultiAnswerController.RootParentId; }
			set { this.MultiAnswerController.RootParentId = value; }
		}

		public string RelationshipName
		{
			get { return this.MultiAnswerController.RelationshipName; }
			set { this.MultiAnswerController.RelationshipName = value; }
		}

		public string RelationshipEntityName
		{
			get { return this.MultiAnswerController.RelationshipEntityName; }
			set { this.MultiAnswerController.RelationshipEntityName = value; }
		}

		/// <summary>
		/// Answers the controller interface's visibility from the base control's GetVisible.
		/// </summary>
		bool IMultiRelationshipController.Visible
		{
			get { return GetVisible(); }
		}

		public Configuration.IConfigurationContext ConfigurationContext { get; set; }

		protected ContainerValidator Validator { get; private set; }
		#endregion

		/// <summary>
		/// The controller is created before RelationshipName and RelationshipEntityName are
		/// assigned, because those setters write into it. The config name becomes the relationship
		/// name only when the config is an IFormRelationship, and the entity name is set only if
		/// its Settings are present.
		/// </summary>
		public AnswerTemplateViewControl(Android.Content.Context context, Configuration.Forms.IContainer config) : base(context, config)
		{
			this.Validator = ContainerValidator.Instance;
			this.CurrentFilter = ChecklistQuestionFilters.None;
			this.MultiAnswerController = new MultiAnswerController();
			// The controller raises this event when an answer needs more details, and the handler
			// opens the level activity for that question.
			this.MultiAnswerController.AnswerDetailsRequired += MultiAnswerController_AnswerDetailsRequired;

			if (config is Configuration.Forms.IFormRelationship)
			{
				this.RelationshipName = config.Name;
				Configuration.Forms.IFormRelationship formRelationship = (Configuration.Forms.IFormRelationship)config;
				if (formRelationship.Settings != null)
					this.RelationshipEntityName = formRelationship.Settings.EntityName;
			}
		}

		Android.App.Activity IActivityResultRequester.Activity { get { return this.Activity; } }

		/// <summary>
		/// The one request code this control handles; a new list is built on each read.
		/// </summary>
		public IEnumerable<int> RequestCodes { get { return new List<int>() { ActivityResultRequestCodes.ChecklistDrillthroughRequest }; } }

		protected Mobile.Hub.Orm.Entities.ChecklistEntity Checklist { get; private set; }
		protected Mobile.Hub.Orm.Entities.ChecklistSettingsEntity ChecklistSettingsEntity { get; private set; }
		protected ChecklistSummaryControl ChecklistSummaryControl { get; private set; }
		protected ChecklistLevelControl ChecklistLevelControl { get; private set; }
		protected LinearLayout PendingChecklistLayout { get; private set; }
		protected LinearLayout FilterControl { get; private set; }
		protected RotatedTextView FilterTextControl { get; private set; }
		/// <summary>
		/// Set while command broadcast receivers are registered, and cleared by the success and
		/// failure handlers that unregister them.
		/// </summary>
		protected bool ListeningForCommand { get; private set; }
		protected ChecklistQuestionFilters CurrentFilter { get; private set; }
		/// <summary>
		/// Filled by Validate with the top-level questions the controller reports;
		/// GetContainerTitle reads it to build the titles shown for an invalid container.
		/// </summary>
		private IEnumerable<IChecklistQuestion> CurrentValidTopLevelQuestions;

		/// <summary>
		/// Guards the sync layouts so that each state's layout is built once per transition; it
		/// starts as Unknown (0) and becomes Ready only in DataBindChecklist.
		/// </summary>
		private ChecklistState ChecklistAvailability;
		/// <summary>
		/// Mirrored onto the level control and sent to the level activity as an intent extra.
		/// </summary>
		private bool ValidationModeEnabled;

		/// <summary>
		/// Builds a relative layout holding a vertical column (summary, question list, pending
		/// area) with a filter button floating over its right edge, centred vertically.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			RelativeLayout mainLayout = new RelativeLayout(this.Context);
			base.AddView(mainLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));

			LinearLayout mainControl = new LinearLayout(this.Context);
			mainControl.Orientation = Android.Widget.Orientation.Vertical;
			mainLayout.AddView(mainControl, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));

			//Checklist summary control
			this.ChecklistSummaryControl = new ChecklistSummaryControl(this.Context);
			mainControl.AddView(this.ChecklistSummaryControl);

			//Checklist level control
			this.ChecklistLevelControl = new ChecklistLevelControl(this.Context);
			this.ChecklistLevelControl.CategoryClicked += ChecklistLevelControl_CategoryClicked;
			this.ChecklistLevelControl.AnswerDetailsClicked += ChecklistLevelControl_AnswerDetailsClicked;
			this.ChecklistLevelControl.QuestionAnswered += ChecklistLevelControl_QuestionAnswered;
			// Scrolling the list hides the summary and reaching the top item shows it again,
			// giving the list more room while scrolled.
			this.ChecklistLevelControl.ScrolledDown += (o, e) => this.ChecklistSummaryControl.SetVisible(false, true);
			this.ChecklistLevelControl.TopItemVisible += (o, e) => this.ChecklistSummaryControl.SetVisible(true, true);
			mainControl.AddView(this.ChecklistLevelControl, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));

			//Pending checklist control
			this.PendingChecklistLayout = new LinearLayout(this.Context);
			this.PendingChecklistLayout.Orientation = Android.Widget.Orientation.Vertical;
			mainControl.AddView(this.PendingChecklistLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
			// Only one of the pending area and the summary with the list is visible at a time;
			// DataBindChecklist and ResetViews switch between them.
			this.PendingChecklistLayout.SetVisible(false, true);

			//Hide our summary and child controls until the checklist is ready
			this.ChecklistSummaryControl.SetVisible(false, true);
			this.ChecklistLevelControl.SetVisible(false, true);

			//Filter control
			this.FilterControl = new LinearLayout(this.Context);
			this.FilterControl.Orientation = Android.Widget.Orientation.Vertical;
			// Elevation is set only from Lollipop on, since the property is not available before
			// that.
			if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
			{
				this.FilterControl.Elevation = 8f;
			}
			this.FilterControl.SetBackgroundResource(Resource.Drawable.checklist_filter_button_background);
			this.FilterControl.Click += (object sender, EventArgs e) =>
			{
				
				// The order of these entries must match the indexes in Filter_Click: 0 clear, 1
				// missing action, 2 missing answer, 3 overdue, 4 due.
				string[] filters = new string[]
				{
					this.Resources.GetString(Resource.String.Checklist_ClearFilter),
					this.Resources.GetString(Resource.String.Checklist_FilterMissingAction),
					this.Resources.GetString(Resource.String.Checklist_FilterMissing),
					this.Resources.GetString(Resource.String.Checklist_FilterOverdue),
					this.Resources.GetString(Resource.String.Checklist_FilterDue)
				};
				new Android.Support.V7.App.AlertDialog.Builder(this.Context)
					.SetItems(filters.ToArray(), this.Filter_Click)
					.Show();
			};
			RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
			layoutParams.AddRule(LayoutRules.CenterVertical);
			layoutParams.AddRule(LayoutRules.AlignParentRight);
			mainLayout.AddView(this.FilterControl, layoutParams);

			int topMargin = (int)this.Resources.GetDimension(Resource.Dimension.checklist_filter_topMargin);
			int bottomMargin = (int)this.Resources.GetDimension(Resource.Dimension.checklist_filter_topMargin);
			int leftMargin = (int)this.Resources.GetDimension(Resource.Dimension.checklist_filter_leftMargin);
			int rightMargin = (int)this.Resources.GetDimension(Resource.Dimension.checklist_filter_leftMargin);
			// The inner layout carries the padding and the click feedback, so the touch feedback
			// covers the whole padded button while FilterControl keeps the background drawable.
			LinearLayout layout = new LinearLayout(this.Context);
			layout.Orientation = Android.Widget.Orientation.Vertical;
			layout.SetPadding(leftMargin, topMargin, rightMargin, bottomMargin);
			layout.AddClickableUserInterfaceFeedback();
			this.FilterControl.AddView(layout);

			// The text colour is metal while no filter applies; Filter_Click and OnActivityResult
			// switch it to amber when a filter is active.
			this.FilterTextControl = new RotatedTextView(this.Context);
			this.FilterTextControl.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.metal)));
			this.FilterTextControl.SetTextSize(ComplexUnitType.Px, this.Resources.GetDimension(Resource.Dimension.checklist_filter_textsize));
			this.FilterTextControl.Text = this.Resources.GetText(Resource.String.Checklist_FilterIcon);
			layout.AddView(this.FilterTextControl);
		}

		/// <summary>
		/// Loads a checklist only when none is held and the context variable Checklist.Id has a
		/// value. Every other case, including a missing variable, a null id or a checklist already
		/// held, goes to ChecklistSyncFailed.
		/// </summary>
		public void DataBind()
		{
			int? checklistId;
			if (this.Checklist == null && this.ConfigurationContext.GetVariableValue<int?>("Checklist", "Id", out checklistId) && checklistId.HasValue)
			{
				this.Checklist = Repository.GetSingle<ChecklistEntity, int>(checklistId.Value);
				this.DataBindChecklist();
			}
			else
				ChecklistSyncFailed();
		}
		/// <summary>
		/// Does nothing for a null checklist. A ready checklist with no settings row also changes
		/// nothing on screen. A checklist that is not ready starts or joins its download instead.
		/// This method runs from DataBind, from ConsumeValueChange and from ChecklistAvailable
		/// after a download succeeds.
		/// </summary>
		protected void DataBindChecklist()
		{
			if (this.Checklist != null)
			{
				if (this.Checklist.IsReady())
				{
					// Only the first settings row whose ChecklistID matches is used.
					this.ChecklistSettingsEntity = Repository.GetCollection<ChecklistSettingsEntity>(new EntityPredicateExpression<ChecklistSettingsEntity>(s => s.ChecklistID == this.Checklist.ChecklistId)).FirstOrDefault();
					if (this.ChecklistSettingsEntity != null)
					{
						ChecklistSettings checklistSettings = JsonConvert.DeserializeObject<ChecklistSettings>(this.ChecklistSettingsEntity.ChecklistSettings);

						// The state becomes Ready before the content is shown. ResetViews is not
						// called on this path, so the pending area is hidden here explicitly.
						this.ChecklistAvailability = ChecklistState.Ready;
						this.PendingChecklistLayout.SetVisible(false, true);
						this.ChecklistSummaryControl.SetVisible(true, true);
						this.ChecklistLevelControl.SetVisible(true, true);
						
						// Every question in the tree shares the checklist's RootQuestionId, so one
						// query fetches the whole tree. The same collection is then passed to both
						// the controller and the level control.
						ICollection<QuestionEntity> questionEntities = Repository.GetCollection<QuestionEntity>(new EntityPredicateExpression<QuestionEntity>(q => q.RootQuestionId == this.Checklist.RootQuestionId));

						// The controller must be bound first, because the summary and the level
						// control both read its ChecklistQuestionInfomation.
						this.MultiAnswerController.DataBind(this.Checklist.RootQuestionId, checklistSettings, questionEntities);
						// The inspection record may be missing; the summary then receives a null
						// sync number.
						Orm.RecordEntity inspection = Repository.GetSingle<Orm.RecordEntity, int>(this.RootParentId);
						this.ChecklistSummaryControl.InitializeSummary(this.Checklist.Title, inspection?.SyncNumber, this.Checklist.RootQuestionId, this.MultiAnswerController.ChecklistQuestionInfomation, checklistSettings, this.CurrentFilter);
						this.ChecklistLevelControl.DataBind(this.Checklist.RootQuestionId, checklistSettings, questionEntities, this.MultiAnswerController.ChecklistQuestionInfomation, this.CurrentFilter);
					}
				}
				else
				{
					this.RegisterChecklistDownloadCommand(this.Checklist);
				}
			}
		}
		/// <summary>
		/// When no checklist is held or it is not ready, the container is registered as invalid and
		/// false is returned, so the form cannot save.
		/// </summary>
		public bool Validate(bool isSilent)
		{
			bool valid = true;
			if (this.Checklist == null || !this.Checklist.IsReady())
			{
				//Bail out. Don't allow saves.
				this.Validator.RegisterInvalidContainer(this, this);
				return false;
			}

			IEnumerable<IChecklistQuestion> currentTopLevelQuestions;
			// The controller decides validity and reports the top-level questions behind it; the
			// result is kept for GetContainerTitle.
			valid = this.MultiAnswerController.Validate(out currentTopLevelQuestions);

			this.CurrentValidTopLevelQuestions = currentTopLevelQuestions;

			//Now, let's make the UI reflect that
			if (!valid)
			{
				this.Validator.RegisterInvalidContainer(this, this);

				// Validation mode is switched on only by a validation that is not silent, and it
				// stays on until a valid result switches it off. For example, a silent invalid
				// pass leaves it off, a later explicit invalid pass turns it on, and a valid pass
				// turns it off again.
				if (!this.ValidationModeEnabled)
					this.ChecklistLevelControl.ValidationModeEnabled = this.ValidationModeEnabled = !isSilent;

				// Rebinding lets the list show the questions in their current validation state.
				this.ChecklistLevelControl.Rebind(this.MultiAnswerController.ChecklistQuestionInfomation, this.CurrentFilter);
			}
			else
			{
				this.ChecklistLevelControl.ValidationModeEnabled = this.ValidationModeEnabled = false;
			}

			return valid;

		}

		/// <summary>
		/// Saving is handed to the controller unchanged.
		/// </summary>
		public bool Save(bool explicitSave)
		{
			return this.MultiAnswerController.Save(explicitSave);
		}

		public void ConsumeValueChange(string key)
		{
			int? checklistId;
			// A checklist picked or defaulted after the data bind, or another one picked later,
			// is loaded and bound in place of the one held.
			if (this.ConfigurationContext.GetVariableValue<int?>("Checklist", "Id", out checklistId) && checklistId.HasValue && checklistId.Value != this.Checklist?.Id)
			{
				// When nothing is held yet, Checklist?.Id is null and the lifted comparison with
				// the new id is true, so a first id is also loaded here.
				this.Checklist = Repository.GetSingle<ChecklistEntity, int>(checklistId.Value);
				this.DataBindChecklist();
			}
		}
		/// <summary>
		/// Registers this control as the form activity's current result requester, so the
		/// activity's result is routed to OnActivityResult. It then opens the level activity for
		/// the clicked category from the current activity.
		/// </summary>
		private void ChecklistLevelControl_CategoryClicked(object sender, ViewHolderEventArgs<QuestionEntity> e)
		{
			if (this.Activity is IFormActivity)
				(this.Activity as IFormActivity).CurrentActivityResultRequester = this;
			Intent intent = new Intent(this.Context, typeof(ChecklistLevelActivity));
			AddExtraIntentValues(intent, e.Item);
			VelocityApplication.CurrentActivity.StartActivityForResult(intent, ActivityResultRequestCodes.ChecklistDrillthroughRequest);
			VelocityApplication.CurrentActivity.OverridePendingTransition(Resource.Animation.root_grow_fade_in, Resource.Animation.base_fade_out);
		}

		/// <summary>
		/// Uses the same launch as a category click, but sends the question id as
		/// AnswerDetailsQuestionID instead of ParentQuestionID.
		/// </summary>
		private void MultiAnswerController_AnswerDetailsRequired(object sender, ChecklistQuestionEventArgs e)
		{
			if (this.Activity is IFormActivity)
				(this.Activity as IFormActivity).CurrentActivityResultRequester = this;
			Intent intent = new Intent(this.Context, typeof(ChecklistLevelActivity));
			AddExtraIntentValuesForAnswerDetails(intent, e.QuestionId);
			VelocityApplication.CurrentActivity.StartActivityForResult(intent, ActivityResultRequestCodes.ChecklistDrillthroughRequest);
			VelocityApplication.CurrentActivity.OverridePendingTransition(Resource.Animation.root_grow_fade_in, Resource.Animation.base_fade_out);
		}

		/// <summary>
		/// Raised by the list's answer-details action; the question id comes from the clicked item.
		/// </summary>
		private void ChecklistLevelControl_AnswerDetailsClicked(object sender, ViewHolderEventArgs<IChecklistQuestion> e)
		{
			if (this.Activity is IFormActivity)
				(this.Activity as IFormActivity).CurrentActivityResultRequester = this;
			Intent intent = new Intent(this.Context, typeof(ChecklistLevelActivity));
			AddExtraIntentValuesForAnswerDetails(intent, e.Item.QuestionId);
			VelocityApplication.CurrentActivity.StartActivityForResult(intent, ActivityResultRequestCodes.ChecklistDrillthroughRequest);
			VelocityApplication.CurrentActivity.OverridePendingTransition(Resource.Animation.root_grow_fade_in, Resource.Animation.base_fade_out);
		}

		/// <summary>
		/// Each answer is saved through the controller as soon as it is given, and the summary is
		/// refreshed only when that save reports true.
		/// </summary>
		private void ChecklistLevelControl_QuestionAnswered(object sender, ViewHolderEventArgs<ChecklistAnswer> e)
		{
			if (this.MultiAnswerController.SaveChecklistAnswer(e.Item, true))
			{
				this.ChecklistSummaryControl.UpdateAnswerSummary(this.CurrentFilter);
			}
		}
		
		/// <summary>
		/// Maps the dialog index to a filter, and any index outside 1 to 4 clears it. For example,
		/// picking "Overdue" (index 3) selects OverdueActions, turns the button amber, and rebinds
		/// the summary and the list.
		/// </summary>
		private void Filter_Click(object sender, DialogClickEventArgs e)
		{
			bool filtered = true;
			ChecklistQuestionFilters filter;
			switch (e.Which)
			{
				case 1:
					filter = ChecklistQuestionFilters.MissingActions;
					break;
				case 2:
					filter = ChecklistQuestionFilters.MissingAnswer;
					break;
				case 3:
					filter = ChecklistQuestionFilters.OverdueActions;
					break;
				case 4:
					filter = ChecklistQuestionFilters.PendingDueActions;
					break;
				case 0:
				default:
					filter = ChecklistQuestionFilters.None;
					filtered = false;
					break;
			}
			FilterControl.SetBackgroundResource(filtered ? Resource.Drawable.checklist_filter_button_background_filtered : Resource.Drawable.checklist_filter_button_background);
			FilterTextControl.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, filtered ? Resource.Color.amber : Resource.Color.metal)));
			this.CurrentFilter = filter;
			//REBIND SUMMARY HERE
			this.ChecklistSummaryControl.SetVisible(true, true);
			this.ChecklistSummaryControl.UpdateAnswerSummary(this.CurrentFilter);
			this.ChecklistLevelControl.Rebind(this.MultiAnswerController.ChecklistQuestionInfomation, this.CurrentFilter);
		}

		/// <summary>
		/// This will be called prior to starting the activity
		/// </summary>
		protected virtual void AddExtraIntentValues(Android.Content.Intent intent, QuestionEntity question)
		{
			// Tells the level activity which question the drill-down starts from.
			intent.PutExtra("ParentQuestionID", question.QuestionId);
			AddBasicExtraIntentValues(intent);
		}

		protected virtual void AddExtraIntentValuesForAnswerDetails(Android.Content.Intent intent, int questionId)
		{
			intent.PutExtra("AnswerDetailsQuestionID", questionId);
			AddBasicExtraIntentValues(intent);
		}

		/// <summary>
		/// Reads Checklist and ChecklistSettingsEntity, which are both set only after
		/// DataBindChecklist reached its ready branch, the same point at which the list and
		/// controller that raise drill-down events get bound.
		/// </summary>
		protected virtual void AddBasicExtraIntentValues(Android.Content.Intent intent)
		{
			intent.PutExtra("RootQuestionID", this.Checklist.RootQuestionId);
			intent.PutExtra("ChecklistSettingsID", this.ChecklistSettingsEntity.ID);
			intent.PutExtra("ParentType", this.ParentType);
			intent.PutExtra("ParentID", this.ParentId);
			intent.PutExtra("RootParentType", this.RootParentType);
			intent.PutExtra("RootParentID", this.RootParentId);
			intent.PutExtra("RelationshipName", this.RelationshipName);
			intent.PutExtra("RelationshipEntityName", this.RelationshipEntityName);
			intent.PutExtra("ValidationModeEnabled", this.ValidationModeEnabled);
			// Sent as an int; OnActivityResult reads the same key back and casts it to the filter
			// enum.
			intent.PutExtra("QuestionFilter", (int)this.CurrentFilter);

			// The configuration context and the child container configs are not put into the
			// intent; they are registered by key in the application items holder, where they can
			// be looked up by these names.
			this.VelocityApplication.ApplicationItemsHolder.RegisterItem<Configuration.IConfigurationContext>("ChecklistConfigurationContext", this.ConfigurationContext);
			this.VelocityApplication.ApplicationItemsHolder.RegisterItem<IEnumerable<Configuration.Forms.IContainer>>("ChecklistChildContainers", this.ContainerConfig.Containers);
		}

		/// <summary>
		/// Only an Ok result is handled. A missing QuestionFilter extra reads as -1 and keeps the
		/// current filter. The controller then rebinds from the root question, so answers changed
		/// in the level activity are reloaded before the list and summary use them.
		/// </summary>
		public void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				//Read and refresh the filter values
				//Filter values are passed back here

				int questionFilterInt = data.GetIntExtra("QuestionFilter", -1);
				if (questionFilterInt >= 0)
				{
					this.CurrentFilter = (ChecklistQuestionFilters)questionFilterInt;

					bool isFiltered = this.CurrentFilter != ChecklistQuestionFilters.None;

					FilterControl.SetBackgroundResource(isFiltered ? Resource.Drawable.checklist_filter_button_background_filtered : Resource.Drawable.checklist_filter_button_background);
					FilterTextControl.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, isFiltered ? Resource.Color.amber : Resource.Color.metal)));
				}

				this.MultiAnswerController.Rebind(this.Checklist.RootQuestionId);
				this.ChecklistLevelControl.Rebind(this.MultiAnswerController.ChecklistQuestionInfomation, this.CurrentFilter);
				this.ChecklistSummaryControl.UpdateChecklistQuestionInformation(this.MultiAnswerController.ChecklistQuestionInfomation, this.CurrentFilter);
			}
		}

		/// <summary>
		/// Handles three outcomes. A newly queued download is listened for. A download already
		/// queued is checked first: if its command already succeeded, the checklist binds at once;
		/// otherwise the control listens for it, and when online it shows the syncing layout and
		/// runs the command queue service once right away, while offline it shows the pending
		/// layout. A registration error shows the failed layout.
		/// </summary>
		protected void RegisterChecklistDownloadCommand(ChecklistEntity selectedChecklist)
		{
			int commandId;

			switch (CommandRegistrar.RegisterCommand(new Command.ChecklistEntityDownloadCommand(selectedChecklist.Id), Priority.Regular, true, true, out commandId))
			{
				case RegisterCommandResult.NewCommandQueued:
					ListenForChecklistCommandMessages(commandId);
					break;
				case RegisterCommandResult.CommandAlreadyQueued:
					// For an already queued command, the out id identifies that existing command,
					// whose stored state tells whether it already finished.
					Command.IRegisteredCommand registeredCommand = Repository.GetSingle<Orm.CommandEntity, int>(commandId);
					if (registeredCommand != null && registeredCommand.State == CommandState.Success)
					{
						this.ChecklistAvailable();
					}
					else
					{
						this.ListenForChecklistCommandMessages(commandId);
						if (VelocityApplication.IsConnected())
						{
							ChecklistSyncing();
							IService communicatorService;
							if (Mobile.Core.Service.Provider.ApplicationServiceProvider.TryGetService("CommandQueueService", out communicatorService))
							{
								ApplicationServiceScheduler.ImmediatelyRunServiceOnce(communicatorService);
							}
						}
						else
							ChecklistSyncPending();

					}
					break;
				case RegisterCommandResult.Error:
					ChecklistSyncFailed();
					break;
			}
		}

		private void ListenForChecklistCommandMessages(int commandId)
		{
			// This control sets up one set of receivers at a time. The flag is cleared when they
			// are unregistered, so the download of a checklist picked later is listened for.
			if (!this.ListeningForCommand)
			{
				// The local broadcast manager is obtained for the application context rather than
				// for this view's context.
				Android.Content.Context context = Android.App.Application.Context;
				Android.Support.V4.Content.LocalBroadcastManager broadcastManager = Android.Support.V4.Content.LocalBroadcastManager.GetInstance(context);
				// The receiver is built for this one command id.
				CommandMessageBroadcastReceiver messageBroadcastReceiver = new CommandMessageBroadcastReceiver(commandId);
				messageBroadcastReceiver.CommandRunning += (o, e) => { this.ChecklistSyncing(); };
				// On success the checklist is bound, the receiver is removed from both places it
				// was registered, and the flag is cleared so that a later download can be
				// followed.
				messageBroadcastReceiver.CommandSucceeded += (o, e) =>
				{
					this.ChecklistAvailable();
					if (broadcastManager != null && messageBroadcastReceiver != null)
						broadcastManager.UnregisterReceiver(messageBroadcastReceiver);
					this.Context.UnregisterReceiver(messageBroadcastReceiver);
					this.ListeningForCommand = false;
				};
				messageBroadcastReceiver.CommandFailed += (o, e) =>
				{
					this.ChecklistSyncFailed();
					if (broadcastManager != null && messageBroadcastReceiver != null)
						broadcastManager.UnregisterReceiver(messageBroadcastReceiver);
					this.Context.UnregisterReceiver(messageBroadcastReceiver);
					this.ListeningForCommand = false;
				};

				IntentFilter intentFilter = new IntentFilter();
				intentFilter.AddAction("CommandRunning");
				intentFilter.AddAction("CommandSucceeded");
				intentFilter.AddAction("CommandFailed");
				intentFilter.Priority = (int)Android.Content.IntentFilterPriority.SystemHighPriority;
				// The same receiver is registered both with the view's context and with the local
				// broadcast manager, so command messages sent through either one reach it; both
				// success and failure undo both registrations.
				this.Context.RegisterReceiver(messageBroadcastReceiver, intentFilter);
				broadcastManager.RegisterReceiver(messageBroadcastReceiver, intentFilter);

				this.ListeningForCommand = true;
			}
		}

		/// <summary>
		/// The state guard makes only the first call after another state build the failed layout;
		/// repeated calls do nothing. The view work is posted through the current activity's
		/// RunOnUiThread, so the method can be called both from receiver callbacks and from
		/// binding.
		/// </summary>
		private void ChecklistSyncFailed()
		{
			if (this.ChecklistAvailability != ChecklistState.Failed)
			{
				this.ChecklistAvailability = ChecklistState.Failed;

				this.VelocityApplication.CurrentActivity.RunOnUiThread(() =>
				{
					this.ResetViews();

					// Inflated with no parent; its layout parameters are given when it is added to
					// the pending area.
					var failedLayout = ((LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.checklist_sync_failed, null);
					this.PendingChecklistLayout.AddView(failedLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
					this.PendingChecklistLayout.RequestLayout();
				});
			}
		}

		/// <summary>
		/// Besides showing its layout, this fills in the workflow title from the inspection record
		/// when one exists, and wires pull-to-refresh to retry the download.
		/// </summary>
		private void ChecklistSyncPending()
		{
			if (this.ChecklistAvailability != ChecklistState.Pending)
			{
				this.ChecklistAvailability = ChecklistState.Pending;

				this.VelocityApplication.CurrentActivity.RunOnUiThread(() =>
				{
					this.ResetViews();

					var pendingLayout = ((LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.checklist_sync_pending, null);
					this.PendingChecklistLayout.AddView(pendingLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
					this.PendingChecklistLayout.RequestLayout();

					Orm.RecordEntity inspection = Repository.GetSingle<Orm.RecordEntity, int>(this.MultiAnswerController.RootParentId);
					if (inspection != null)
						this.PendingChecklistLayout.FindViewById<TextView>(Resource.Id.workflow_title).Text = string.Format(this.Resources.GetString(Resource.String.SyncingWorkflow_Title), inspection.GetWorkflowTitleString(false));

					SwipeRefreshLayout swipeRefreshUsage = this.PendingChecklistLayout.FindViewById<SwipeRefreshLayout>(Resource.Id.sync_refresh);
					// A refresh registers the download again and ends the spinner at once. Because
					// the state is already Pending, a retry that is still offline does not rebuild
					// this layout.
					swipeRefreshUsage.Refresh += (o, e) =>
					{
						this.RegisterChecklistDownloadCommand(this.Checklist);
						swipeRefreshUsage.Refreshing = false;
					};
				});
			}
		}

		//Call this each time the checklist is available (and we're healthy)
		private void ChecklistAvailable()
		{
			this.DataBindChecklist();
		}

		/// <summary>
		/// Uses the same guard and UI-thread posting as ChecklistSyncFailed, and inflates the
		/// in-progress layout.
		/// </summary>
		private void ChecklistSyncing()
		{
			if (this.ChecklistAvailability != ChecklistState.Downloading)
			{
				this.ChecklistAvailability = ChecklistState.Downloading;

				this.VelocityApplication.CurrentActivity.RunOnUiThread(() =>
				{
					this.ResetViews();

					var syncingLayout = ((LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.checklist_sync_in_progress, null);
					this.PendingChecklistLayout.AddView(syncingLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
					this.PendingChecklistLayout.RequestLayout();
				});
			}
		}

		/// <summary>
		/// Clear the view and set it visible
		/// </summary>
		private void ResetViews()
		{
			for (int i = 0; i < this.PendingChecklistLayout.ChildCount; i++)
				this.PendingChecklistLayout.RemoveViewAt(i);
			this.PendingChecklistLayout.RequestLayout();

			// Each sync-state method calls this before adding its own layout, so the pending area
			// is shown while the summary and the list are hidden.
			this.PendingChecklistLayout.SetVisible(true, true);
			this.ChecklistSummaryControl.SetVisible(false, true);
			this.ChecklistLevelControl.SetVisible(false, true);
		}

		/// <summary>
		/// For a ready checklist, titles come from the last Validate. A generic validation title is
		/// added once if any reported question is not multiple choice, followed by the text of each
		/// multiple-choice question. For example, multiple-choice questions A and B plus one other
		/// question give [title, A, B]. Otherwise a single unavailable message is returned.
		/// </summary>
		IEnumerable<string> INamingContainer.GetContainerTitle()
		{
			if (this.Checklist != null && this.Checklist.IsReady())
			{
				List<string> finalList = new List<string>();
				if (this.CurrentValidTopLevelQuestions.Any(q => q.QuestionType != Core.Data.Checklist.ChecklistQuestionType.MultipleChoice))
				{
					//If there are any invalid non multiple choice questions, add the checklist's title
					finalList.Add(this.Resources.GetString(Resource.String.Checklist_TitleValidation));
				}
				//Add all the missing multiple choice questions
				finalList.AddRange(this.CurrentValidTopLevelQuestions.Where(q => q.QuestionType == Core.Data.Checklist.ChecklistQuestionType.MultipleChoice).Select(q => q.QuestionText));

				return finalList;
			}
			else
			{
				return new List<string>() { PrineVan.Mobile.Core.I18n.ApplicationStringProvider.GetString("Form_Checklist_Unavailable") };
			}
		}
		public void RefetchEntities()
		{
			//Not being used.
		}

		/// <summary>
		/// Ready is set only by DataBindChecklist; Pending, Downloading and Failed are set by the
		/// sync-state methods, and Unknown holds until one of them runs.
		/// </summary>
		private enum ChecklistState
		{
			Unknown = 0,
			Pending = 1,
			Downloading = 2,
			Failed = 3,
			Ready = 4
		}
	}
}
