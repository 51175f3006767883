using UnityEngine;

public enum CustomQualityLevel { VeryLow, Low, Medium, High, VeryHigh }

/// <summary>
/// The quality the game runs at. Screenshots for sharing are taken only above Low.
/// </summary>
public static class QualityManager
{
    public static CustomQualityLevel currentQualityLevel = CustomQualityLevel.High;
    public static RenderTextureFormat renderTextureDefaultFormat = RenderTextureFormat.ARGB32;
}
