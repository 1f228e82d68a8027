/*
 * Contract for a view whose single member is a parameterless Initialize.
 */
using System.Windows;

namespace UINotifier.Interfaces
{
    public interface ITop
    {
        void Initialize();
    }
}
