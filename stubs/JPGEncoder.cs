// Stand-in for the third-party JPEG encoder script: the encoding is handed to SkiaSharp.
using SkiaSharp;
using UnityEngine;

public class JPGEncoder
{
    readonly Texture2D texture;
    readonly int quality;
    byte[] bytes;

    public JPGEncoder(Texture2D texture, float quality)
    {
        this.texture = texture;
        this.quality = (int)quality;
    }

    public void doEncoding()
    {
        SKImageInfo info = new SKImageInfo(texture.width, texture.height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
        using SKImage image = SKImage.FromPixelCopy(info, texture.pixels);
        using SKData data = image.Encode(SKEncodedImageFormat.Jpeg, quality);
        bytes = data.ToArray();
    }

    public byte[] GetBytes() => bytes;
}
