/*
 * Three-member internal enum; None is value zero, the type's default.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	internal enum AddNewPenTemplate
	{
		None,
		ForObject,
		ForTag
	}
}
