/*
 * Verification rule for a ComplexDataSource2Descriptor. It tries to resolve every non-null locator
 * in every column against the descriptor's owner, and adds one trouble per locator that resolves
 * to nothing. Each trouble's details name the data source and that locator's saved hint path.
 */
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.VerificationServices;

namespace Ralvatix.ObjectModel.DataSources.VerificationServices
{
    internal class ComplexDataSourceDescriptorShouldBeValidRule : Rule
    {
        protected override void Check( object target, TroubleGroup group )
        {
            Constraints.CheckNotNull( target, "target" );
            Constraints.CheckNotNull( group, "group" );

            ComplexDataSource2Descriptor descriptor = ( ComplexDataSource2Descriptor )target;
            foreach ( ColumnSettings column in descriptor.Columns )
            {
                foreach ( var locator in column.Locators )
                {
                    // Empty locator slots are skipped, since at runtime they simply produce null
                    // cells.
                    if ( ( locator != null ) && ( locator.Find( descriptor.Owner ) == null ) )
                    {
                        group.Troubles.Add( new DataSourceDescriptorTrouble(
                            Strings.Trouble_DataSourceDescriptorLocator,
                            Strings.Trouble_DataSourceDescriptorLocator_desc,
                            StringUtilities.Format(
                            Strings.Trouble_DataSourceDescriptorLocator_details,
                            descriptor.Name,
                            locator.SavedHintPath ), descriptor.Owner as IProjectItemBoundObject ) );
                    }
                }
            }
        }
    }
}
