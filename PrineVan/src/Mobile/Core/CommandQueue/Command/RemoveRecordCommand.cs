/*
 * Queues removal of one record by its integer id: the constructor wraps the id in Parameters,
 * GenerateParameters turns it into text through the shared converter, and the converter's
 * GetParameters turns that text back into Parameters. The stored form is just the decimal id, so
 * the round trip is lossless for any int value.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    /// <summary>
    /// Removes a record by id, and duplicate removals are allowed.
    /// </summary>
    public class RemoveRecordCommand : BaseCommand<RemoveRecordCommand.Parameters>
    {
        public override bool AllowDuplicates
        {
            get { return true; }
        }

        public const string COMMAND_KEY = CommandTypes.RemoveRecordCommand;

        public override string CommandType => "RemoveRecordCommand";
        
        public RemoveRecordCommand (int recordId)
        {
            CommandParameters = new Parameters()
            {
                RecordIdentifier = recordId
            };
        }

        protected override string GenerateParameters()
        {
           return Parameters.Converter.GetParametersString(CommandParameters);
        }

        

        public class Parameters
        {

            /// <summary>
            /// Created on the first read of Converter and then shared by every Parameters instance.
            /// </summary>
            private static ICommandParameterConverter<Parameters> instance;
            public int RecordIdentifier { get; set; }

            public static ICommandParameterConverter<Parameters> Converter
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new RemoveRecordCommandParametersConverter();
                    }
                    return instance;
                }
            }


            private class RemoveRecordCommandParametersConverter : ICommandParameterConverter<Parameters>
            {
                string ICommandParameterConverter<Parameters>.GetParametersString(Parameters parameters)
                {
                    // For example, a RecordIdentifier of 42 becomes "42", which GetParameters
                    // reads back as 42.
                    return parameters.RecordIdentifier.ToString();
                }

                Parameters ICommandParameterConverter<Parameters>.GetParameters(string parametersString)
                {
                    // The parameter string must be a bare integer, for example "42".
                    Parameters outputParamter = new Parameters();
                    var intValue = 0;

                    // A null, empty or non-numeric string returns null, because TryParse fails on
                    // all of them.
                    if (int.TryParse(parametersString, out intValue))
                    {
                        outputParamter.RecordIdentifier = intValue;
                    }
                    else
                    {
                        // Returning null instead of the prepared object keeps a bad string from
                        // turning into a removal of record 0, which is the default
                        // RecordIdentifier.
                        return null;
                    }

                    return outputParamter;
                }
            }
        }

        
       
    }
}
