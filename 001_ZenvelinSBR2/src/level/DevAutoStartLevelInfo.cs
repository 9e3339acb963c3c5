namespace Zenvelin.SBR2
{
    /// <summary>
    /// Inspector data for starting a level directly from a spawn point during development; only
    /// the editor reads it, so outside the editor it carries nothing.
    /// </summary>
    [System.Serializable]
    public class DevAutoStartLevelInfo
    {
    }
}
