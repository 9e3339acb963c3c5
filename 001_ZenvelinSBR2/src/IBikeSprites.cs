/// <summary>
/// Selects which vehicle's sprites are shown and which of three states.
/// </summary>
public interface IBikeSprites
{
    /// <param name="bikeNr">Vehicle unique id.</param>
    void BikeNr(int bikeNr);
    void Normal();
    void PoppedFront();
    void PoppedBack();
}
