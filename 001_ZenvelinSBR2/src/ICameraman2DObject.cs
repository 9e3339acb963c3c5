using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interface for all objects which can be handled by the cameraman
/// </summary>
public interface ICameraman2DObject
{
    /// <summary>
    /// Usually returns gameObject.activeSelf but if the game is over we also
    /// want to retun false.
    /// </summary>
    /// <returns></returns>
    bool IsActive();

    /// <summary>
    /// Return the object's world position. Use transform.position for that.
    /// </summary>
    Vector3 GetWorldPosition();

    /// <summary>
    /// Fill the given array with the 3D positions to track for the camera. Use this to
    /// return multiple points off any 3D projection.
    /// </summary>
    /// <param name="positions"></param>
    void FillPositionsToTrackForCamera(List<Vector3> positions);

    /// <summary>
    /// Fill the given array with the 3D positions to try to include in the calculation for the camera. Use
    /// this to add additional known points of interest to the calculation (e.g. the next checkpoint).
    /// </summary>
    /// <param name="positions"></param>
    void FillPointsOfInterestForCamera(List<Vector3> positions);

    /// <summary>
    /// Return the velocity vector of the object. This will be used by the cameraman
    /// to determine how far the camera should pan into that direction to
    /// keep the player object in view.
    /// </summary>
    Vector2 GetVelocityVectorInWorld();

    /// <summary>
    /// Return the forward orientation of the object in world coordinates.
    /// </summary>
    /// <returns></returns>
    Vector2 GetForwardVectorInWorld();
}
