/*
 * Progress reporting: Start with a step count, Progress for each named step, then Stop.
 */
namespace Ralvatix.Tools
{
    public interface IOperationProgressCallback
    {
        void Start(int steps);
        void Progress(string name);
        void Stop();
    }
}
