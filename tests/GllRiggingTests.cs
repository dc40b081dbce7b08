using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eaba;
using Xunit;

namespace Tests
{
    public class GllRiggingTests
    {
        [Fact]
        public void DefinitionReadsFramesBoxRiggingSplaysPresetsAndLimits()
        {
            eaba.License system = GllDataTests.ReadDefinition("BoxType=top;Top;in\nFrame=fly;Fly bar;top\nFrameGeometry=fly;true;0 0 0.1;0.2 0 0;1.5;0 0 0,1 0 0\n"
                + "Rigging=top;0 0 0;0.3 0 -0.4\nSplay=fly;top;top;0,2.5:two and a half\nPreset=straight;Straight;fly\nPresetElement=straight;top;in;0;in:\n"
                + "ElementCondition=fly;MaxBoxCountByType;12;top\nConnectorCondition=;MaxWeight;500\n");

            ItemEntry frame = system.Content.Frames.Find("fly");
            Assert.True(frame.IsFlown);
            Assert.Equal(new[] { 0.2, 1.5, 1 }, new[] { frame.End[0], frame.Length, frame.PinPoints[1][0] });
            Assert.Equal(-0.4, system.Content.ArrayTypes.Find("top").RiggingEnd[2]);
            SplayTable splay = system.Content.SplayTables[0];
            Assert.Equal(new[] { "fly", "top", "top", "0", "two and a half" }, new[] { splay.Name, splay.Source, splay.Target }.Concat(splay.Angles.Select(angle => angle.Label)));
            KeyValueEntry preset = system.Library.Entries.Find("straight");
            Assert.Equal(new[] { "Straight", "fly", "top" }, new[] { preset.Title, preset.Value.GetTypeKey(), preset.Value.Elements.Single().GetTypeName() });
            ConditionEntry limit = system.Content.Elements.Single();
            Assert.Equal(new object[] { ConditionEntry.ConditionKind.MaxBoxCountByType, "top", 12.0 }, new object[] { limit.Kind, limit.Target, limit.Condition });
            Assert.Equal(500, system.Content.Connectors.Single().Condition);
            Assert.Throws<InvalidDataException>(() => GllDataTests.ReadDefinition("ElementCondition=fly;MaxHeight;3\n"));
            Assert.Throws<InvalidDataException>(() => GllDataTests.ReadDefinition("Frame=fly;Fly\nFrameGeometry=fly;yes;0 0 0;0 0 0;1\n"));
        }

        [Fact]
        public void FrameChosenInObjectPropertiesRebuildsTheRiggingPanel()
        {
            var shown = new System.Collections.Generic.List<string>();
            ProjectDocumentTests.OnStartedProgram(main =>
            {
                Licensing.LinearArray array = LineArrayTests.Place(main, LineArrayTests.Definition.Replace("Stack;top,top", "Stack;top,top,top"));
                var panel = ((Licensing.ObjectPropertiesDock)typeof(Licensing.MainForm).GetField("_objectProperties", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).ControlSoundSource;
                var frame = (ComboBox)panel.Controls.Find("_comboBoxFrame", true).Single();
                var boxes = (ComboBox)panel.Controls.Find("_comboBoxBoxCount", true).Single();
                // Object properties > Setup: the ground stack, then 4 boxes in the rigging panel, then the fly bar again.
                foreach (string key in new[] { "stack", "fly" })
                {
                    frame.SelectedIndex = frame.Items.Cast<Licensing.NamedChoice>().ToList().FindIndex(choice => choice.Key == key);
                    shown.Add(key + " " + array.Track.Index + " " + boxes.SelectedItem + " " + boxes.Items[0] + "-" + boxes.Items[boxes.Items.Count - 1]);
                    boxes.SelectedItem = 4;
                    shown.Add(array.Track.Index.ToString());
                }
            });
            // Each frame its own boxes and range (the stack has no limits but the program's 24), and the count chosen there written.
            Assert.Equal(new[] { "stack 3 3 1-24", "4", "fly 3 3 2-6", "4" }, shown);
        }
    }
}
