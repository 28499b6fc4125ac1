namespace Survival.Controllers
{
    // Bound by SurvivalInstaller; no game code asks it for anything yet.
    public class ResourcesManager
    {
    }
}
