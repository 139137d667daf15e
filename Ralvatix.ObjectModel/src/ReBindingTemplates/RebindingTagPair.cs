using System.ComponentModel;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
    /// <summary>
    /// Пара тегов, использующаяся в шаблоне для
    /// замены тегов (перепривязки).
    /// </summary>
    [ImmutableObject(true)]
	public class RebindingTagPair
	{
		readonly TagDescriptor _sourceTag;
        readonly TagDescriptor _destinationTag;

        public override int GetHashCode()
        {
            return Source.GetHashCode() ^ (Destination == null ? 0 : Destination.GetHashCode());
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        public RebindingTagPair(TagDescriptor source, TagDescriptor destination)
	    {
            Constraints.ParameterNotNull(source, "source");
            _sourceTag = source;
            _destinationTag = destination;
		}
        /// <summary>
        /// Источник замены.
        /// </summary>
        public TagDescriptor Source
		{
            get { return _sourceTag; }
		}
        /// <summary>
        /// На что менять.
        /// </summary>
        public TagDescriptor Destination
		{
            get { return _destinationTag; }
		}
	}
}
