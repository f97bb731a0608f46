using UnityEngine;

// color blind types
public enum CBType
{
    Normal,
    Protanopia,
    Protanomaly,
    Deuteranopia,
    Deuteranomaly,
    Tritanopia,
    Tritanomaly,
    Achromatopsia,
    Achromatomaly,
    /// <summary>
    /// Must stay last. Its value is the count of real types and is used as the wrap bound.
    /// </summary>
    Length
}

// color blind modes from colorblindfilter script
public enum ColorBlindMode
{
    Normal,
    Protanopia,
    Protanomaly,
    Deuteranopia,
    Deuteranomaly,
    Tritanopia,
    Tritanomaly,
    Achromatopsia,
    Achromatomaly,
    /// <summary>
    /// Must stay last because it serves as the mode count for wrapping.
    /// </summary>
    SizeOfColorBlindMode
}
