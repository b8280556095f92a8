using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;

namespace PrineVan.Mobile.Core.UI.Container.Setting
{
	/// <summary>
	/// Key names looked up in container and form action settings; the string values must match the
	/// configuration exactly, so renaming one breaks existing configurations.
	/// </summary>
	public class ContainerSpecificSettings 
	{
		#region [    ANY CONTAINER SETTINGS    ]

		/// <summary>
		/// Used to indicate that specific container is read only
		/// </summary>
		public const string READONLY = "ReadOnly";

		#endregion

		#region [    DATE CONTAINER SETTINGS    ]

		/// <summary>
		/// Used to indicate that this is the Primary Date that should be displayed.
		/// </summary>
		public const string PRIMARY_DATE = "PrimaryDate";

		#endregion

		#region [    TITLE CONTAINER SETTINGS    ]
		/// <summary>
		/// Used to indicate that this is the Primary Title that should be displayed.
		/// </summary>
		public const string PRIMARY_TITLE = "PrimaryTitle";
		#endregion

		#region [    LOOKUP CONTAINER SETTINGS    ]
		/// <summary>
		/// Used to indicate that the Lookup's LookupFilters should be ignored when using DefaultFilters
		/// </summary>
		public const string LOOKUP_DEFAULT_FILTERS_IGNORES_LOOKUP_FILTERS = "DefaultFiltersIgnoresLookupFilters";
		#endregion

		#region [     MESSAGE TRACKER CONTAINER SETTINGS    ]
		/// <summary>
		/// The minimum log level for this message tracker setting.
		/// </summary>
		public const string MINIMUM_LEVEL = "MinimumLevel";

		#endregion

		#region [    FORMACTION SETTINGS  ]
		/// <summary>
		/// Exits the current form and loads the specified form or view. 
		/// </summary>
		public const string ACTION_EXIT_TO_VIEW = "ExitToView";

		/// <summary>
		/// Reloads the the form via the previously specified record, to the specified tab container.
		/// </summary>
		/// <remarks>Provides a data conversion from string to ActionSegment</remarks>
		public const string ACTION_RELOAD_TO_TAB = "ReloadToTab";

		/// <summary>
		/// Logs the given message and automatically associates it with the current record.
		/// </summary>
		/// <remarks>Provides a data conversion from string to ActionSegment</remarks>
		public const string ACTION_LOG_MESSAGE = "LogMessage";

        /// <summary>
        /// Updates the current version of a checklist element for an on-device checklist. 
        /// </summary>
        /// <remarks>Provides a action as string</remarks>
        public const string ACTION_CHECKLIST_UPDATE_VERSION = "UpdateChecklistVersion";

		#endregion

		#region [  LOCATIONUPDATEEXPRESSIONCONDITION SETTINGS  ]

		/// <summary>
		/// Indicates that the AdminEntity's LastUsedLocationId should be used as the default display for a 
		/// LocationRecordValue
		/// </summary>
		public const string LOCATION_DEFAULT_LAST_USED_LOCATION = "DefaultLastUsedLocation";

		/// <summary>
		/// Provides an override set of Location Pair Codes to used be the condition expression
		/// </summary>
		public const string LOCATION_DEFAULT_PRIMARY_LOCATION = "DefaultPrimaryLocationLocation";

		/// <summary>
		/// Setting to indicate that the last used or primary location should be treated as the 
		/// initial root of the selectable trees.
		/// </summary>
		public const string LOCATION_TREAT_DEFAULT_AS_ROOT = "DefaultAsRoot";
		#endregion

		#region [  CHECKLIST CONTAINER SETTINGS  ]

		/// <summary>
		/// The state of the checklist selections that should be displayed at first on-boot.
		/// </summary>
		/// <see cref="CheckStateType"/>
		public const string CHECKLIST_SELECTION_STATE = "SelectedChecklistState";

		#endregion

		#region [ AUTOSUGGEST SETTINGS ] 

		/// <summary>
		/// Indicates whether the auto suggest field may be submitted with free text input.
		/// </summary>
		public const string AUTOSUGGEST_ALLOW_FREE_TEXT = "AllowFreeText";

		#endregion

		#region [	 BOOLEAN YESNO SETTINGS	]
		
		/// <summary>
		/// The label for the Yes Input
		/// </summary>
		public const string BOOLEAN_YESNO_YES_TEXT = "YesText";

		/// <summary>
		/// The label for the no input
		/// </summary>
		public const string BOOLEAN_YESNO_NO_TEXT = "NoText";

		#endregion

		#region [ TEXTFIELD SETTINGS ]

		/// <summary>
		/// The number of decimal places for the text field
		/// </summary>
		public const string TEXTFIELD_DECIMAL_PLACES = "DecimalPlaces";

		#endregion

	}
}
