using Construct.Model;
using Zenject;

namespace Installers
{
    // Asks the builder to remove a construction (the Builder listens with RemoveObject).
    public class ConstructionDestroy : Signal<ConstructionInstance, ConstructionDestroy>
    {
    }
}
