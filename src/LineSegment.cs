/*
 * Holds an ordered list of points plus a start colour and an end colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineSegment {
    public List<Vector3> nodes = new List<Vector3>();
    public Color startColor, endColor;
}
