/*
 * Contract for a view whose single member is a parameterless Initialize.
 */
namespace UINotifier.Interfaces
{
    public interface IDev
    {
        void Initialize();
    }
}
