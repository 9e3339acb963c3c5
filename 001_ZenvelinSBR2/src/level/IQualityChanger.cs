namespace Zenvelin.SBR2
{
    /// <summary>
    /// Script that adapts itself to a graphics quality level (see QualityChanger).
    /// </summary>
    public interface IQualityChanger
    {
        void ChangeQualityLevel(int newQualityLevel);
    }
}
