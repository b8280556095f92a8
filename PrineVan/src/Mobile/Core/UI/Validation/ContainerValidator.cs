using System.Collections.Generic;
using System.Linq;

using PrineVan.Mobile.Core.UI.Container;
using MessageProvider = PrineVan.Mobile.Core.UI.Validation.ContainerValidator.MessageBuilder;

namespace PrineVan.Mobile.Core.UI.Validation
{
	/// <summary>
	/// This is a utility class that will take all entered IValueProviders and construct the
	/// a dictionary of error messages that correspond to the closest-found IRootNamingContainer (root) to each
	/// cooresponding IValueProvider (item). Using this information it can then return the appropriate message
	/// for each root that can be displayed on a validation error or page.
	/// </summary>
	public class ContainerValidator
	{
		/// <summary>
		/// Created lazily without locking, so the shared instance assumes access from a single
		/// thread.
		/// </summary>
		private static ContainerValidator instance;
		private MessageProvider ErrorMessageProvider;
		/// <summary>
		/// False by default, so highlighting stays off until SetNeedsHighlighting(true) is called.
		/// </summary>
		private bool NeedsHighlighting;
		
		/// <summary>
		/// An instance of the container validator
		/// </summary>
		public static ContainerValidator Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ContainerValidator();
				}
				return instance;
			}
		}

		/// <summary>
		/// The default constructor
		/// </summary>
		public ContainerValidator()
		{
			ErrorMessageProvider = new MessageProvider();
		}
		/// <summary>
		/// Retrieves the constructed error messages
		/// </summary>
		/// <returns>A dictionary of root titles and their elements' error strings</returns>
		public IDictionary<string, IEnumerable<string>> GetValidationMessages()
		{
			return ErrorMessageProvider.GetMessages();
		}

		/// <summary>
		/// Resets the validator
		/// </summary>
		/// <returns>Itself for easier chaining</returns>
		public ContainerValidator Initialize()
		{
			// Replacing the builder discards every registered invalid container.
			ErrorMessageProvider = new MessageProvider();
			return this;
		}
		/// <summary>
		/// Sets whether validation failures need to be highlighted
		/// </summary>
		/// <param name="needsHighlighting"></param>
		/// <returns>Itself for easier chaining</returns>
		public ContainerValidator SetNeedsHighlighting(bool needsHighlighting)
		{
			NeedsHighlighting = needsHighlighting;
			return this;
		}

		/// <summary>
		/// Validates a presumed IValueProvider and determines if it is valid
		/// </summary>
		/// <param name="control">An item potentially holding a value</param>
		/// <returns>Whether the item is valid by whatever metric it uses</returns>
		public bool Validate(IValueProvider control)
		{
			IEnumerable<string> errors = new List<string>();
			var valid = control.Validate();
			// Both lookups start at the control itself, so a control that is its own naming
			// container finds itself.
			INamingContainer namingContainer = FindClosestNamingContainer(control);
			IRootNamingContainer rootNamingContainer = FindClosestRootNamingContainer(namingContainer);
			if (valid == false)
			{
				// The titles gathered here are not used further; messages come from the registered
				// containers.
				errors = namingContainer != null ? namingContainer.GetContainerTitle() : errors;
					UpdateValidationUI(control);
				
				// A null naming container is still registered, and GetMessages skips null entries.
				ErrorMessageProvider.RegisterContainer(rootNamingContainer, namingContainer);
				return valid;
			}
			UpdateValidationUI(control,false);
			// A passing control removes its whole naming container, even if another control in it
			// is still invalid.
			ErrorMessageProvider.DeregisterContainer(rootNamingContainer, namingContainer);
			return valid;
		}

		/// <summary>
		/// Adds a container onto the error messges if the container itself is found to be invalid. Most
		/// useful for the case of checklists who do not enumerate each item in the list and require
		/// manual invalidation, though it can be useful in other situations for small control
		/// modifications.
		/// </summary>
		/// <param name="container">Any IContainerControl</param>
		/// <param name="namingContainer"></param>
		public void RegisterInvalidContainer(IContainerControl container, INamingContainer namingContainer)
		{
			IRootNamingContainer rootContainer = FindClosestRootNamingContainer(container);
			ErrorMessageProvider.RegisterContainer(rootContainer, namingContainer);
		}

		/// <summary>
		/// Walks up through parents and returns the nearest root, or null when there is none.
		/// </summary>
		private IRootNamingContainer FindClosestRootNamingContainer(IContainerControl container)
		{
			for (IContainerControl current = container; current != null; current = current.Parent)
			{
				// break once it's found, starting at the top should suffice.
				if (current is IRootNamingContainer)
				{
					return (IRootNamingContainer)current;
				}
			}
			return null;
		}

		private INamingContainer FindClosestNamingContainer(IContainerControl container)
		{
			for (IContainerControl current = container; current != null; current = current.Parent)
			{
				// break once it's found, starting at the top should suffice.
				if (current is INamingContainer)
				{
					return (INamingContainer)current;
				}
			}
			return null;
		}
		private void UpdateValidationUI(IContainerControl control,bool showValidation = true)
		{
			// Applies the flag to the control and every ancestor that shows validation, so marking
			// a valid field clears its section's highlight too.
			while (control != null && NeedsHighlighting)
			{
				if (control is IShowValidation)
				{
					((IShowValidation)control).ShowValidation(showValidation);
				}
				control = control.Parent;
			}
		}

		internal class MessageBuilder
		{
			private IDictionary<IRootNamingContainer, IList<INamingContainer>> ValidatableContainers;
			private IList<INamingContainer> RootlessContainers;
			public MessageBuilder()
			{
				ValidatableContainers = new Dictionary<IRootNamingContainer, IList<INamingContainer>>();
				RootlessContainers = new List<INamingContainer>();
			}

			public void RegisterContainer(IRootNamingContainer rootContainer, INamingContainer container)
			{
				// Each root keeps one list of distinct naming containers.
				if (rootContainer != null && !ValidatableContainers.ContainsKey(rootContainer))
				{
					ValidatableContainers.Add(rootContainer, new List<INamingContainer> { container });
				}
				else if (rootContainer != null)
				{
					IList<INamingContainer> list = ValidatableContainers[rootContainer];
					if (!list.Contains(container))
					{
						list.Add(container);
					}
					ValidatableContainers[rootContainer] = list;
				}
				else
				{
					// Rootless containers are not checked for duplicates, so repeated failures add
					// repeated entries.
					RootlessContainers.Add(container);
				}
			}

			public void DeregisterContainer(IRootNamingContainer rootContainer, INamingContainer container)
			{
				if (rootContainer != null)
				{
					if (ValidatableContainers.ContainsKey(rootContainer))
					{
						IList<INamingContainer> list = ValidatableContainers[rootContainer];
						if (list.Contains(container))
						{
							list.Remove(container);
						}
						// Drops a root with no containers left so it produces no message heading.
						if (ValidatableContainers[rootContainer].Count() == 0)
						{
							ValidatableContainers.Remove(rootContainer);
						}
					}
				}
				else
				{
					// Removes only one occurrence, so duplicates added earlier stay.
					RootlessContainers.Remove(container);
				}
			}

			internal IDictionary<string, IEnumerable<string>> GetMessages()
			{
				var messages = new Dictionary<string, IEnumerable<string>>();
				foreach (var item in ValidatableContainers)
				{
					// Two roots with the same title make Add throw, since titles are the
					// dictionary keys.
					messages.Add(item.Key.RootTitle, ConvertContainerListToStrings(item.Value));
				}

				if (RootlessContainers.Count > 0)
				{
					// Rootless messages are grouped under the empty-string key.
					messages.Add(string.Empty, ConvertContainerListToStrings(RootlessContainers));
				}
				return messages;
			}

			private IEnumerable<string> ConvertContainerListToStrings(IEnumerable<INamingContainer> containerList)
			{
				List<string> messages = new List<string>();
				foreach (INamingContainer item in containerList)
				{
					if (item != null)
					{
						messages.AddRange(item.GetContainerTitle());
					}
				}
				return messages;
			}
		}
	}
}
