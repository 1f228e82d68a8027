/*
 * Contract for a type whose only member is a parameterless Initialize.
 */
namespace UINotifier.Interfaces
{
    public interface IPackIconKindList
    {
        void Initialize();
    }
}
