using Zenject;

namespace Dublons.Signals
{
    /// <summary>
    /// Add dublons
    /// </summary>
    public class Add : Signal<int, string, Add>
    {
    }
}
