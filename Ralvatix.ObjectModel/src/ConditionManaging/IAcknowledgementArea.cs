/*
 * Named group of alarm conditions with a Guid id; GetConditionLocators resolves the area's
 * condition locators against the presentation passed in.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Security;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;

namespace Ralvatix.ObjectModel.ConditionManaging
{
  public interface IAcknowledgementArea
  {
    Guid ID { get; }
    string DisplayName { get; }
    IList< AlarmConditionLocator > GetConditionLocators( IPresentation ownerPresentation );
  }
}
