using AdviceManagement.Models;

namespace AdviceManagement.Interfaces
{
    /// <summary>
    /// Contract for queuing advice, persisting it and showing what was recent.
    /// </summary>
    public interface IAdviceManager
    {
        void QueueAdvice(ParamAdvice pAdvice);
        void SaveAdvice();
        void DisplayRecentAdvice();
    }
}
