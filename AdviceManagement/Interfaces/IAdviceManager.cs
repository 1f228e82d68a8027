using AdviceManagement.Models;

namespace AdviceManagement.Interfaces
{
    /// <summary>
    /// Contract for queuing advice.
    /// </summary>
    public interface IAdviceManager
    {
        void QueueAdvice(ParamAdvice pAdvice);
    }
}
