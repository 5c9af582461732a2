/*
 * Encodes textures with JPGEncoder and decodes the bytes with LibJpeg to check size, orientation,
 * colour, and how quality affects file length. Encode calls the constructor, doEncoding and
 * GetBytes in that order. AssertColour compares one decoded pixel per channel.
 */
using System;
using System.IO;
using BitMiracle.LibJpeg;
using UnityEngine;
using Xunit;

public class JPGEncoderTests
{
    static byte[] Encode(Texture2D texture, int quality)
    {
        JPGEncoder encoder = new JPGEncoder(texture, quality);
        encoder.doEncoding();
        return encoder.GetBytes();
    }

    static void AssertColour(JpegImage image, int row, int x, Color expected)
    {
        Sample sample = image.GetRow(row).GetAt(x);
        float[] want = { expected.r, expected.g, expected.b };
        for (int c = 0; c < 3; c++)
        {
            // Expected channels are scaled to 0..255 and rounded, so 0.9 gives 230. A difference
            // of up to 3 passes, to allow for lossy encoding.
            int error = Math.Abs(sample.GetComponent(c) - (int)Math.Round(want[c] * 255));
            Assert.True(error <= 3, "row " + row + ", x " + x + ", channel " + c + ": off by " + error);
        }
    }

    [Fact]
    public void OddSizedTwoColourTextureDecodesWithTheTopRowFirst()
    {
        // Neither 37 nor 21 is a multiple of 8, so both the right edge and the bottom edge end in
        // partial 8x8 blocks.
        const int w = 37, h = 21;
        Color top = new Color(0.9f, 0.2f, 0.1f);
        Color bottom = new Color(0.1f, 0.4f, 0.8f);
        Texture2D texture = new Texture2D(w, h);
        Color[] fill = new Color[w * h];
        for (int i = 0; i < fill.Length; i++) fill[i] = bottom;
        texture.SetPixels(fill);
        // Texture row 0 is the bottom one, so the top ten rows of the picture are rows 11..20.
        for (int y = 11; y < h; y++)
            for (int x = 0; x < w; x++)
                texture.SetPixel(x, y, top);
        texture.Apply();

        using (JpegImage image = new JpegImage(new MemoryStream(Encode(texture, 75))))
        {
            Assert.Equal(w, image.Width);
            Assert.Equal(h, image.Height);
            // Three components per sample means the output is colour, not greyscale.
            Assert.Equal(3, image.ComponentsPerSample);
            // Rows 0..7 and 16..20 (the last block row, padded by repeating row 20) lie in 8x8 blocks
            // of a single colour; the edge between rows 9 and 10 only blurs the block row 8..15.
            for (int x = 0; x < w; x++)
            {
                for (int row = 0; row < 8; row++) AssertColour(image, row, x, top);
                for (int row = 16; row < h; row++) AssertColour(image, row, x, bottom);
            }
        }
    }

    [Fact]
    public void LowerQualityGivesASmallerFile()
    {
        // A fixed seed gives the same noise on each run. Noise keeps detail that lower quality
        // throws away, so the gap in file size shows.
        System.Random random = new System.Random(7);
        Color[] noise = new Color[64 * 48];
        for (int i = 0; i < noise.Length; i++)
            noise[i] = new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
        Texture2D texture = new Texture2D(64, 48);
        texture.SetPixels(noise);
        texture.Apply();

        Assert.True(Encode(texture, 10).Length < Encode(texture, 95).Length);
    }
}
