/*
 * Provides test inputs: sample marking XML for the blue, green and red tools, VisionPro images
 * filled with a known byte pattern, and a reader that flattens image pixels for comparison.
 * Markings, the library path and engine images are reached through reflection, because
 * Marking.Create, the Library type and LibraryImage's constructor are not public. ImageTests calls
 * LoadEngine before ToLibraryImage, so the library path is set before an image is handed over.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Tests
{
    /// <summary>Markings parsed by 008 from engine XML, VisionPro images with known pixels, the engine stand-in.</summary>
    internal static class Samples
    {
        /// <summary>
        /// One 100x80 view at offset (10, 20) holds features a and b and a match on both; the
        /// calibration and record tests derive their expected numbers from these values.
        /// </summary>
        public const string Blue = @"<marking tool_type='blue' duration_process_only='1' duration_post_process='1'>
  <view uuid='v' size='100x80' pose='1,0,0,1,10,20' ref_pose='1,0,0,1,0,0'><blue>
    <feat id='a' loc='30,40' size='8x6' angle='0' score='0.9' covers='-1'/>
    <feat id='b' loc='50,44' size='8x6' angle='0.5' score='0.8' covers='-1'/>
    <match model_id='ab' model_type='node' score='0.85' string='ab' covers='-1' node_coords='30,40 50,44'>
      <pose matrix='1,0,0,1,40,42'/><feat idx='0'/><feat idx='1'/></match>
  </blue></view></marking>";

        /// <summary>
        /// One 4x3 view at (5, 5) holds three tags scored 0.2, 0.7 and 0.4 against threshold 0.5,
        /// plus a heat-map resource that the resources callback answers.
        /// </summary>
        public const string Green = @"<marking tool_type='green_standard' duration_process_only='1' duration_post_process='1'>
  <view uuid='v' size='4x3' pose='1,0,0,1,5,5' ref_pose='1,0,0,1,0,0'><green exclusive='true' uncertainty='0.1'>
    <tag name='bad' score='0.2'/><tag name='good' score='0.7'/><tag name='odd' score='0.4'/>
    <tag_thresholds><tag name='bad' threshold='0.5'/><tag name='good' threshold='0.5'/><tag name='odd' threshold='0.5'/></tag_thresholds>
    <resource name='heat_map' uuid='11111111-1111-1111-1111-111111111111'/>
  </green></view></marking>";

        /// <summary>
        /// One 64x48 view at the origin holds a single 10x10 square region with a 2x2 hole.
        /// </summary>
        public const string Red = @"<marking tool_type='red_standard' duration_process_only='1' duration_post_process='1'>
  <view uuid='v' size='64x48' pose='1,0,0,1,0,0' ref_pose='1,0,0,1,0,0'><red score='0.8' filtered_score='0.8' uncertainty='0'>
    <region name='scratch' score='0.9' color='#ff0000' area='100' perimeter='40' center='15,15' points='10,10 20,10 20,20 10,20' coverage='1' covers=''>
      <inner points='12,12 14,12 14,14 12,14'/></region>
    <resource name='heat_map' uuid='11111111-1111-1111-1111-111111111111'/>
  </red></view></marking>";

        /// <summary>The marking 008 builds from the XML (Marking.Create), heat maps served by resources.</summary>
        public static T Marking<T>(string xml, Func<Guid, IImage> resources = null) where T : IMarking
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            // Create is looked up as a non-public static method of BeldeVia.Marking, in the
            // assembly that holds FormsImage.
            var create = typeof(FormsImage).Assembly.GetType("BeldeVia.Marking").GetMethod("Create", BindingFlags.NonPublic | BindingFlags.Static);
            // Only the document and the resources callback are supplied; the three remaining
            // arguments are passed as null.
            return (T)create.Invoke(null, new object[] { document, resources, null, null, null });
        }

        /// <summary>
        /// Three channels give a planar colour image whatever bits is; otherwise bits 16 gives
        /// 16-bit grey and any other value gives 8-bit grey.
        /// </summary>
        public static ICogImage Image(int channels, int bits, int width = 7, int height = 5)
        {
            if (channels == 3)
            {
                var colour = new CogImage24PlanarColor(width, height);
                colour.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, width, height, out var r, out var g, out var b);
                Fill(new[] { r, g, b }.Select(p => (p.Scan0, p.Stride)).ToArray(), width, height, 1);
                return colour;
            }

            if (bits == 16)
            {
                var grey16 = new CogImage16Grey(width, height);
                var memory = grey16.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, width, height);
                // The row step is Stride * 2 with two bytes per pixel, the same as Pixels uses, so
                // writing and reading walk the same bytes.
                Fill(new[] { (memory.Scan0, memory.Stride * 2) }, width, height, 2);
                return grey16;
            }

            var grey = new CogImage8Grey(width, height);
            var memory8 = grey.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, width, height);
            Fill(new[] { (memory8.Scan0, memory8.Stride) }, width, height, 1);
            return grey;
        }

        /// <summary>
        /// Writes byte 37c + 11y + 3x + 1, kept to its low 8 bits, at each byte x of row y in plane
        /// c. Because x counts bytes, a 16-bit pixel gets two different bytes; for example, plane
        /// 1, row 2, byte 3 holds 37 + 22 + 9 + 1 = 69.
        /// </summary>
        private static void Fill((IntPtr Scan0, int Stride)[] planes, int width, int height, int size)
        {
            for (int c = 0; c < planes.Length; c++)
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width * size; x++)
                        Marshal.WriteByte(planes[c].Scan0, y * planes[c].Stride + x, (byte)(37 * c + 11 * y + 3 * x + 1));
        }

        /// <summary>Every plane's pixel bytes, row by row, padding left out.</summary>
        public static byte[] Pixels(ICogImage image)
        {
            int w = image.Width, h = image.Height;
            (IntPtr, int)[] planes;
            int size = 1;
            // Colour is tested before 16-bit grey; any other image is cast to 8-bit grey, and that
            // cast throws if the image is not one.
            switch (image)
            {
                case ICogImage24PlanarColorData colour:
                    colour.Get24PlanarColorPixelMemory(CogImageDataModeConstants.Read, 0, 0, w, h, out var r, out var g, out var b);
                    planes = new[] { r, g, b }.Select(p => (p.Scan0, p.Stride)).ToArray();
                    break;
                case ICogImage16GreyData grey16:
                    var m16 = grey16.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, w, h);
                    planes = new[] { (m16.Scan0, m16.Stride * 2) };
                    size = 2;
                    break;
                default:
                    var m8 = ((ICogImage8GreyData)image).Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, w, h);
                    planes = new[] { (m8.Scan0, m8.Stride) };
                    break;
            }

            // Planes follow one another, each w * h * size bytes long, so plane c starts at c * w
            // * h * size.
            return planes.SelectMany(p => Enumerable.Range(0, h).SelectMany(y => Enumerable.Range(0, w * size).Select(x => Marshal.ReadByte(p.Item1, y * p.Item2 + x)))).ToArray();
        }

        /// <summary>Loads the engine stand-in (stubs/engine) as 002's native library.</summary>
        public static void LoadEngine()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test output directory to the first ancestor holding
            // stubs/engine/libvengine.so; if none holds it, dir ends as null and the next line
            // throws.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "stubs/engine/libvengine.so")))
                dir = dir.Parent;
            var library = typeof(Local.LibraryImage).Assembly.GetType("BeldeVia.Local.Library");
            // LibraryPath is a static property, set through reflection on the non-public Library
            // type.
            library.GetProperty("LibraryPath").SetValue(null, Path.Combine(dir.FullName, "stubs/engine/libvengine.so"));
            // This is the first call into the library after its path is set.
            Local.LibraryAccess.Version();
        }

        /// <summary>The engine's copy of an image, made the way 002 hands an image to the engine.</summary>
        public static Local.LibraryImage ToLibraryImage(IImage image)
        {
            // Calls LibraryImage's non-public constructor that takes an IImage; ImageTests
            // disposes the result with a using block.
            return (Local.LibraryImage)typeof(Local.LibraryImage).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IImage) }, null).Invoke(new object[] { image });
        }
    }
}
