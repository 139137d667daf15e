/*
 * Contract for collecting target objects, compressing them, resetting, and reporting count and
 * options.
 */
namespace Ralvatix.Tools.VerificationServices
{
	public interface ICompressionManager : IPropertiesContainer
	{
		void AddObjects(object[] targets);
		bool Compress();
		void Reset();

		int Count {get;}
		bool DoStorageCompression {get;}
	}
}
