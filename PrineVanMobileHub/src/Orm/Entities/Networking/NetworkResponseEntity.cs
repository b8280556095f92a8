using System;
using System.Net;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

namespace PrineVan.Mobile.Hub.Orm.Entities.Networking
{
	/// <summary>
	/// An entity that represents a cached block of network response data.
	/// </summary>
	[Table( "networkresponse" )]
	public class NetworkResponseEntity : EntityBase, INetworkResponse
	{
		#region Properties

		/// <summary>
		/// Gets or sets the response identifier.
		/// </summary>
		[PrimaryKey]
		[AutoIncrement]
		public int ResponseId { get; set; }

		/// <summary>
		/// Gets or sets the initiating command identifier.
		/// </summary>
		[Indexed]
		public int InitiatingCommandId { get; set; }

		/// <summary>
		/// Gets or sets the HTTP status code.
		/// </summary>
		/// <value>The status code.</value>
		public int StatusCode { get; set; }

		/// <summary>
		/// Gets or sets the content of the response.
		/// </summary>
		public string ResponseContent { get; set; }

		/// <summary>
		/// Gets or sets the response date.
		/// </summary>
		public DateTime ResponseDate { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="NetworkResponseEntity"/>
		/// is processed.
		/// </summary>
		public bool Processed { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Marks the Response as processed.
		/// </summary>
		public void MarkProcessed()
		{
			// The flag is set before saving so the stored row reflects the processed state.
			this.Processed = true;
			// Persists the whole entity, so any other unsaved property changes are written at the
			// same time.
			this.Save();
		}

		#endregion
		#region INetworkResponse Methods

		/// <summary>
		/// Gets the HTTP status code, if available, otherwise it returns null.
		/// </summary>
		/// <value>The code of the status.</value>
		HttpStatusCode? INetworkResponse.StatusCode
		{
			get
			{
				// Zero or negative is read as no status, e.g. an unset column holding zero maps to
				// null instead of an HttpStatusCode value.
				if( this.StatusCode <= 0 )
				{
					return null;
				}

				// Any positive integer casts, including values that name no HttpStatusCode member,
				// e.g. 999 comes through as is.
				return ( HttpStatusCode )this.StatusCode;
			}
		}

		#endregion
	}
}
