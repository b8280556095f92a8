/*
 * Renders a checklist relationship as a tappable row that shows the chosen checklist's title with
 * a status icon, a progress spinner and a tooltip. The status follows a background download of the
 * checklist. Selecting exactly one checklist, or restoring this form type's last-used checklist as
 * a default, registers a download command, unless the restored checklist is already ready. The
 * command is then tracked through local broadcasts that switch the row between syncing, available
 * and failed states. The form value is the collection of ChecklistId values, while the last-used
 * setting stores the entity Id. OnCreate must run before any status method, because those methods
 * use the views and tooltip builder it creates.
 */
using Android.Graphics;
using Android.Content;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Controls.Prompt;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Mobile.Droid.Messaging.BroadcastReceivers;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    public class ChecklistDialogLookupControl : DialogLookupControl<ChecklistEntity>
    {
		private string formConfigEntityName;

		/// <summary>
		/// Subclasses can return false to stop ApplyDefaultValues from restoring the last-used
		/// checklist.
		/// </summary>
		protected virtual bool DefaultChecklistToLastUsed
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The key is built per form entity: a form whose entity name is Inspection reads and
		/// writes "LastUsedChecklistId_Inspection", so each form type remembers its own checklist.
		/// </summary>
		protected string PreviousChecklistIdSettingKey
		{
			get
			{
				return string.Format("LastUsedChecklistId_{0}", FormConfigEntityName);
			}
		}

		/// <summary>
		/// Resolved lazily from the root container's form config and cached. If the root config is
		/// not an IForm, the field stays null and the lookup repeats on every access.
		/// </summary>
		protected string FormConfigEntityName
		{
			get
			{
				if (formConfigEntityName == null)
				{
					IContainerControl rootContainer = RootParentContainer;
					if (rootContainer.ContainerConfig is IForm)
					{
						IForm formConfig = rootContainer.ContainerConfig as IForm;
						formConfigEntityName = formConfig.Settings.EntityName;
					}
				}

				return formConfigEntityName;
			}
		}

		protected TextView ChecklistNameTextView { get; private set; }

		protected LinearLayout ChecklistStatusLayout { get; private set; }

		protected ImageView ChecklistStatusImageView { get; private set; }

		protected ProgressBar ChecklistStatusProgressBar { get; private set; }

		protected AndroidTooltipBuilder TooltipBuilder { get; private set; }

		public ChecklistDialogLookupControl(Context context, IContainer config) : base(context, config)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			// The base text box is hidden but still holds the selected text, and the handler
			// copies that text into the visible name label.
			AndroidControlUtility.SetVisible(TextBox, false, true);
			this.TextBox.TextChanged += (sender, e) => ChecklistNameTextView.Text = TextBox.Text;

            var textboxVerticalPadding = (int)this.Resources.GetDimension(Droid.Resource.Dimension.large_margin);
            var bottomBorderHeight = (int)this.Resources.GetDimension(Droid.Resource.Dimension.common_bottom_border_surface_height);
            var paddingBetweenElements = (int)this.Resources.GetDimension(Droid.Resource.Dimension.medium_margin);
            var arrowButtonPadding = (int)this.Resources.GetDimension(Droid.Resource.Dimension.small_margin);

			// The whole row is clickable and sends taps to OnTextBoxClicked, standing in for the
			// hidden text box.
			LinearLayout tappableLayout = new LinearLayout(this.Context);
			// Padding is left, top, right, bottom: the medium margin before the label, the large
			// margin on top, the small margin beside the status icon and the bottom border height
			// below.
			tappableLayout.SetPadding(paddingBetweenElements, textboxVerticalPadding, arrowButtonPadding, bottomBorderHeight);
			tappableLayout.SetGravity(GravityFlags.CenterVertical);
			tappableLayout.AddClickableUserInterfaceFeedback();
			tappableLayout.Focusable = false;
			tappableLayout.Clickable = true;
			tappableLayout.Click += OnTextBoxClicked;
			tappableLayout.Orientation = Orientation.Horizontal;

			this.AddView(tappableLayout);

			ChecklistNameTextView = new TextView(this.Context);
            ChecklistNameTextView.SetTextColor(new Color(ContextCompat.GetColor(this.Context, Droid.Resource.Color.primary_text_color)));
			ChecklistNameTextView.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources.GetDimension(Droid.Resource.Dimension.standard_text_size));
			ChecklistNameTextView.CompoundDrawablePadding = paddingBetweenElements;

            // Weight 1 lets the label take the row's spare width, which pushes the status layout
            // to the far end.
            LinearLayout.LayoutParams fillWidthLinearLayoutParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			fillWidthLinearLayoutParams.Weight = 1;
			tappableLayout.AddView(ChecklistNameTextView, fillWidthLinearLayoutParams);

			ChecklistStatusLayout = new LinearLayout(this.Context);
			ChecklistStatusLayout.Orientation = Orientation.Horizontal;
			ChecklistStatusLayout.SetGravity(GravityFlags.CenterVertical);
			tappableLayout.AddView(ChecklistStatusLayout);

			ChecklistStatusImageView = new ImageView(this.Context);
			// The lambda reads TooltipBuilder only when the icon is tapped, so creating the
			// builder at the end of OnCreate still works.
			ChecklistStatusImageView.Click += (sender, e) => TooltipBuilder.Toogle();
			ChecklistStatusLayout.AddView(ChecklistStatusImageView);

			ChecklistStatusProgressBar = new ProgressBar(this.Context);
			// The spinner starts hidden and is shown only in the syncing state. It is sized as a
			// square icon button.
			AndroidControlUtility.SetVisible(ChecklistStatusProgressBar, false, true);
			ChecklistStatusLayout.AddView(ChecklistStatusProgressBar, new ViewGroup.LayoutParams((int)this.Resources.GetDimension(Droid.Resource.Dimension.icon_button_size), (int)this.Resources.GetDimension(Droid.Resource.Dimension.icon_button_size)));

			// Anchored to the top-right of the status icon, so the text set by the Mark methods
			// appears beside that icon.
			TooltipBuilder = new AndroidTooltipBuilder(this.Context);
			TooltipBuilder.SetAnchor(ChecklistStatusImageView, GravityFlags.Right | GravityFlags.Top);
		}

        public override IEnumerable<IConfigurationVariable> GetDependentFields()
        {
            var baseDependentVariables = base.GetDependentFields();
            var dependentVariables = baseDependentVariables.ToList();
            // Adds the LocationId binding to the base list, so the checklist lookup is also
            // declared dependent on the form's location field.
            dependentVariables.Add(new LocationIdConfigurationVariable());
            return dependentVariables;
        }

        protected override ILookupAdapter<ChecklistEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
			return new ChecklistAdapter(this.Context, lookup, configContext, "Audit", FormConfigEntityName);
        }

        protected override string GetItemText(ChecklistEntity item)
        {
            return item.Title;
        }

        protected override RelationshipLookupDialogFragment<ChecklistEntity> CreateRelationshipLookupDialogFragment(out string tag)
        {
			tag = PrineVan.Mobile.Droid.Fragments.Form.Relationship.ChecklistLookupDialogFragment.TAG;
			// Multi-select is allowed unless MaximumItems is 1 or less. No maximum or a maximum of
			// 3 allows many choices, while 1 allows only one.
			return new ChecklistLookupDialogFragment(ContainerTitle, LookupAdapter.Items, SelectedItems, !MaximumItems.HasValue || MaximumItems.Value > 1, OnItemsSelected);
        }

        protected override TVariableType GetValue<TVariableType>()
        {
			// A null or empty selection yields default(TVariableType), for example null for a
			// reference type. Otherwise the ChecklistIds are converted to the requested type.
			if (SelectedItems != null && SelectedItems.Any())
			{
				var ids = SelectedItems.Select(i =>  i.ChecklistId);
				return DataConversionUtilities.FromIntegerCollection<TVariableType>(ids);
			}

            return default(TVariableType);
        }

        protected override void SetValue<TVariableType>(TVariableType value)
        {
            // The value holds ChecklistIds (see GetValue), not the Id key.
            var ids = value.ToIntegerCollection().ToList();
            SelectedItems = Repository.GetCollection<ChecklistEntity>(new EntityPredicateExpression<ChecklistEntity>(i => ids.Contains(i.ChecklistId)));
        }

		protected override void OnItemsSelected (IEnumerable<ChecklistEntity> items)
		{
			// The last-used setting and the download apply only when exactly one checklist ends up
			// selected. A multi-selection changes neither.
			base.OnItemsSelected(items);

			if (SelectedItems != null && SelectedItems.Count() == 1 && VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
			{
				var selectedChecklist = SelectedItems.FirstOrDefault();
				if (selectedChecklist != null && !string.IsNullOrEmpty(PreviousChecklistIdSettingKey))
				{
					// Stores the entity Id rather than ChecklistId, because ApplyDefaultValues
					// passes the stored number to GetSingle and compares it with Id.
					VelocityApplication.Context.Settings.SetIntegerValue(PreviousChecklistIdSettingKey, selectedChecklist.Id);
				}

				RegisterChecklistDownloadCommand(selectedChecklist);
			}
		}

        protected override void OnSelectedItemsCleared()
        {
        	ClearChecklistSyncIcon();
        }

		protected override bool ApplyDefaultValues(IConfigurationContext configContext)
		{
			// The last-used checklist is restored only when the base applied no default. The
			// method still returns the base result, so a restored checklist reports false.
			bool defaultSet = base.ApplyDefaultValues(configContext);

			if (!defaultSet && DefaultChecklistToLastUsed && VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
			{
				if (!string.IsNullOrEmpty(PreviousChecklistIdSettingKey))
				{
					int? previouslyUsedChecklistId = VelocityApplication.Context.Settings.GetIntegerValue(PreviousChecklistIdSettingKey);

					if (previouslyUsedChecklistId.HasValue)
					{
						var checklist = Repository.GetSingle<ChecklistEntity, int>(previouslyUsedChecklistId.Value);

						IEnumerable<ChecklistEntity> matchingLookupItems;
						// The remembered checklist is used only if it still loads from the
						// repository and the adapter finds it among the current lookup items with
						// the same Id. A stale or filtered-out checklist is ignored.
						if (checklist != null && LookupAdapter.Exists(new [] { checklist }, out matchingLookupItems) && checklist.Id == matchingLookupItems.FirstOrDefault().Id)
						{
							SelectedItems = new List<ChecklistEntity> {checklist};
							// Listeners are notified here by hand because this path sets
							// SelectedItems directly instead of going through OnItemsSelected.
							if (OnValueChanged != null)
							{
								OnValueChanged(this, EventArgs.Empty);
							}

							// A ready checklist needs no download. Otherwise a download is
							// registered and tracked the same way as for a fresh single selection.
							if (checklist.IsReady())
							{
								MarkChecklistAvailable();
							}
							else
							{
								RegisterChecklistDownloadCommand(checklist);
							}
						}
					}
				}
			}

			return defaultSet;
		}

		protected override void OnReadOnlyStateChange()
		{
			base.OnReadOnlyStateChange();

			if (this.Editable == false)
			{
				// A read-only control hides any open tooltip, such as the failure tooltip that
				// MarkChecklistSyncFailed shows.
				TooltipBuilder.Hide();
			}
		}

		protected void RegisterChecklistDownloadCommand(ChecklistEntity selectedChecklist)
		{
			int commandId;
			// commandId receives the registered command's id. In the Duplicate case it is used to
			// load the already queued command from the repository.
			var registerCommandResult = CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(selectedChecklist.Id), Mobile.Core.CommandQueue.Priority.High, true, out commandId);

			switch (registerCommandResult)
			{
				case RegisterCommandResult.Registered:
					ListenForChecklistCommandMessages(commandId);
					// When offline, the row shows the failure state at once, whose tooltip asks
					// for a connection. The listener registered above still updates the row if the
					// command later runs.
					if (!VelocityApplication.IsConnected())
					{
						MarkChecklistSyncFailed();
					}
					break;

				case RegisterCommandResult.Duplicate:
					IRegisteredCommand registeredCommand = Repository.GetSingle<PrineVan.Mobile.Core.Storage.Orm.Entity.CommandEntity, int>(commandId);

					// A completed earlier download needs no listener. Any other state is tracked,
					// showing syncing when online and failed when offline.
					if (registeredCommand != null && registeredCommand.State == CommandState.Completed)
					{
						MarkChecklistAvailable();
					}
					else
					{
						ListenForChecklistCommandMessages(commandId);
						if (!VelocityApplication.IsConnected())
						{
							MarkChecklistSyncFailed();
						}
						else
						{
							MarkChecklistSyncing();
						}
					}
					break;

				// AlreadyExists goes straight to the failed state without a listener. Any other
				// result leaves the row as it is.
				case RegisterCommandResult.AlreadyExists:
					MarkChecklistSyncFailed();
					break;
			}
		}

		private void ListenForChecklistCommandMessages(int commandId)
		{
			// A new receiver is registered on every call, and unregistered once its command
			// succeeds or fails. Command state changes are sent through the local broadcast
			// manager (MessageSender).
			var broadcastManager = LocalBroadcastManager.GetInstance(this.Context);
			var receiver = new CommandMessageBroadcastReceiver(commandId);
			receiver.CommandRunning += (sender, args) => MarkChecklistSyncing();
			// The running handler only updates the row and keeps the receiver registered, so the
			// later success or failure still arrives.
			receiver.CommandSucceeded += (sender, args) => { MarkChecklistAvailable(); broadcastManager.UnregisterReceiver(receiver); };
			receiver.CommandFailed += (sender, args) => { MarkChecklistSyncFailed(); broadcastManager.UnregisterReceiver(receiver); };

			// The receiver gets only the local broadcasts whose action is one of these three
			// names.
			var intentFilter = new IntentFilter();
			intentFilter.AddAction("CommandRunning");
			intentFilter.AddAction("CommandSucceeded");
			intentFilter.AddAction("CommandFailed");

			broadcastManager.RegisterReceiver(receiver, intentFilter);
		}

		/// <summary>
		/// The status states are exclusive: syncing shows the spinner and hides the icon, and the
		/// other states do the reverse.
		/// </summary>
		private void MarkChecklistSyncing()
		{
			ChecklistStatusProgressBar.SetVisible(true, true);
			ChecklistStatusImageView.SetVisible(false);

			TooltipBuilder.SetText(Mobile.Droid.Resource.String.setting_checklist_downloading_tooltip);
		}

		private void MarkChecklistAvailable()
		{
			ChecklistStatusProgressBar.SetVisible(false, true);
			ChecklistStatusImageView.SetVisible(true);
			ChecklistStatusImageView.SetImageResource(PrineVan.Mobile.Droid.Resource.Drawable.download);

			TooltipBuilder.SetText(Mobile.Droid.Resource.String.setting_checklist_downloaded_tooltip);
		}

		private void MarkChecklistSyncFailed()
		{
			ChecklistStatusProgressBar.SetVisible(false, true);
			ChecklistStatusImageView.SetVisible(true);
			ChecklistStatusImageView.SetImageResource(Mobile.Droid.Resource.Drawable.alert);

			// The failure text depends on connectivity at this moment. Unlike in the other states,
			// the tooltip is shown right away.
			TooltipBuilder.SetText(VelocityApplication.IsConnected() ? Mobile.Droid.Resource.String.setting_checklist_download_failed_tooltip : Mobile.Droid.Resource.String.setting_checklist_downloading_requires_connection)
				.Show();
		}

		private void ClearChecklistSyncIcon()
		{
			// Clearing hides both indicators but leaves the last tooltip text in place.
			ChecklistStatusProgressBar.SetVisible(false, true);
			ChecklistStatusImageView.SetVisible(false);
		}

		/// <summary>
		/// Describes the LocationId binding for GetDependentFields. Its members are implemented
		/// explicitly, so they can be reached only through IConfigurationVariable.
		/// </summary>
		private class LocationIdConfigurationVariable : IConfigurationVariable
		{
			string IConfigurationVariable.Name
			{
				get
				{
					return "Location";
				}
			}

			Type IConfigurationVariable.ValueType
			{
				get { return typeof(int?); }
			}

			string IConfigurationVariable.Binding
			{
				get
				{
					return "LocationId";
				}
			}
		}
    }
}
