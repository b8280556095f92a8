using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrineVan.Mobile.Hub.DataAccess
{
	/// <summary>
	/// Provides forward-only, read-only access to CSV data read from a stream.
	/// </summary>
	public sealed class CsvReader : IEnumerable<string[]>
	{
		#region Public Types
		
		/// <summary>
		/// Exception thrown when a parsing error occurs while attempting to parse data
		/// </summary>
		public class CsvParseException : Exception
		{
			public CsvParseException()
				: base()
			{

			}

			public CsvParseException(string message)
				: base(message)
			{

			}
		}

		#endregion

		#region Private Fields
		
		/// <summary>
		/// GetEnumerator wraps this stream in a StreamReader and disposes it, so the stream is
		/// closed after one enumeration.
		/// </summary>
		private Stream contentStream;
		private int? expectedFields;

		private const int BLOCKSIZE = 4096;
		private const char COMMA = ',';
		private const char DQUOTE = '"';
		private const char CR = '\r';
		private const char LF = '\n';

		#endregion

		#region Public Properties
		
		/// <summary>
		/// Gets or sets a value indicating if the first row of data is header text
		/// </summary>
		public bool IncludesHeader { get; set; }

		/// <summary>
		/// Gets or sets a value indicating is a lone double-quote character is
		/// allowed in a non-escaped field (i.e. the field does not start with a double-quote character).
		/// RFC4180 states that this is prohibited, however accepting these double-quotes
		/// is sometimes useful.
		/// </summary>
		public bool AllowDoubleQuoteInUnescapedField { get; set; }

		#endregion

		#region Constructors
		
		public CsvReader(Stream stream)
			: this(stream, null)
		{

		}

		public CsvReader(Stream stream, int expectedFields)
			: this(stream, (int?)expectedFields)
		{

		}

		private CsvReader(Stream stream, int? expectedFields)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			// When a field count is given it must be positive. Otherwise the first record sets it.
			if (expectedFields.HasValue && expectedFields.Value <= 0)
			{
				throw new ArgumentOutOfRangeException("expectedFields");
			}

			contentStream = stream;
			this.expectedFields = expectedFields;
		}

		#endregion

		#region Public Methods

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Read and parse CSV data from the input stream
		/// </summary>
		public IEnumerator<string[]> GetEnumerator()
		{
			// Buffer for reading data
			var blockData = new char[BLOCKSIZE];

			// lastChar carries across blocks, so CR LF pairs and "" escapes split at a block
			// boundary are still recognised.
			char lastChar = '\0';
			char c = '\0';

			using (var reader = new StreamReader(contentStream))
			{
				// Number of fields expected (per record).
				// This cc be null if no expected number we set,
				// in which case we use the first record as our expectation
				int? numFields = expectedFields;

				// Storage for the current record/field
				var record = new List<string>();
				var field = new StringBuilder();

				// Keep track of CSV special cases
				bool fieldIsEscaped = false;

				// Record number for header exclusion check
				int recordNumber = 0;

				while (!reader.EndOfStream)
				{

					// Read a block of data from the stream and loop through
					// each characrer until we reach the end of the loaded data
					int blockLength = reader.Read(blockData, 0, BLOCKSIZE);
					for (int i = 0; i < blockLength; i++)
					{
						c = blockData[i];

						if (!fieldIsEscaped)
						{
							// Unescaped data

							if (c == COMMA)
							{
								// When we hit a comma, that makrks the end of 
								// the curren fiels, so add the current contents
								// to the record and reset the field content
								record.Add(field.ToString());
								field.Length = 0;
							}
							else if (c == DQUOTE)
							{
								// A quote opens an escaped field only as the first character. c is
								// cleared so the opening quote is not taken as half of a "" pair.
								if (field.Length == 0)
								{
									// If a dobule quote is first in the field,
									// then this marks the beginning of an escaped field
									fieldIsEscaped = true;
									c = '\0';
								}
								else
								{
									// We encountered a retained double quote
									// embedded in the data. RFC4180 says this
									// is illegal, but we permit it when allowed
									if (!this.AllowDoubleQuoteInUnescapedField)
									{
										throw new CsvParseException("Fields containing double-quotes should be enclosed in double-quotes");
									}

									field.Append(DQUOTE);
								}
							}
							else if (c == CR || c == LF)
							{
								// If the character preceding was not CR or LF,
								// then we reached the end of the record;
								// otherwise the CR LF was just part of a CR LF
								// pair and we ignore it
								if (lastChar != CR && lastChar != LF)
								{
									// Reached the end of the record with no CR/LF pair
									record.Add(field.ToString());
									field.Length = 0;

									// Ensure the record has the correct number of fields
									if (!numFields.HasValue)
									{
										// Lazy load number of fields
										numFields = record.Count;
									}
									else if (record.Count != numFields.Value)
									{
										// If the record has an excess or missing number 
										// of fields, stop parsing and throw an exception
										ThrowRecordLengthMismatchException(numFields.Value, record.Count);
									}

									// If not header or this is not the first record, the stored record
									if (!IncludesHeader || recordNumber != 0)
									{
										yield return record.ToArray();
									}
									record.Clear();
									recordNumber++;
								}
							}
							else
							{
								field.Append(c);
							}
						}
						else
						{
							// Escaped data

							// If we hit a dobule quote with the last character also a double
							// quote, that is an escaped double quote - add the character
							// and ignore the current character (effectivem skipping it)
							if (lastChar == DQUOTE && c == DQUOTE)
							{
								field.Append(c);
								c = '\0';
							}
							else if (lastChar == DQUOTE && c != DQUOTE)
							{
								// If the last character was a doublquote and this one
								// is not a double quote, this means the data is rolling
								// out of escaped mode
								fieldIsEscaped = false;

								// Set the block counter back one so those two characters
								// are reparsed in unescaped mode 
								i--;

								//Back interrupt character processing
								c = lastChar;
							}
							else if (c != DQUOTE)
							{
								// Actual data
								field.Append(c);
							}

						}

						// Save the last character
						lastChar = c;
					}
				}

				// At end of input an escaped field is accepted only if the last character read was
				// its closing quote.
				if (fieldIsEscaped && c != DQUOTE)
				{
					// Check if the data is malformed by the last character is hot
					// the end of an escaped data block and throw an exception if so

					// We get here of the current line is missing the closing dobule quote
					throw new CsvParseException();
				}

				// This flushes data with no trailing newline. fieldIsEscaped keeps a final "" as
				// one empty field.
				if (field.Length > 0 || record.Count > 0 || fieldIsEscaped)
				{
					// If no CR/LF ever appears, the data content may still be in the storage
					// if so, add it to the record
					record.Add(field.ToString());
				}

				// A final record gets the same count check. It is not checked if it was the only
				// record and no count was given.
				if (record.Count > 0)
				{
					// If any fields are still in the storage, output it as a record
					if (numFields.HasValue && record.Count != numFields.Value)
					{
						ThrowRecordLengthMismatchException(numFields.Value, record.Count);
					}

					// Input holding only a header yields no records.
					if (!IncludesHeader || recordNumber != 0)
					{
						yield return record.ToArray();
					}
				}
			}
		}

		#endregion

		#region Private Methods
		
		private static void ThrowRecordLengthMismatchException(int expected, int actual)
		{
			throw new CsvParseException(string.Format("Expected {0} fields but record contains {1}", expected, actual));
		}

		#endregion
	}
}
