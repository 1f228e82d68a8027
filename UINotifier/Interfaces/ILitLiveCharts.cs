/*
 * Contract for a view exposing only a parameterless Initialize call.
 */
namespace UINotifier.Interfaces
{
    public interface ILitLiveCharts
    {
        void Initialize();
    }
}
