/*
 * Contract for a view with one member, a parameterless Initialize.
 */
namespace UINotifier.Interfaces
{
    public interface IKeyMap
    {
        void Initialize();
    }
}
