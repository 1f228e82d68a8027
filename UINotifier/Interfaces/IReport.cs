/*
 * Contract for a view with one member, a parameterless Initialize.
 */
using System.Windows;

namespace UINotifier.Interfaces
{
    public interface IReport
    {
        void Initialize();
    }
}
