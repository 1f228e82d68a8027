/*
 * Contract for a view whose only member is a parameterless Initialize.
 */
using System.Windows;

namespace UINotifier.Interfaces
{
    public interface ILicenseInfo
    {
        void Initialize();
    }
}
