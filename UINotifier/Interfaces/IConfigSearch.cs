/*
 * Contract for a view exposing just a parameterless Initialize call.
 */
using System.Windows;

namespace UINotifier.Interfaces
{
    public interface IConfigSearch
    {
        void Initialize();
    }
}
