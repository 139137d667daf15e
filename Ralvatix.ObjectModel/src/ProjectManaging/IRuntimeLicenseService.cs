/*
 * Checks registration info passed by ref, so the callee may replace the array.
 */
namespace Ralvatix.ObjectModel.ProjectManaging
{
  public interface IRuntimeLicenseService
  {
    void CheckRegInfo( ref byte[] regInfo );
  }
}
