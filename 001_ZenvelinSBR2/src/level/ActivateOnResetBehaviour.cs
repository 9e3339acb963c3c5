namespace Zenvelin.SBR2
{
    /// <summary>
    /// What a level object's reset does to its active state (see PickupInLevel.ActivateOnReset).
    /// </summary>
    public enum ActivateOnResetBehaviour
    {
        DoNothing,
        RetainCurrentState,
        ForceEnable,
        ForceDisable
    }
}
