/*
 * Queues a pull of one stored record, described by entity name, identifier and an optional
 * version. The constructor packs these into Parameters, and GenerateParameters joins them with
 * commas through the shared converter. The converter's GetParameters reads that text back,
 * treating a brace-wrapped section as the identifier so it can hold commas.
 */
using System;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
	/// <summary>
	/// Pulls a StaticRecordEntity.
	/// </summary>
	public class PullRecordCommand : BaseCommand<PullRecordCommand.Parameters>
	{
		#region ICommand

		public const string COMMAND_KEY = CommandTypes.PullRecordCommand;

		public override string CommandType => "PullRecordCommand";

		#endregion

		public PullRecordCommand(string entityName, string syncInformation, int? version)
		{
			CommandParameters = new Parameters
			{
				EntityName = entityName,
				EntityIdentifier = syncInformation,
				Version = version
			};
		}

		/// <summary>
		/// A null Version joins as an empty field, so ("Incident", "abc", null) becomes
		/// "Incident,abc,". That text parses back with Version left null.
		/// </summary>
		protected override string GenerateParameters()
		{
			return Parameters.Converter.GetParametersString(CommandParameters);
		}

		public class Parameters
		{
			/// <summary>
			/// Created on the first read of Converter and shared by all commands after that.
			/// </summary>
			private static ICommandParameterConverter<Parameters> instance;

			public string EntityName { get; set; }
            public string EntityIdentifier { get; set; }
            public int? Version { get; set; }
			
			public static ICommandParameterConverter<Parameters> Converter
			{
				get 
				{
					if(instance == null)
					{
						instance = new PullRecordCommandParametersConverter();
					}
					return instance;
				}
			}

			internal class PullRecordCommandParametersConverter : ICommandParameterConverter<Parameters>
			{
				string ICommandParameterConverter<Parameters>.GetParametersString(Parameters parameters)
				{
					return string.Join(",", parameters.EntityName, parameters.EntityIdentifier, parameters.Version);
				}
                Parameters ICommandParameterConverter<Parameters>.GetParameters(string parametersString)
                {
                    // Null or empty text yields null before any splitting.
                    if (string.IsNullOrEmpty(parametersString))
                    {
                        return null;
                    }

                    // Stays null unless the text splits into exactly three parts, so input of any
                    // other shape returns null.
                    Parameters outputParamter = null;

                    //get the {string} encapsulated by curly braces {}
                    string encapsed = null;

                    //if this contains a left curly...
                    if (parametersString.Contains("{"))
                    {
                        //...and a right curly...
                        if (parametersString.Contains("}"))
                        {
                            //...get everything between the two, including the curlies
                            encapsed = parametersString.Substring(parametersString.IndexOf('{'), parametersString.LastIndexOf('}') - parametersString.IndexOf('{') + 1);

                            //remove it from the original parameters
                            parametersString = parametersString.Strip(encapsed);
                        }
                    }
                    
                    //split the parameters based on the coma
                    var parameters = parametersString?.Split(',');

                    //now the length should be 3... but if it's something else, the wrong parameter type was passed in
                    if (parameters != null && parameters.Length == 3)
                    {
                        outputParamter = new Parameters();
                        outputParamter.EntityName = parameters[0];
                        // The braces are kept in the identifier: for "Incident,{a,b},3" the
                        // identifier is "{a,b}". The text left after removing that section must
                        // still split into three parts.
                        outputParamter.EntityIdentifier = encapsed ?? parameters[1];

                        //if the identifier is empty, something is wrong...
                        if (string.IsNullOrEmpty(outputParamter.EntityIdentifier))
                        {
                            // An empty identifier, such as from "Incident,,3" with no braces,
                            // rejects the whole string.
                            return null;
                        }
                        var intValue = 0;
                        // A third part that is not an integer leaves Version null rather than
                        // failing, as with "Incident,abc," or "Incident,abc,x".
                        if (int.TryParse(parameters[2], out intValue))
                        {
                            outputParamter.Version = intValue;
                        }
                    }
                    return outputParamter;
                }
			}
		}
	}
}
