using Zenject;

namespace Installers
{
    // Fired by GameTimer with the id of a timer that has run out.
    public class EndGameTimer : Signal<int, EndGameTimer>
    {
    }
}
