/*
 * Maps a parameter descriptor to its owning Presentation, or null when the input is null or the
 * owner is not a Presentation; other input types fail the cast.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.Binding
{
    internal sealed class FindValidContextFromParameterDescriptorToPresentationStrategy : IObjectProvider
    {
        #region IObjectProvider Members

        public object GetObject(object locatorOwner)
        {
            if (locatorOwner == null)
                return null;

            var descriptor = (IParameterDescriptor)locatorOwner;
            return descriptor.Owner as PresentationManaging.Presentation;
        }

        #endregion
    }
}
