/*
 * Builds VisionPro graphics for green-tool results: tag labels anchored at the view's posed tag
 * position and restacked by an offset, plus a heat-map overlay. ApplyHeatMapToImage turns the
 * image and every heat map into one interleaved RGB byte array each, through the two ToRgb
 * overloads. It averages the covered pixels and copies the result into a new planar colour image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// Draws each tag as a green label "name score" at the view's tag position, shown tags stacked one
    /// line apart, and blends heat maps half and half over a colour copy of the image.
    /// </summary>
    public class DefaultGreenToolGraphicCreator : ICreateGreenToolGraphics
    {
        /// <summary>Distance in root-space units between two stacked tag labels.</summary>
        public const double LineHeight = 20;

        public ICogGraphic CreateTagGraphic(ITag tag, IView foundIn, out Point anchor)
        {
            // The anchor is returned so later restacking can measure offsets from the untouched
            // tag position.
            anchor = foundIn.Pose.Transform(GreenViewRecord.DefaultTagPosition);
            return new CogGraphicLabel
            {
                SelectedSpaceName = "#",
                X = anchor.X,
                Y = anchor.Y,
                Text = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.000}", tag.Name, tag.Score),
                Color = CogColorConstants.Green
            };
        }

        public void SetGraphicVisibilityAndOffset(TagRecord recordToModify, bool visible, int offset)
        {
            recordToModify.SetGraphicVisibility(visible);
            // Visibility is set first; the label is then moved whether or not it is shown.
            Place(recordToModify, offset);
        }

        public void ResetGraphicPosition(TagRecord recordToModify)
        {
            Place(recordToModify, 0);
        }

        private static void Place(TagRecord record, int offset)
        {
            // Graphics that are not labels are left where they are.
            if (record.Graphic is CogGraphicLabel label)
            {
                label.X = record.Anchor.X;
                // Offset counts lines below the anchor: offset 2 puts the label 40 units lower.
                label.Y = record.Anchor.Y + offset * LineHeight;
            }
        }

        /// <summary>
        /// Each image pixel whose centre the inverse pose maps into a heat map is averaged with that heat-map
        /// pixel. Missing (null) heat maps are skipped; with none at all the result is null.
        /// </summary>
        public ICogImage ApplyHeatMapToImage(ICogImage image, IDictionary<Matrix, IImage> heatMaps)
        {
            var maps = heatMaps.Where(m => m.Value != null).ToList();
            if (maps.Count == 0)
            {
                return null;
            }

            int w = image.Width, h = image.Height;
            var rgb = ToRgb(image);
            foreach (var map in maps)
            {
                var heat = ToRgb(map.Value);
                int hw = map.Value.Width, hh = map.Value.Height;
                var inverse = map.Key;
                // The key maps heat-map pixels into the image, so its inverse carries image pixels
                // back into the heat map.
                inverse.Invert();
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        // Samples at the pixel centre, e.g. (3.5, 7.5) for pixel (3, 7).
                        var p = inverse.Transform(new Point(x + 0.5, y + 0.5));
                        // Floor rather than a cast, so -0.3 gives -1 and falls outside instead of
                        // landing on column 0.
                        int hx = (int)Math.Floor(p.X), hy = (int)Math.Floor(p.Y);
                        if (hx < 0 || hy < 0 || hx >= hw || hy >= hh)
                        {
                            continue;
                        }

                        for (int c = 0; c < 3; c++)
                        {
                            var i = (y * w + x) * 3 + c;
                            // Rounded average: 100 and 201 give (100 + 201 + 1) / 2 = 151.
                            // Overlapping maps blend in turn, each with the already blended value.
                            rgb[i] = (byte)((rgb[i] + heat[(hy * hw + hx) * 3 + c] + 1) / 2);
                        }
                    }
                }
            }

            var result = new CogImage24PlanarColor(w, h);
            // The output is planar, so each channel of the interleaved buffer is written to its
            // own plane at that plane's stride.
            result.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, w, h, out var red, out var green, out var blue);
            var planes = new[] { red, green, blue };
            for (int c = 0; c < 3; c++)
            {
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Marshal.WriteByte(planes[c].Scan0, y * planes[c].Stride + x, rgb[(y * w + x) * 3 + c]);
                    }
                }
            }

            return result;
        }

        /// <summary>Red, green, blue of every pixel, row by row; grey gives equal values, 16 bits their high byte.</summary>
        private static byte[] ToRgb(ICogImage image)
        {
            int w = image.Width, h = image.Height;
            var rgb = new byte[w * h * 3];
            Func<int, int, int, byte> read;
            if (image is ICogImage24PlanarColorData colour)
            {
                colour.Get24PlanarColorPixelMemory(CogImageDataModeConstants.Read, 0, 0, w, h, out var r, out var g, out var b);
                var planes = new[] { r, g, b };
                // The lambda picks the plane by channel index 0, 1, 2 for red, green, blue.
                read = (x, y, c) => Marshal.ReadByte(planes[c].Scan0, y * planes[c].Stride + x);
            }
            else if (image is ICogImage16GreyData grey16)
            {
                var memory = grey16.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, w, h);
                // Each 16-bit pixel takes two bytes and byte offset 1 within it is read, so x = 4
                // on row 0 reads byte 9.
                read = (x, y, c) => Marshal.ReadByte(memory.Scan0, (y * memory.Stride + x) * 2 + 1);
            }
            else
            {
                // Any image that is neither planar colour nor 16-bit grey is cast to 8-bit grey;
                // any other kind throws InvalidCastException.
                var memory = ((ICogImage8GreyData)image).Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, w, h);
                read = (x, y, c) => Marshal.ReadByte(memory.Scan0, y * memory.Stride + x);
            }

            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // The grey readers ignore c, so all three channels get the same value.
                    for (int c = 0; c < 3; c++)
                    {
                        rgb[(y * w + x) * 3 + c] = read(x, y, c);
                    }
                }
            }

            return rgb;
        }

        /// <summary>The same for an engine image, read through its lock (planar or interleaved, BGR unless it says RGB).</summary>
        private static byte[] ToRgb(IImage image)
        {
            int w = image.Width, h = image.Height, n = image.Channels;
            int size = image.ChannelDepth == ImageChannelDepth.Depth16 ? 2 : 1;
            var rgb = new byte[w * h * 3];
            var rgbOrder = image.RGBOrder == ImageRGBOrder.RGB;
            using (var imageLock = image.Lock)
            {
                // A planar lock is only tried for multi-channel images; otherwise the interleaved
                // pixel pointer and step are used.
                var planar = n > 1 ? imageLock as IPlanarImageLock : null;
                var data = planar?.PixelDatas;
                var steps = planar?.Steps;
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        for (int c = 0; c < 3; c++)
                        {
                            // Channel mapping: grey always reads channel 0; for BGR data, red (c =
                            // 0) comes from channel 2.
                            int ch = n == 1 ? 0 : rgbOrder ? c : 2 - c;
                            // The last byte of each channel sample is read: with 16 bits, three
                            // channels, x = 3 and ch = 2, that is (9 + 2) * 2 + 1 = 23 bytes into
                            // the row.
                            rgb[(y * w + x) * 3 + c] = planar != null
                                ? Marshal.ReadByte(data[ch], y * steps[ch] + x * size + size - 1)
                                : Marshal.ReadByte(imageLock.PixelData, y * imageLock.Step + (x * n + ch) * size + size - 1);
                        }
                    }
                }
            }

            return rgb;
        }
    }
}
