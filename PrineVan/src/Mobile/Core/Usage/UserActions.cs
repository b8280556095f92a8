using System;
using System.Collections.Generic;

using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Usage
{
	/// <summary>
	/// Custom definitions for recording particular events
	/// </summary>
	public static class UserActions
	{
		#region General Strings

		/// <summary>
		/// These strings are recorded as event titles, so changing one changes what is logged for
		/// that action.
		/// </summary>
		public const string FormLoaded = "Form Loaded";

		//Modify Responsibility strings
		public const string ResponsibilitiesRemoved = "Responsibility Removed";

		/// <summary>
		/// Strings for the status of updating a record
		/// </summary>
		public const string RecordServerUp = "Server Up";
		public const string RecordServerUpFailure = "Server Up Failed";
		public const string RecordServerDown = "Server Down";
		public const string RecordSubmissionValidationFailed = "Record Submission Validation Failed";
		/// <summary>
		/// Appended after the old state by RecordRecordTransitionEvent, then followed by the new
		/// state.
		/// </summary>
		public const string RecordTransitioned = "Transitioned to";
		public const string DraftRecordDeleted = "Draft Record Deleted";
		/// <summary>
		/// Strings for the status of updating an attachment
		/// </summary>
		public const string AttachmentSynced = "Attachment Server Up";
		public const string AttachmentSyncFailed = "Attachment Server Up Failed";

		/// <summary>
		/// Strings for users login status
		/// </summary>
		public const string UserLoggedIn = "User Logged In";
		public const string UserLoggedOut = "User Logged Out";
		public const string UserLoginFailed = "User Login Failed";

		/// <summary>
		/// Strings for Onboarding
		/// </summary>
		public const string OnboardingSkipped = "Onboarding Skipped";
		public const string OnboardingSeen = "Onboarding Seen";

		// Feedback
		public const string FeedbackSubmitted = "Feedback Submitted";
		public const string TechnicalSupportSubmitted = "TechnicalSupport Request Submitted";

		// Upgrade
		public const string MandatoryUpgradeMessageDisplayed = "Mandatory Upgrade Message Displayed";

		// My Check List
		public const string AddedMyChecklist = "Added Checklist to My Checklist list";
		public const string RemovedMyChecklist = "Removed Checklist to My Checklist list";

		public const string MyToDosViewed = "MyToDOs Viewed";

		// Settings
		public const string LanguageChanged = "Language Changed";

		#endregion

		#region Recording
		/// <summary>
		/// Records the event of users login status
		/// </summary>
		/// <param name="title"></param>
		/// <param name="userId"></param>
		public static void RecordAuthenticationEvent(string title, string userId)
		{
			// The user id is passed through string.Format, so a null id becomes an empty context
			// rather than null.
			ApplicationUsage.Record(
				new ApplicationUsageEvent(
					ApplicationUsageEventType.Action,
					title,
					string.Format("{0}", userId),
					null)
			);
		}

		/// <summary>
		/// Records a general application event
		/// </summary>
		/// <param name="title"></param>
		/// <param name="context"></param>
		/// <param name="description"></param>
		public static void RecordApplicationEvent(string title, string context = null, string description = null)
		{
			ApplicationUsage.Record(
				new ApplicationUsageEvent(
					ApplicationUsageEventType.Action,
					title,
					context,
					description)
			);
		}

		/// <summary>
		/// Records nothing when the record is null.
		/// </summary>
		public static void RecordRecordEvent(string title, RecordEntity record)
		{
			if (record != null)
			{
				// Prefixes the title with workflow and state, for example "[Audit]/[Draft]Server
				// Up".
				var titleWithStatus = string.Format("[{0}]/[{1}]{2}",record.WorkflowEntityName, record.WorkflowEntityStateName, title);
				var context = string.Format("UniqueId: {0}", record.UniqueIdentifier);

				ApplicationUsage.Record(
					new ApplicationUsageEvent(
						ApplicationUsageEventType.Action,
						titleWithStatus,
						context,
						null)
				);
			}
		}

		/// <summary>
		/// Records the event of the status of updating an Todo/Attachment to server
		/// </summary>
		/// <param name="title"></param>
		/// <param name="entityName"></param>
		public static void RecordTodoEvent(string title, string entityName)
		{
			ApplicationUsage.Record(
				new ApplicationUsageEvent(
					ApplicationUsageEventType.Action,
					title,
					entityName,
					null)
			);
		}

		/// <summary>
		/// Produces a title such as "[Audit]/[Draft]Transitioned to [Submitted]" with the unique id
		/// as context.
		/// </summary>
		public static void RecordRecordTransitionEvent(string category, string oldstate, string newstate, string uniqueidentifier)
		{
			var title = string.Format("[{0}]/[{1}]{2} [{3}]", category, oldstate, RecordTransitioned, newstate);
			var context = string.Format("UniqueId: {0}", uniqueidentifier);
			ApplicationUsage.Record(
					new ApplicationUsageEvent(
						ApplicationUsageEventType.Action,
						title,
						context,
						null)
				);
		}
		#endregion
	}
}
