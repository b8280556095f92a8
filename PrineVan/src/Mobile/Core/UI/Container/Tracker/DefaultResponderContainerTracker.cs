/*
 * Chains responders inside a responder container. Meeting such a container while idle starts
 * tracking, each later responder is subscribed to the previous one's OnResponded so it responds in
 * turn, and reporting that container finished clears all state.
 */
namespace PrineVan.Mobile.Core.UI.Container.Tracker
{
	/// <summary>
	/// Default implementation for Container.Tracker.IResponderContainerTracker
	/// </summary>
	internal class DefaultResponderContainerTracker : IContainerTracker<IContainerControl>
	{
		private bool hasStarted;
		private IContainerControl responderContainer;
		private IResponder lastResponder;

		void IContainerTracker<IContainerControl>.TrackContainer(IContainerControl container)
		{
			// A responder container met while tracking does not restart tracking; it is chained
			// only if it is also a responder.
			if (container is IResponderContainer && IsReady())
			{
				StartTracking(container);
			}
			else if (container is IResponder && HasStarted())
			{
				var responder = (IResponder)container;
				// Subscribe before TrackCurrent so the new responder links to the previous one;
				// the first responder has no predecessor.
				SetupResponderInternal(responder);
				TrackCurrent(responder);				
			} 
		}

		void IContainerTracker<IContainerControl>.ContainerTracked(IContainerControl container)
		{
			if (container == responderContainer)
			{
				StopTracking();
			}
		}

		protected virtual void SetupResponderInternal(IResponder responder)
		{
			if (lastResponder != null)
			{
				lastResponder.OnResponded += delegate {
					responder.Respond();
				};
			}
		}

		protected void StartTracking(IContainerControl container)
		{
			responderContainer = container;
			hasStarted = true;
		}

		protected void TrackCurrent(IResponder responder)
		{
			lastResponder = responder;
		}

		protected bool IsReady()
		{
			return hasStarted == false;
		}

		protected bool HasStarted()
		{
			return (hasStarted == true);
		}

		protected void StopTracking()
		{
			responderContainer = null;
			lastResponder = null;
			hasStarted = false;
		}
	}
}
