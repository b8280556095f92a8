using SQLite;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	/// <summary>
	/// Represents a configurable Unit record.
	/// </summary>
	[ConfigurationModel( "Unit" )]
	[Table( "unit" )]
	public sealed class UnitEntity : PrineVan.Mobile.Core.Storage.Orm.EntityBase
	{
		/// <summary>
		/// The business key for the Unit.
		/// </summary>
		[PrimaryKey]
		[MaxLength( 3 )]
		[ConfigurationField( "Code" )]
		public string UnitCode { get; set; }

		/// <summary>
		/// The name of the Unit.
		/// </summary>
		[Collation( "NOCASE" )]
		[MaxLength( 50 )]
		[ConfigurationField( "Unit" )]
		public string Unit { get; set; }

		/// <summary>
		/// Gets or sets the Unit type identifier.
		/// </summary>
		[ConfigurationRelationship( "Unit Type" )]
		public int UnitTypeId { get; set; }

		/// <summary>
		/// The Unit Type for the Unit.
		/// </summary>
		[ConfigurationField( "Unit Type" )]
		public string UnitType { get; set; }

		/// <summary>
		/// Gets or sets the unit of measure symbol.
		/// </summary>
		[ConfigurationField( "Symbol" )]
		[MaxLength( 50 )]
		public string Symbol { get; set; }
	}
}
