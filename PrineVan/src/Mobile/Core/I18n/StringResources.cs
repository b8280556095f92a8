/*
 * Defines the lookup keys for the core application's localized text as public string constants,
 * grouped by prefix for login, onboarding, navigation, home, help, settings, forms, checklists,
 * records, the more menu, FAQ, support, feedback and upgrade notices. A caller passes one of these
 * values to ApplicationStringProvider.GetString, which forwards it to the assigned
 * IStringProvider. That method tests its private field rather than DefaultProvider, so with no
 * provider assigned, or a null key, it returns null without reaching EmptyStringProvider. The
 * value, not the constant's name, is what gets looked up, and several names differ from their
 * values. A few members hold format patterns instead of keys, and two are marked obsolete.
 */
namespace PrineVan.Mobile.Core.I18n
{
    /// <summary>
    /// <para>
    /// Class containing key constants for text in the core application.
    /// </para>
    /// <b>Note:</b> The string keys must match their names in the .resx file exactly, including capitalization.
    /// If the key is not there, <see cref="EmptyStringProvider.GetString"/> will return <c>null</c>
    /// </summary>
    public class StringResources
    {
        #region Constants

        /// <summary>
        /// These are const fields, so C# copies each literal into every place that uses it when
        /// that code is built; a changed value reaches another assembly only after that assembly is
        /// rebuilt against this one.
        /// </summary>
        public const string APPLICATIONNAME = "ApplicationName";
        public const string YES = "Yes";
        public const string NO = "No";
        public const string ON = "On";
        public const string OFF = "Off";
        public const string OK = "Ok";
        public const string CANCEL = "Cancel";
        public const string BACK = "Back";
        public const string SEND = "Send";
        public const string APPLY = "Apply";
        public const string CONFIGURATIONLOADINGFAILED = "ConfigurationLoadingFailed";
        /// <summary>
        /// SUBMIT holds the same key as HELP_CONTACTUS_SUBMITBUTTON_TEXT further down, so both
        /// constants resolve to one resource entry, and a wording change there shows wherever
        /// either constant is used.
        /// </summary>
        public const string SUBMIT = "Help_ContactUs_SubmitButton_Text";
        public const string VERSION = "Version";

        /// <summary>
        /// The partner ID spelling varies within this group: Login_PartnerID_Hint uses "PartnerID",
        /// while the invalid-partner and Formsauth keys use "PartnerId"; because case matters, each
        /// value must stay spelled exactly as its resource entry.
        /// </summary>
        public const string LOGIN_USERNAME_HINT = "Login_Username_Hint";
        public const string LOGIN_PASSWORD_HINT = "Login_Password_Hint";
        public const string LOGIN_PARTNERID_HINT = "Login_PartnerID_Hint";
        public const string LOGINID_INVALID_PARTNERID = "Login_Invalid_PartnerId";
        public const string LOGIN_LOGINBUTTON_TEXT = "Login_LoginButton_Text";
        public const string LOGIN_FORMSAUTH_CHANGE_PARTNERID_BUTTON_TEXT = "Login_Formsauth_Change_PartnerId_Button_Text";
        public const string LOGIN_LOGINFAIL_TEXT = "Login_LoginFail_Text";
        /// <summary>
        /// This value starts with PartnerId rather than Login and ends in "_failed_Text" with a
        /// lowercase f; the lookup uses this exact string, so normalising it to match its
        /// neighbours would miss the entry unless the resource is renamed too.
        /// </summary>
        public const string PARTNERID_LOGINFAILED_TEXT = "PartnerId_Login_failed_Text";
        public const string LOGIN_NOCONNECTION_TEXT = "Login_NoConnection_Text";
        public const string LOGIN_UNEXPECTEDERROR_TEXT = "Login_UnexpectedError_Text";

        /// <summary>
        /// Onboarding keys are three shared button labels plus header/body pairs for four numbered
        /// stages; a stage's pair differs only in the Header or Body segment, e.g.
        /// Onboarding_Stage3_Header_Text and Onboarding_Stage3_Body_Text.
        /// </summary>
        public const string ONBOARDING_NEXTBUTTON_TEXT = "Onboarding_NextButton_Text";
        public const string ONBOARDING_GETSTARTEDBUTTON_TEXT = "Onboarding_GetStartedButton_Text";
        public const string ONBOARDING_SKIPBUTTON_TEXT = "Onboarding_SkipButton_Text";
        public const string ONBOARDING_STAGE1_HEADER_TEXT = "Onboarding_Stage1_Header_Text";
        public const string ONBOARDING_STAGE2_HEADER_TEXT = "Onboarding_Stage2_Header_Text";
        public const string ONBOARDING_STAGE3_HEADER_TEXT = "Onboarding_Stage3_Header_Text";
        public const string ONBOARDING_STAGE4_HEADER_TEXT = "Onboarding_Stage4_Header_Text";

        public const string ONBOARDING_STAGE1_BODY_TEXT = "Onboarding_Stage1_Body_Text";
        public const string ONBOARDING_STAGE2_BODY_TEXT = "Onboarding_Stage2_Body_Text";
        public const string ONBOARDING_STAGE3_BODY_TEXT = "Onboarding_Stage3_Body_Text";
        public const string ONBOARDING_STAGE4_BODY_TEXT = "Onboarding_Stage4_Body_Text";

        /// <summary>
        /// The long-time-away and new-update keys follow the same Header/Body naming; the
        /// new-update group has a third key with a Task segment alongside its body key.
        /// </summary>
        public const string ONBOARDING_LONGTIMEAWAY_HEADER_TEXT = "Onboarding_LongTimeAway_Header_Text";
        public const string ONBOARDING_LONGTIMEAWAY_BODY_TEXT = "Onboarding_LongTimeAway_Body_Text";
		
        public const string ONBOARDING_NEWUPDATE_HEADER_TEXT = "Onboarding_NewUpdate_Header_Text";
        public const string ONBOARDING_NEWUPDATE_BODY_TEXT = "Onboarding_NewUpdate_Body_Text";
        public const string ONBOARDING_NEWUPDATE_TASK_BODY_TEXT = "Onboarding_NewUpdate_Task_Body_Text";

        /// <summary>
        /// The data collection group adds two button keys, one to choose a checklist and one to
        /// start, next to its header and body keys.
        /// </summary>
        public const string ONBOARDING_DATACOLLECTION_HEADER_TEXT = "Onboarding_DataCollection_Header_Text";
        public const string ONBOARDING_DATACOLLECTION_BODY_TEXT = "Onboarding_DataCollection_Body_Text";
        public const string ONBOARDING_DATACOLLECTION_CHOOSECHECKLIST_BUTTON_TEXT = "Onboarding_DataCollection_ChooseChecklist_Button_Text";
        public const string ONBOARDING_DATACOLLECTION_START_BUTTON_TEXT = "Onboarding_DataCollection_Start_Button_Text";

        public const string NAVIGATION_HOME_TEXT = "Navigation_Home_Text";
        public const string NAVIGATION_HISTORY_TEXT = "Navigation_History_Text";
        public const string NAVIGATION_ADDNEW_TEXT = "Navigation_AddNew_Text";
        public const string NAVIGATION_HELP_TEXT = "Navigation_Help_Text";
        public const string NAVIGATION_SETTINGS_TEXT = "Navigation_Settings_Text";
        public const string NAVIGATION_MORE_TEXT = "Navigation_More_Text";

        public const string HOME_WEBPART_30_TEXT = "Home_Webpart_30_Text";
        /// <summary>
        /// The constant name says DASHBOARD_TREND but the key it looks up is
        /// Home_Webpart_DayTrend_Text; renaming the constant leaves the lookup unchanged, while
        /// editing the value changes which entry is read.
        /// </summary>
        public const string HOME_DASHBOARD_TREND_TEXT = "Home_Webpart_DayTrend_Text";

        public const string HELP_CONTACTUS_TABTITLE = "Help_ContactUs_TabTitle";
        public const string HELP_TERMS_TABTITLE = "Help_Terms_TabTitle";

        /// <summary>
        /// Even this link is a key resolved through the provider rather than a literal address, so
        /// with no provider assigned the result is null, not a link.
        /// </summary>
        public const string HELP_PRINEVAN_URL = "Help_PrineVan_Url";
        public const string HELP_PRINEVAN_URL_TEXT = "Help_PrineVan_Url_Text";
        public const string HELP_CONTACTUS_CATEGORY_TEXT = "Help_ContactUs_Category_Text";
        public const string HELP_CONTACTUS_MESSAGE_TEXT = "Help_ContactUs_Message_Text";
        /// <summary>
        /// Same value as SUBMIT above; for lookup the two constants are interchangeable.
        /// </summary>
        public const string HELP_CONTACTUS_SUBMITBUTTON_TEXT = "Help_ContactUs_SubmitButton_Text";
        public const string HELP_TERMS_TERMS = "Help_Terms_Terms";
        public const string HELP_CONTACTUS_SUBMIT_SUCCESS_TEXT = "Help_ContactUs_Submit_Success_Text";
        public const string HELP_CONTACTUS_SUBMIT_INVALID_TEXT = "Help_ContactUs_Submit_Invalid_Text";

        public const string SETTINGS_LOGOUTBUTTON_TEXT = "Settings_LogoutButton_Text";
        /// <summary>
        /// The key Settings_Manage has no _Text suffix, unlike most settings keys; adding one to
        /// fit the pattern would break the lookup unless the resource entry is renamed with it.
        /// </summary>
        public const string SETTINGS_MANAGE_TEXT = "Settings_Manage";

        public const string SETTINGS_ACCOUNT_TEXT = "Settings_Account_Text";
        public const string SETTINGS_ACCOUNT_PARTNERID_TEXT = "Settings_Account_PartnerID_Text";
        /// <summary>
        /// The My Checklists keys write MyChecklists as one word and carry no _Text suffix, e.g.
        /// Settings_MyChecklists_Help.
        /// </summary>
        public const string SETTINGS_MY_CHECKLISTS = "Settings_MyChecklists";
        public const string SETTINGS_MY_CHECKLISTS_DESCRIPTION = "Settings_MyChecklists_Description";
        public const string SETTINGS_MY_CHECKLISTS_HELP = "Settings_MyChecklists_Help";
        public const string SETTINGS_ACCOUNT_PRIMARYLOCATION_TEXT = "Settings_Account_PrimaryLocation_Text";
        public const string SETTINGS_ACCOUNT_USER_TEXT = "Settings_Account_User_Text";

        public const string SETTINGS_CONNECTION_TEXT = "Settings_Connection_Text";
        public const string SETTINGS_CONNECTION_SYNCOVERWIFI_TEXT = "Settings_Connection_SyncOverWifi_Text";
        public const string SETTINGS_CONNECTION_SYNCOVERWIFI_HELP = "Settings_Connection_SyncOverWifi_Help";
        public const string SETTINGS_CONNECTION_LASTCONNECTED_TEXT = "Settings_Connection_LastConnected_Text";

        public const string SETTINGS_NOTIFICATIONS_TEXT = "Settings_Notifications_Text";
        public const string SETTINGS_NOTIFICATIONS_PUSHNOTIFICATIONS_TEXT = "Settings_Notifications_PushNotifications_Text";
        public const string SETTINGS_NOTIFICATIONS_PUSHNOTIFICATIONS_HELP = "Settings_Notifications_PushNotifications_Help";

        public const string SETTINGS_DIAGNOSTIC_TEXT = "Settings_Diagnostic_Text";
        public const string SETTINGS_DIAGNOSTIC_APPLICATIONVERSION_TEXT = "Settings_Diagnostic_ApplicationVersion_Text";
        public const string SETTINGS_DIAGNOSTIC_DEVICEMODEL_TEXT = "Settings_Diagnostic_DeviceModel_Text";
        public const string SETTINGS_DIAGNOSTIC_DEVICEVERSION_TEXT = "Settings_Diagnostic_DeviceVersion_Text";
        public const string SETTINGS_DIAGNOSTIC_DATABASEVERSION_TEXT = "Settings_Diagnostic_DatabaseVersion_Text";
        public const string SETTINGS_DIAGNOSTIC_DATABASEISENCRYPTED_TEXT = "Settings_Diagnostic_DatabaseIsEncrypted_Text";

        /// <summary>
        /// The constant's own name ends in mixed-case _Text; C# identifiers are case-sensitive, so
        /// callers must write SETTINGS_DIAGNOSTIC_DESIGN_GUIDE_Text exactly.
        /// </summary>
        public const string SETTINGS_DIAGNOSTIC_DESIGN_GUIDE_Text = "Settings_Diagnostic_DesignGuide_Text";

        public const string SETTINGS_VIEWUSAGEBUTTON_TEXT = "Settings_ViewUsageButton_Text";
        public const string SETTINGS_VIEWCOMMANDQUEUE_TEXT = "Settings_ViewCommandQueue_Text";

        public const string SETTINGS_CONFIGURATION_TEXT = "Settings_Configuration_Text";
        public const string SETTINGS_CONFIGURATIONVERSION_TEXT = "Settings_ConfigurationVersion_Text";
        public const string SETTINGS_CONFIGURATIONLASTMODIFIED_TEXT = "Settings_ConfigurationLastModified_Text";
        public const string SETTINGS_CONFIGURATIONVERSIONLASTCHECKED_TEXT = "Settings_ConfigurationVersionLastChecked_Text";
        public const string SETTINGS_CONFIGURATIONCHECKVERSIONBUTTON_TEXT = "Settings_ConfigurationCheckVersionButton_Text";

        public const string HELP_CONTACTUS_CATEGORY_FEEDBACK_TEXT = "Help_ContactUs_Category_Feedback_Text";
        public const string HELP_CONTACTUS_CATEGORY_TECHNICALSUPPORT_TEXT = "Help_ContactUs_Category_TechnicalSupport_Text";

        public const string FORM_BACK_TITLE = "Form_Back_Title";
        public const string FORM_SAVE_MESSAGE = "Form_Save_Message";
        /// <summary>
        /// Marked Obsolete, so each use raises a build warning; the constant still compiles and
        /// still looks up Form_SaveAsDraftDialog_Title.
        /// </summary>
        [System.Obsolete]
        public const string FORM_SAVEDRAFT = "Form_SaveAsDraftDialog_Title";
        /// <summary>
        /// Also obsolete; its key is the bare word Delete, with none of the Form_ prefix its
        /// neighbours share.
        /// </summary>
        [System.Obsolete]
        public const string FORM_DELETEDRAFT = "Delete";
        /// <summary>
        /// Despite Format in its name, this value is an ordinary key with no placeholders of its
        /// own; any placeholders would live in the text the provider returns for it.
        /// </summary>
        public const string FORM_DELETEACTION_MESSAGE_FORMAT = "Form_DeleteAction_Message_Format";
        public const string FORM_UNABLETOSUBMIT = "Form_UnableToSubmit_Toast";
        public const string FORM_ADDANOTHER_FORMAT = "Form_AddAnother_FormatString";
        public const string FORM_ADDATTACHMENT = "Form_AddAttachment";
        public const string FORM_FILE_LABEL = "Form_File_Label";
        public const string FORM_PREVIEWATTACHMENT_ERRORTITLE = "Form_PreviewAttachment_ErrorTitle";

        /// <summary>
        /// Five record status keys follow, one each for draft, submitted, uploaded, overdue and
        /// updating.
        /// </summary>
        public const string RECORD_STATUS_DRAFT = "Record_Status_Draft";
        public const string RECORD_STATUS_SUBMITTED = "Record_Status_Submitted";
        public const string RECORD_STATUS_UPLOADED = "Record_Status_Uploaded";
        public const string RECORD_STATUS_OVERDUE = "Record_Status_Overdue";
        public const string RECORD_STATUS_UPDATING = "Record_Status_Updating";

        public const string RECORD_TITLE_UNTITLED = "Record_Title_Untitled";

        public const string FORM_IMAGECHOOSER_GALLERY = "Form_ImageChooser_Gallery_Text";
        public const string FORM_IMAGECHOOSER_CAMERA = "Form_ImageChooser_Camera_Text";
        /// <summary>
        /// Unlike the gallery and camera keys above it, the document key has no _Text suffix, so
        /// its spelling cannot be derived from theirs.
        /// </summary>
        public const string FORM_IMAGECHOOSER_DOCUMENT = "Form_ImageChooser_Document";
        public const string FORM_IMAGECHOOSER_GALLERY_PROMPT_TEXT = "Form_ImageChooser_Gallery_Prompt_Text";
        public const string FORM_IMAGECHOOSER_DOCUMENT_PROMPT_TEXT = "Form_ImageChooser_Document_Prompt_Text";
        public const string LOADING_CONFIGURATION = "LoadingConfiguration";

        /// <summary>
        /// This member is not a resource key but a composite format pattern with two placeholders
        /// joined by a space; passed to string.Format with the arguments 2 and "records" it yields
        /// "2 records", and passed to GetString it would be looked up as the literal key "{0} {1}".
        /// </summary>
        public const string NOTIFICATION_RECORD_SYNCED_FORMAT = "{0} {1}";
        public const string NOTIFICATION_RECORD_SYNCED_SINGLE_MESSAGE = "Notification_Record_Synced_Single_Message";

        public const string RECORD_EVENT_SAVED = "Record_Event_Saved";
        public const string RECORD_EVENT_DELETED = "Record_Event_Deleted";
        public const string RECORD_EVENT_STATUSCHANGE_FORMATSTRING = "Record_Event_StatusChange_FormatString";

        /// <summary>
        /// Identical pattern to NOTIFICATION_RECORD_SYNCED_FORMAT, so the two give the same output
        /// for the same arguments; only the _MESSAGE keys beside them differ.
        /// </summary>
        public const string NOTIFICATION_RECORD_SYNCED_MULTI_FORMAT = "{0} {1}";
        public const string NOTIFICATION_RECORD_SYNCED_MULTI_MESSAGE = "Notification_Record_Synced_Multi_Message";
        public const string NOT_AVAILABLE = "NotAvailable";

        public const string HOME_TITLE = "Home_Title";
        public const string HOME_NOTASKS = "Home_NoTasks";
        public const string HOME_NORECORDS = "Home_NoRecords";
        /// <summary>
        /// Two separate count keys: Home_CategoryCount_Format and
        /// Home_CategoryGrouping_Count_Format, the second with an extra underscore before Count.
        /// </summary>
        public const string HOME_CATEGORYCOUNT_FORMAT = "Home_CategoryCount_Format";
        public const string HOME_CATEGORYGROUPING_COUNT_FORMAT = "Home_CategoryGrouping_Count_Format";
        public const string HOME_FILTER_TEXT = "Home_Filter_Text";
        public const string HOME_FILTER_SHOWALL_TEXT = "Home_Filter_ShowAll_Text";

        public const string FORM_VALIDATION_TITLE = "Form_Validation_Title";
        public const string FORM_REVALIDATION_TITLE = "Form_Revalidation_Title";
        public const string FORM_RECOVERUNSAVEDCHANGES_TITLE = "Form_RecoverUnsavedChanges_Title";
        public const string FORM_ACTION_SAVE = "Form_Action_Save";
        public const string FORM_ACTION_DELETE = "Form_Action_Delete";
        public const string FORM_ACTION_SUBMIT = "Form_Action_Submit";


        /// <summary>
        /// Five checklist download state keys: downloading, succeeded, unavailable, failed and
        /// disconnected.
        /// </summary>
        public const string FORM_CHECKLIST_DOWNLOADING = "Form_Checklist_Downloading";
        public const string FORM_CHECKLIST_SUCCEEDED = "Form_Checklist_Succeeded";
        public const string FORM_CHECKLIST_UNAVAILABLE = "Form_Checklist_Unavailable";
        public const string FORM_CHECKLIST_FAILED = "Form_Checklist_Failed";
        public const string FORM_CHECKLIST_DISCONNECTED = "Form_Checklist_Disconnected";

        /// <summary>
        /// The component variants cover downloading, disconnected, failed and a retry label; only
        /// the disconnected key is named as a format string.
        /// </summary>
        public const string FORM_CHECKLIST_COMPONENT_DOWNLOADING = "Form_Checklist_Component_Downloading";
        public const string FORM_CHECKLIST_COMPONENT_DISCONNECTED_FORMATSTRING = "Form_Checklist_Component_Disconnected_FormatString";
        public const string FORM_CHECKLIST_COMPONENT_FAILED = "Form_Checklist_Component_Failed";
        public const string FORM_CHECKLIST_COMPONENT_RETRY = "Form_Checklist_Component_Retry";
        /// <summary>
        /// The five filter keys line up one to one with the five category progress keys below by
        /// their last segment: All, Unanswered, NegativeAnswers, RequireActions and
        /// RequireFindings; a new filter without a progress counterpart breaks that match.
        /// </summary>
        public const string FORM_CHECKLIST_FILTER_ALL = "Form_Checklist_Filter_All";
        public const string FORM_CHECKLIST_FILTER_UNANSWERED = "Form_Checklist_Filter_Unanswered";
        public const string FORM_CHECKLIST_FILTER_NEGATIVEANSWERS = "Form_Checklist_Filter_NegativeAnswers";
        public const string FORM_CHECKLIST_FILTER_REQUIREACTIONS = "Form_Checklist_Filter_RequireActions";
        public const string FORM_CHECKLIST_FILTER_REQUIREFINDINGS = "Form_Checklist_Filter_RequireFindings";

        public const string FORM_CHECKLIST_CATEGORY_PROGRESS_ALL = "Form_Checklist_Category_Progress_All";
        public const string FORM_CHECKLIST_CATEGORY_PROGRESS_UNANSWERED = "Form_Checklist_Category_Progress_Unanswered";
        public const string FORM_CHECKLIST_CATEGORY_PROGRESS_NEGATIVEANSWERS = "Form_Checklist_Category_Progress_NegativeAnswers";
        public const string FORM_CHECKLIST_CATEGORY_PROGRESS_REQUIREACTIONS = "Form_Checklist_Category_Progress_RequireActions";
        public const string FORM_CHECKLIST_CATEGORY_PROGRESS_REQUIREFINDINGS = "Form_Checklist_Category_Progress_RequireFindings";

        public const string FORM_CHECKLIST_ADDDETAILS = "Form_Checklist_AddDetails";
        public const string FORM_CHECKLIST_VIEWDETAILS = "Form_Checklist_ViewDetails";
        public const string FORM_CHECKLIST_BULKANSWER_TEXTTITLE = "Form_Checklist_BulkAnswer_TextTitle";
        public const string FORM_CHECKLIST_BULKANSWER_PROMPT = "Form_Checklist_BulkAnswer_Prompt";
        public const string FORM_CHECKLIST_REGULATORYCONTENT = "Form_Checklist_RegulatoryContent";
        public const string FORM_CHECKLIST_ROOTCATEGORY = "Form_Checklist_RootCategory";

        /// <summary>
        /// Person autosuggest has a label and hint for choosing an existing entry, a separate label
        /// and hint for free text, and a message for when nothing matches.
        /// </summary>
        public const string FORM_PERSON_AUTOSUGGEST_HINT = "Form_Person_Autosuggest_Hint";
        public const string FORM_PERSON_AUTOSUGGEST_LABEL = "Form_Person_Autosuggest_Label";
        public const string FORM_PERSON_AUTOSUGGEST_NO_RECORD = "Form_Person_Autosuggest_No_Record";
        public const string FORM_PERSON_AUTOSUGGEST_FREETEXT_LABEL = "Form_Person_Autosuggest_FreeText_Label";
        public const string FORM_PERSON_AUTOSUGGEST_FREETEXT_HINT = "Form_Person_Autosuggest_FreeText_Hint";

        public const string RECORD_SYNC_FAILURE_FORMATSTRING = "Record_Sync_Failure_FormatString";

        /// <summary>
        /// These keys are spelled My_Checklist_ with an underscore, while MY_CHECKLIST_DELETE_TEXT
        /// below uses MyChecklist_ without one; each lookup needs its own spelling.
        /// </summary>
        public const string MY_CHECKLIST_ADD_CHECKLIST = "My_Checklist_Add_Checklist";

        public const string MY_CHECKLIST_TITLE = "My_Checklist_Title";
        public const string MY_CHECKLIST_DELETE_TEXT = "MyChecklist_Delete_Text";
        public const string FORM_RECORDLOCKED = "Form_RecordLocked";

        /// <summary>
        /// The more menu keys include a chooser title and a message for sharing the app alongside
        /// the menu labels.
        /// </summary>
        public const string MORE_FAQ_TEXT = "More_FAQ_Text";
        public const string MORE_CONTACTSUPPORT_TEXT = "More_ContactSupport_Text";
        public const string MORE_FEEDBACK_TEXT = "More_Feedback_Text";
        public const string MORE_RATEAPP_TEXT = "More_RateApp_Text";
        public const string MORE_SHAREAPP_TEXT = "More_ShareApp_Text";
        public const string MORE_VIEWTERMS_TEXT = "More_ViewTerms_Text";
        public const string MORE_LICENSE_TEXT = "More_License_Text";
        public const string MORE_SHAREAPP_CHOOSER_TEXT = "More_ShareApp_Chooser_Text";
        public const string MORE_SHAREAPP_MESSAGE = "More_ShareApp_Message";

        /// <summary>
        /// FAQ_TEXT is the section key; the rest are eleven question/answer pairs that share a
        /// topic segment, e.g. FAQ_Photos_Question with FAQ_Photos_Answer.
        /// </summary>
        public const string FAQ_TEXT = "FAQ_Text";
        public const string FAQ_OFFLINEUSE_QUESTION = "FAQ_OfflineUse_Question";
        public const string FAQ_OFFLINEUSE_ANSWER = "FAQ_OfflineUse_Answer";
        public const string FAQ_LOADINGCONFIG_QUESTION = "FAQ_LoadingConfig_Question";
        public const string FAQ_LOADINGCONFIG_ANSWER = "FAQ_LoadingConfig_Answer";
        public const string FAQ_PROBLEMS_QUESTION = "FAQ_Problems_Question";
        public const string FAQ_PROBLEMS_ANSWER = "FAQ_Problems_Answer";
        public const string FAQ_SAVING_QUESTION = "FAQ_Saving_Question";
        public const string FAQ_SAVING_ANSWER = "FAQ_Saving_Answer";
        public const string FAQ_DRAFTS_QUESTION = "FAQ_Drafts_Question";
        public const string FAQ_DRAFTS_ANSWER = "FAQ_Drafts_Answer";
        public const string FAQ_RECORDSTATUS_QUESTION = "FAQ_RecordStatus_Question";
        public const string FAQ_RECORDSTATUS_ANSWER = "FAQ_RecordStatus_Answer";
        public const string FAQ_PHOTOS_QUESTION = "FAQ_Photos_Question";
        public const string FAQ_PHOTOS_ANSWER = "FAQ_Photos_Answer";
        public const string FAQ_WHENSUBMITTED_QUESTION = "FAQ_WhenSubmitted_Question";
        public const string FAQ_WHENSUBMITTED_ANSWER = "FAQ_WhenSubmitted_Answer";
        public const string FAQ_INSPECTIONTEAM_QUESTION = "FAQ_InspectionTeam_Question";
        public const string FAQ_INSPECTIONTEAM_ANSWER = "FAQ_InspectionTeam_Answer";
        public const string FAQ_OFFLINEAUDIT_QUESTION = "FAQ_OfflineAudit_Question";
        public const string FAQ_OFFLINEAUDIT_ANSWER = "FAQ_OfflineAudit_Answer";
        public const string FAQ_SCHEDULEINSPECTION_QUESTION = "FAQ_ScheduleInspection_Question";
        public const string FAQ_SCHEDULEINSPECTION_ANSWER = "FAQ_ScheduleInspection_Answer";

        public const string CONTACT_SUPPORT_TEXT = "Contact_Support_Text";
        public const string CONTACT_SUPPORT_GENERAL_TEXT = "Contact_Support_General_Text";
        public const string CONTACT_SUPPORT_SUBJECT_TEXT = "Contact_Support_Subject_Text";
        public const string CONTACT_SUPPORT_INCIDENT_TEXT = "Contact_Support_Incident_Text";
        public const string CONTACT_SUPPORT_AUDIT_TEXT = "Contact_Support_Audit_Text";
        /// <summary>
        /// This constant's name drops the _TEXT its neighbours carry, but its value still ends in
        /// _Text.
        /// </summary>
        public const string CONTACT_SUPPORT_TASK = "Contact_Support_Task_Text";
        public const string CONTACT_SUPPORT_TEXTFIELD_TEXT = "Contact_Support_Textfield_Text";
        public const string CONTACT_SUPPORT_OFFLINE_TEXT = "Contact_Support_Offline_Text";
        public const string CONTACT_SUPPORT_MISSINGFIELD_TEXT = "Contact_Support_MissingField_Text";

        /// <summary>
        /// Feedback has a title, a text field label and three category keys: great, improvement and
        /// other.
        /// </summary>
        public const string FEEDBACK_TEXT = "Feedback_Text";
        public const string FEEDBACK_TEXTFIELD_TEXT = "Feedback_Textfield_Text";
        public const string FEEDBACK_GREAT_TEXT = "Feedback_Great_Text";
        public const string FEEDBACK_IMPROVEMENT_TEXT = "Feedback_Improvement_Text";
        public const string FEEDBACK_OTHER_TEXT = "Feedback_Other_Text";

        public const string MANDATORYUPGRADE_TITLE_TEXT = "MandatoryUpgrade_Title_Text";
        public const string MANDATORYUPGRADE_MESSAGE_TEXT = "MandatoryUpgrade_Message_Text";
        public const string ANNOUNCEMENT_ANDROID_LEGACYATTACHMENT = "Announcement_Android_LegacyAttachment";
        public const string ANDROID_NOTIFICATIONCHANNEL_TITLE = "Android_NotificationChannel_Title";
        public const string CATEGORYGROUPING_TASK_TITLE = "CategoryGrouping_Task_Title";
        #endregion
    }
}
