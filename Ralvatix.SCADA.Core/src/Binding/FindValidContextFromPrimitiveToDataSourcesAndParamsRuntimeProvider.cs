/*
 * Climbs the primitive parent chain, starting with the given primitive itself. It returns the
 * first primitive that implements IDataSourcesAndParametersRuntimeProvider. If it reaches a
 * primitive with no parent without finding one, it returns null.
 */
using Ralvatix.Tools;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.SCADA.Core.Binding
{
    internal sealed class FindValidContextFromPrimitiveToDataSourcesAndParamsRuntimeProvider : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            Primitive item = (Primitive)locatorOwner;

            while (true)
            {
                if (item is IDataSourcesAndParametersRuntimeProvider)
                    return item;

                Primitive newItem = item.Parent;

                if (newItem == null)
                    return null;

                item = newItem;
            }
        }
    }
}
