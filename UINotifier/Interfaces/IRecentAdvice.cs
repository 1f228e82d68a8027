/*
 * Contract for a view offering only a parameterless Initialize method.
 */
using System.Windows;

namespace UINotifier.Interfaces
{
    public interface IRecentAdvice
    {
        void Initialize();
    }
}
