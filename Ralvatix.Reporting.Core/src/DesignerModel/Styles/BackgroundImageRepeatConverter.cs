/*
 * Tells the base enum property converter which enumeration to convert and that the Repeat member's
 * name is the default value.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using System;
using Ralvatix.Reporting.Core.DesignerModel.Utils;

internal class BackgroundImageRepeatConverter : EnumPropertiesConverter
{
	protected override Type EnumType { get { return typeof(BackgroundImageRepeatEnum); } }

	protected override string DefaultValue { get { return BackgroundImageRepeatEnum.Repeat.ToString(); } }
}
