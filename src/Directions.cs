using UnityEngine;

public enum Directions
{
    REST = 0, // staying still
    TOWARD = 1, // moving forward
    /// <summary>
    /// Cast to int, the values give the sign of the movement: -1, 0 or 1.
    /// </summary>
    AWAY = -1 // moving backward
}
