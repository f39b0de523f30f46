// Stand-in for the Kongregate mobile SDK's MiniJSON namespace, which src imports and does not use.
namespace Kongregate.Mobile.MiniJSON
{
    internal class Placeholder
    {
    }
}
