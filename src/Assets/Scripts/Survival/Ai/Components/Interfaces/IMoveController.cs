namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Write-only InMove flag plus a parameterless CheckMoveActity call; no getter declared.
    /// </summary>
    public interface IMoveController
    {
        bool InMove { set; }

        void CheckMoveActity();
    }
}
