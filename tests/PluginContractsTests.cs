using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BRASATRA.Plugin;
using BRASATRA.Plugin.LineArrayMechanics;
using BRASATRA.Plugin.LineArraySuspension;
using BRASATRA.Plugin.Report;
using BRASATRA.SoundSources.DllInterfaceTypes;
using Xunit;

namespace Tests
{
    public class PluginContractsTests
    {
        // 006, 012, 038 tag their contracts with 008's attribute; the host finds modules by it.
        [Theory]
        [InlineData(typeof(ILineArrayMechanics), "LineArrayMechanics", PluginInstanceModuleType.Data)]
        [InlineData(typeof(ILineArraySuspension), "LineArraySuspension", PluginInstanceModuleType.Editor)]
        [InlineData(typeof(IAdditionalSectionContent), Module.Id, PluginInstanceModuleType.Additional)]
        public void ContractsCarryTheirModuleId(Type contract, string id, PluginInstanceModuleType type)
        {
            var attribute = (PluginModuleIdAttribute)Attribute.GetCustomAttribute(contract, typeof(PluginModuleIdAttribute));
            Assert.Equal(id, attribute.Id);
            Assert.Equal(type, attribute.Type);
            Assert.Null(Attribute.GetCustomAttribute(typeof(IPluginInstance), typeof(PluginModuleIdAttribute)));
        }

        // 042: a fixed coordinate, angle, beam width or end point keeps its value when set.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MouseHandlesKeepFixedValues(bool isFixed)
        {
            var point = new MouseHandlePropertiesPoint(1, 2, isFixed) { X = 5, Y = 6 };
            Assert.Equal(isFixed ? 1 : 5, point.X);
            Assert.Equal(isFixed ? 2 : 6, point.Y);

            var line = new MouseHandlePropertiesLine(0, 0, 10, isFixed, 20, !isFixed) { AngleDegrees = 30, BeamWidthDegrees = 40 };
            Assert.Equal(isFixed ? 10 : 30, line.AngleDegrees);
            Assert.Equal(isFixed ? 40 : 20, line.BeamWidthDegrees);

            // Without a beam the segment's beam width is fixed at 0.
            var segment = new MouseHandlePropertiesLineSegment(0, 0, 10, false, 3, isFixed) { EndPointDistance = 7, BeamWidthDegrees = 9 };
            Assert.Equal(isFixed ? 3 : 7, segment.EndPointDistance);
            Assert.Equal(0, segment.BeamWidthDegrees);
        }

        // 043: the image crosses the sandbox boundary serialized as bitmap bytes.
        [Fact]
        public void SerializableImageSurvivesSerialization()
        {
            var bitmap = new Bitmap(3, 2);
            bitmap.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, new SerializableImage(bitmap));
            stream.Position = 0;

            var image = (Bitmap)((SerializableImage)formatter.Deserialize(stream)).Image;
            Assert.Equal(bitmap.Size, image.Size);
            Assert.Equal(bitmap.GetPixel(2, 1).ToArgb(), image.GetPixel(2, 1).ToArgb());
        }
    }
}
