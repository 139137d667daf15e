/*
 * Attribute binder contract exposing only a read-only Aperture value.
 */
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding
{
  public interface IAttributeBinder
  {
    double Aperture { get; }
  }
}
