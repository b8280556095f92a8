/*
 * Variable provider whose value is today's local date at midnight.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Variables
{
	public class TodayApplicationVariableProvider : DateTimeApplicationVariableProviderBase
	{
		protected override DateTime GetValue()
		{
			return DateTime.Today;
		}
	}
}
