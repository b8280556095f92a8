/*
 * Variable provider whose value is the current local date and time.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Variables
{
	public class NowApplicationVariableProvider : DateTimeApplicationVariableProviderBase
	{
		protected override DateTime GetValue()
		{
			return DateTime.Now;
		}
	}
}
