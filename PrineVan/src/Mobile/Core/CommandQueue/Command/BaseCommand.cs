using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    /// <summary>
    /// Duplicates are matched by command type and the generated parameter string, so
    /// GenerateParameters must give the same text for equal parameters.
    /// </summary>
    public abstract class BaseCommand<TParameters> : ICommand, IDuplicateHandler<IRegisteredCommand>
    {
        #region Abstract Properties

        public abstract string CommandType { get; }

        protected abstract string GenerateParameters();

        #endregion

        #region Overridable Properties

        public virtual bool AllowDuplicates
        {
            get { return false; }
        }

        #endregion

        #region ICommand Implementation

        string ICommand.Parameters { get { return this.GenerateParameters(); } }

        #endregion

        #region Properties

        protected TParameters CommandParameters { get; set; }

        #endregion

        #region IDuplicateHandler Implementation

        public bool TryFindAllDuplicates(out IEnumerable<IRegisteredCommand> duplicates)
        {
            // We can determine duplicates by checking the command type
            var expressions = new List<IEntityPredicateExpression>();

            // The parameters are computed once into a local so the query compares against a fixed
            // value.
            string parameterString = (this as ICommand).Parameters;
            expressions.Add(new EntityPredicateExpression<CommandEntity>(c => c.CommandType == this.CommandType));
            expressions.Add(new EntityPredicateExpression<CommandEntity>(c => c.Parameters == parameterString));

            // When duplicates are allowed only pending entries count, so finished ones never block
            // a new registration.
            if (this.AllowDuplicates == true)
            {
                // Only show pending commands when duplicates are allowed
                int pendingState = (int)CommandState.Pending;
                expressions.Add(new EntityPredicateExpression<CommandEntity>(c => c.StateInt == pendingState));
            }

            // Add a sort to the duplicates as well so the first ones listed should be the ones that are executing
            duplicates = Repository.GetCollection<CommandEntity>(expressions, new EntitySortClause("CommandId"));

            // Return due to duplicates
            return duplicates.Count() > 0;
        }

        public bool CanReuseDuplicate(IRegisteredCommand duplicate)
        {
            // Determine if the command provided is pending, that it's any duplicates are pending
            CommandState duplicateState = duplicate.State;

            // Without duplicates allowed any state is reusable, including succeeded or failed
            // entries.
            return ((this.AllowDuplicates == true && duplicateState == CommandState.Pending) || this.AllowDuplicates == false);
        }

        public IRegisteredCommand Persist(Priority priority)
        {
            // Insert the command into the database and return it
            var command = new CommandEntity()
            {
                CommandType = this.CommandType,
                Parameters = (this as ICommand).Parameters,
                StateInt = (int)CommandState.Pending,
                PriorityInt = (int)priority
            };

            // The entity is saved here, so it is stored even before the registrar commits it
            // again.
            command.Save();

            return command;
        }

        #endregion
    }
}
