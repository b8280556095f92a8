/*
 * Queues the creation of a checklist together with its root checklist. Both IDs are stored as a
 * comma-joined parameter string and parsed back through a shared converter.
 */
namespace PrineVan.Mobile.Core.CommandQueue.Command
{
	public class NewChecklistCommand : BaseCommand<NewChecklistCommand.Parameters>
	{
		#region ICommand

		public override string CommandType => "NewChecklistCommand";

		#endregion

		public NewChecklistCommand(int checklistId, int rootChecklistId)
		{
			CommandParameters = new Parameters
			{
				ChecklistId = checklistId,
                RootChecklistId = rootChecklistId
			};
		}

		protected override string GenerateParameters()
		{
			// For checklist 12 under root 5, the result is "12,5".
			return Parameters.Converter.GetParametersString(CommandParameters);
		}

		public class Parameters
		{
			/// <summary>
			/// Created on the first read of Converter and reused after that.
			/// </summary>
			private static ICommandParameterConverter<Parameters> instance;
            public int ChecklistId { get; set; }
            public int RootChecklistId { get; set; }

            public static ICommandParameterConverter<Parameters> Converter
			{
				get
				{
					if (instance == null)
					{
						instance = new GetMyChecklistCommandParametersConverter();
					}
					return instance;
				}
			}

			private class GetMyChecklistCommandParametersConverter : ICommandParameterConverter<Parameters>
			{
				string ICommandParameterConverter<Parameters>.GetParametersString(Parameters parameters)
				{
					return string.Join(",", parameters.ChecklistId, parameters.RootChecklistId);
				}
				/// <summary>
				/// Gives null for null input or for any count of parts other than two. It also
				/// gives null when either part is not an integer. "12,5" gives ChecklistId 12 and
				/// RootChecklistId 5, while "12,x" gives null.
				/// </summary>
				Parameters ICommandParameterConverter<Parameters>.GetParameters(string parametersString)
				{
					Parameters outputParamter = null;
					var parameters = parametersString?.Split(',');
					
					// A single ID such as "12" splits into one part and so yields null.
					if (parameters != null && parameters.Length == 2)
					{
						outputParamter = new Parameters();
					    var intValue = 0;

					    if (int.TryParse(parameters[0], out intValue))
					    {
					        outputParamter.ChecklistId = intValue;
					    }
					    else
					    {
					        return null;
					    }

                            if (int.TryParse(parameters[1], out intValue))
                            {
                                outputParamter.RootChecklistId = intValue;
                            }
                            else
                            {
                                return null;
                            }
					    
					}
					return outputParamter;
				}
			}
		}
	}
}
