using System;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// Атрибут-метка для методов.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
  internal sealed class MethodAttribute : Attribute {
  }
}
