// Stands in for ClockStone AudioToolkit's namespace: StartUpMustHave imports `AudioToolkit` and uses
// nothing from it, but a namespace only exists in another assembly through a type declared in it.
namespace AudioToolkit
{
    internal static class Namespace
    {
    }
}
