/*
 * Exposes one get-only MapDictionary property, the service's only member.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Services
{
    public interface IViewPresenterMapService
    {
        MapDictionary ViewPresenterMap { get;  }
    }
}
