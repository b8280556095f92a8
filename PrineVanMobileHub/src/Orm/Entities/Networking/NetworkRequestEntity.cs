using System;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

namespace PrineVan.Mobile.Hub.Orm.Entities.Networking
{
	/// <summary>
	/// An entity that represents a cached block of network request data.
	/// </summary>
	[Table( "networkrequest" )]
	public class NetworkRequestEntity : EntityBase, INetworkRequest
	{
		#region Properties

		/// <summary>
		/// Gets or sets the request identifier.
		/// </summary>
		[PrimaryKey]
		[AutoIncrement]
		public int RequestId { get; set; }

		/// <summary>
		/// Gets or sets the initiating command identifier.
		/// </summary>
		[Indexed]
		public int InitiatingCommandId { get; set; }

		/// <summary>
		/// Gets or sets the endpoint.
		/// </summary>
		public string Endpoint { get; set; }

		/// <summary>
		/// Gets or sets the request date.
		/// </summary>
		public DateTime RequestDate { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="NetworkRequestEntity"/>
		/// is processed.
		/// </summary>
		public bool Processed { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Marks the Request as processed.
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
	}
}
