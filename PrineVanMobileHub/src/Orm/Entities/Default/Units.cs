/*
 * Supplies the built-in list of seventy-six unit-of-measure records, each with a three-letter
 * code, a display name, a symbol and a UnitTypeId. Acre, Hectare, Square Foot and Square Meter
 * share one UnitTypeId, so grouping by that id keeps them together. The ounces split across two
 * ids: OUN sits with Gram and Kilogram, while OUZ and OZI sit with Liter and Gallon. Reading
 * Default builds the whole array again, and nothing here saves units or converts between them.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.Default
{
	/// <summary>
	/// Provides the default set of Units of Unit of Measure entities.
	/// </summary>
	public static class Units
	{
		/// <summary>
		/// Gets a collection of the default set of Unit Of Measure Unit entities.
		/// </summary>
		public static IEnumerable<UnitEntity> Default
		{
			// The array is created inside the getter, so each read returns new objects. A caller
			// may edit the rows it gets without affecting later reads, but every read allocates
			// all rows again.
			get
			{
				// Rows are kept in UnitCode order. UnitEntity makes UnitCode its primary key with
				// a three-character limit, so every code here is three letters and none repeats,
				// and an added row should keep both rules. Names do repeat: Dollar for AUD, CAD
				// and USD, Peso for CLP and MXN, and Pound for GBP and PND. Unit also compares
				// case-insensitively, so only the code or symbol tells these rows apart. Codes and
				// symbols are separate sets of values: the code BRL is the barrel, while the Real
				// has the code BRZ and uses BRL only as its Symbol.
				var entities = new[]
				{
					new UnitEntity(){ UnitCode = "ACR", Unit = "Acre", Symbol = "A", UnitTypeId = 83 },

					new UnitEntity(){ UnitCode = "AUD", Unit = "Dollar", Symbol = "AUD", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "BRL", Unit = "Barrel (42 gallon)", Symbol = "bbl", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "BRZ", Unit = "Real", Symbol = "BRL", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "BTU", Unit = "BTU", Symbol = "btu", UnitTypeId = 86 },

					new UnitEntity(){ UnitCode = "CAD", Unit = "Dollar", Symbol = "CAD", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "CBF", Unit = "Cubic Foot", Symbol = "ft^3", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "CBM", Unit = "Cubic Meter", Symbol = "m^3", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "CLP", Unit = "Peso", Symbol = "CLP", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "CMS", Unit = "Cubic Meter Per Second", Symbol = "m^3/s", UnitTypeId = 94 },

					new UnitEntity(){ UnitCode = "CNY", Unit = "Yuan", Symbol = "CNY", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "CTM", Unit = "Centimeter", Symbol = "cm", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "DAY", Unit = "Day", Symbol = "d", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "DBA", Unit = "Decibel", Symbol = "dBA", UnitTypeId = 89 },

					new UnitEntity(){ UnitCode = "EUR", Unit = "Euro", Symbol = "EUR", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "FET", Unit = "Foot", Symbol = "ft", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "FPS", Unit = "Feet Per Second", Symbol = "FPS", UnitTypeId = 91 },

					new UnitEntity(){ UnitCode = "GAL", Unit = "Gallon (US)", Symbol = "gal (US)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "GBP", Unit = "Pound", Symbol = "GBP", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "GID", Unit = "Gallon (Imp) Per Day", Symbol = "gal (Imp)/day", UnitTypeId = 94 },

					new UnitEntity(){ UnitCode = "GJU", Unit = "Gigajoule", Symbol = "GJ", UnitTypeId = 86 },

					new UnitEntity(){ UnitCode = "GLI", Unit = "Gallon (Imp)", Symbol = "gal (Imp)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "GPD", Unit = "Gallon (US) Per Day", Symbol = "gal (US)/day", UnitTypeId = 94 },

					new UnitEntity(){ UnitCode = "GPL", Unit = "Gram Per Liter", Symbol = "g/L", UnitTypeId = 93 },

					new UnitEntity(){ UnitCode = "GRM", Unit = "Gram", Symbol = "g", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "HEC", Unit = "Hectare", Symbol = "ha", UnitTypeId = 83 },

					new UnitEntity(){ UnitCode = "HOR", Unit = "Hour", Symbol = "h", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "INC", Unit = "Inch", Symbol = "in", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "INR", Unit = "Rupee", Symbol = "INR", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "JOU", Unit = "Joule", Symbol = "J", UnitTypeId = 86 },

					new UnitEntity(){ UnitCode = "KGM", Unit = "Kilogram", Symbol = "kg", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "KIL", Unit = "Kilometer", Symbol = "km", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "KMH", Unit = "Kilometer Per Hour", Symbol = "km/h", UnitTypeId = 91 },

					new UnitEntity(){ UnitCode = "KWH", Unit = "Kilowatt Hour", Symbol = "kWh", UnitTypeId = 86 },

					new UnitEntity(){ UnitCode = "LIT", Unit = "Liter", Symbol = "L", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "LPD", Unit = "Liter Per Day", Symbol = "L/day", UnitTypeId = 94 },

					new UnitEntity(){ UnitCode = "LPM", Unit = "Liter Per Minute", Symbol = "L/min", UnitTypeId = 94 },

					new UnitEntity(){ UnitCode = "MBT", Unit = "Million BTU", Symbol = "MMBtu", UnitTypeId = 86 },

					new UnitEntity(){ UnitCode = "MCF", Unit = "Thousand Cubic Feet", Symbol = "Mcf", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "MGM", Unit = "Milligram", Symbol = "mg", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "MIL", Unit = "Milliliter", Symbol = "mL", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "MIN", Unit = "Minute", Symbol = "min", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "MJU", Unit = "Megajoule", Symbol = "MJ", UnitTypeId = 86 },

					new UnitEntity(){ UnitCode = "MLE", Unit = "Mile", Symbol = "mi", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "MLM", Unit = "Millimeter", Symbol = "mm", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "MPC", Unit = "Milligram Per Cubic Meter", Symbol = "mg/m^3", UnitTypeId = 93 },

					new UnitEntity(){ UnitCode = "MPH", Unit = "Mile Per Hour", Symbol = "MPH", UnitTypeId = 91 },

					new UnitEntity(){ UnitCode = "MPL", Unit = "Milligram Per Liter", Symbol = "mg/L", UnitTypeId = 93 },

					new UnitEntity(){ UnitCode = "MPS", Unit = "Meters Per Second", Symbol = "MPS", UnitTypeId = 91 },

					new UnitEntity(){ UnitCode = "MRH", Unit = "Millirem Per Hour", Symbol = "mrem/h", UnitTypeId = 87 },

					new UnitEntity(){ UnitCode = "MSS", Unit = "Meter Per Second Squared", Symbol = "m/s^2", UnitTypeId = 96 },

					new UnitEntity(){ UnitCode = "MTH", Unit = "Month", Symbol = "mo", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "MTR", Unit = "Meter", Symbol = "m", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "MXN", Unit = "Peso", Symbol = "MXN", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "NUM", Unit = "Number", Symbol = "each", UnitTypeId = 88 },

					new UnitEntity(){ UnitCode = "OUN", Unit = "Ounce", Symbol = "oz", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "OUZ", Unit = "Ounce (US)", Symbol = "fl oz (US)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "OZI", Unit = "Ounce (Imp)", Symbol = "fl oz (Imp)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "PER", Unit = "Percent", Symbol = "%", UnitTypeId = 88 },

					new UnitEntity(){ UnitCode = "PIN", Unit = "Pint (US)", Symbol = "pt (US)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "PND", Unit = "Pound", Symbol = "lb", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "PPB", Unit = "Part Per Billion", Symbol = "ppb", UnitTypeId = 608 },

					new UnitEntity(){ UnitCode = "PPM", Unit = "Part Per Million", Symbol = "ppm", UnitTypeId = 608 },

					new UnitEntity(){ UnitCode = "PTI", Unit = "Pint (Imp)", Symbol = "pt (Imp)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "QRT", Unit = "Quart (US)", Symbol = "qt (US)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "QTI", Unit = "Quart (Imp)", Symbol = "qt (Imp)", UnitTypeId = 92 },

					new UnitEntity(){ UnitCode = "SEC", Unit = "Second", Symbol = "s", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "SQF", Unit = "Square Foot", Symbol = "sq ft", UnitTypeId = 83 },

					new UnitEntity(){ UnitCode = "SQM", Unit = "Square Meter", Symbol = "m^2", UnitTypeId = 83 },

					new UnitEntity(){ UnitCode = "TNE", Unit = "Tonne", Symbol = "t", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "TON", Unit = "Ton", Symbol = "tn", UnitTypeId = 95 },

					new UnitEntity(){ UnitCode = "USD", Unit = "Dollar", Symbol = "USD", UnitTypeId = 84 },

					new UnitEntity(){ UnitCode = "WEK", Unit = "Week", Symbol = "wk", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "YER", Unit = "Year", Symbol = "y", UnitTypeId = 90 },

					new UnitEntity(){ UnitCode = "YRD", Unit = "Yard", Symbol = "yd", UnitTypeId = 85 },

					new UnitEntity(){ UnitCode = "ZAR", Unit = "Rand", Symbol = "ZAR", UnitTypeId = 84 }
				};

				// The array itself is returned typed as IEnumerable<UnitEntity>, so enumerating
				// this one result twice yields the same objects, unlike reading Default twice.
				return entities;
			}
		}
	}
}
