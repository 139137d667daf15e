/*
 * Contract for an editor of a trend source binding: identity and title, binding and context, hint
 * and help texts, validity flags, and saving or loading state through a configuration element.
 */
using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	interface ITrendSourceBindingEditor
	{
		Guid Id { get; }
		string Title { get; }
		ITrendSourceBinding Binding { get; set; }
		object Context { get; set; }

		string BindingHintPathDescription { get; }
		string HelpTopicId { get; }

		bool IsBinding { get; }
		bool IsValidContext { get; }

		event EventHandler HintPathDescriptionChanged;

		void SaveState();
		ConfigurationElementWithCachedProperties GetConfigurationElement();
		void LoadConfigurationElement(ConfigurationElementWithCachedProperties element);
	}
}
