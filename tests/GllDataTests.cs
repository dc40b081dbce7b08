using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using eaba;
using System.Linq;
using S4.Core.Data.Objects;
using s4sogll;
using Xunit;

namespace Tests
{
    public class GllDataTests
    {
        [Fact]
        public void ProjectStoreFollowsItsElementsByType()
        {
            var project = new LinearrayBlock(new byte[] { 1, 2 }).CreateSource();
            var first = new TimedSample();
            project.Parameters.Add(first, new SourcePlacement());
            ObservableStore<TimedSample> samples = project.Parameters.GetCollection<TimedSample>();
            var added = new List<TimedSample>();
            var removed = new List<TimedSample>();
            var changed = new List<string>();
            samples.ItemsAdded += items => added.AddRange(items);
            samples.ItemsRemoved += items => removed.AddRange(items);
            samples.ItemsChanged += changes => changed.AddRange(changes.Select(change => change.Item2.PropertyName));

            var second = new TimedSample();
            project.Parameters.Add(second, new SourcePlacement());
            first.SplayAngleRad = 0.1;
            project.Parameters.Remove(first);
            first.SplayAngleRad = 0.2;

            Assert.Equal(new[] { second }, added);
            Assert.Equal(new[] { first }, removed);
            Assert.Equal(new[] { nameof(TimedSample.SplayAngleRad) }, changed);
            Assert.Equal(new[] { second }, samples.GetItems());
            Assert.Same(samples, project.Parameters.GetCollection<TimedSample>());
        }

        [Fact]
        public void SamplesTellWhatMovedAndSourcesOwnTheirBytes()
        {
            var sample = new TimedSample();
            var kinds = new List<SampleChange>();
            sample.Changed += kinds.Add;
            sample.SplayAngleRad = 0.5;
            sample.SplayAngleRad = 0.5;
            Assert.Equal(new[] { SampleChange.bolh }, kinds.ToArray());

            byte[] data = { 7 };
            var block = new EngineHandle(data);
            LoudspeakerSource one = block.CreateSource();
            one.Data[0] = 9;
            Assert.Equal(7, block.CreateSource().Data[0]);
        }

        internal static eaba.License ReadDefinition(string content)
        {
            var document = new S3.SystemDocument(true);
            document.Load(Encoding.UTF8.GetBytes("Manufacturer=Acme\nModel=L1\nVersion=2\nKind=LineArray\n" + content));
            TELVETIX.Base.GeneralSystem header = null;
            Assert.True(TELVETIX.Base.GeneralSystemReader.TryRead(document, ref header));
            return eaba.License.Read(header, document);
        }

        [Fact]
        public void DefinitionReadsBoxTypesFiltersFramesAndLicence()
        {
            eaba.License system = ReadDefinition("BoxType=top;Top;hf,lf\nBoxType=sub;Sub;in\nConnection=top;bi;hf:hfEq,lf:lfEq\nConnection=top;full;hf+lf:hfEq\nConnection=sub;single;noinput\n"
                + "Filter=hfEq;HF;flat:Flat,cut:Cut:-6\nFrame=fly;Fly bar;top,top,sub\nLicence=Full,Trial\nComponent=Core;1.0;Full\n");

            Assert.Equal("L1", system.Name);
            ArrayTypeDefinition top = system.Content.ArrayTypes.Find("top");
            top.Connections.Find("bi").Slots[1].GetParts(out string target, out string entry);
            Assert.Equal(new[] { "lf", "lfEq" }, new[] { target, entry });
            Assert.Equal(new[] { "hf", "lf" }, top.Connections.Find("full").Slots[0].GetInputNames());
            Assert.Equal(-1, system.Content.ArrayTypes.IndexOf("mid"));
            Assert.Equal(new[] { "flat", "cut" }, system.Content.LibraryEntries.Find("hfEq").Parameters.Select(part => part.Name));
            Assert.Equal(-6, system.Content.LibraryEntries[0].Parameters[1].FilterBank.Gain);
            Assert.True(system.HasLevel(LicenseFlags.LicenseLevel.Trial) && !system.HasLevel(LicenseFlags.LicenseLevel.Basic));
            Assert.True(system.LicenseData.IsLicensed(LicenseFlags.LicenseLevel.Full, "Core", "1.0"));
            Assert.False(system.LicenseData.IsLicensed(LicenseFlags.LicenseLevel.Trial, "Core", "1.0"));

            var preset = new Preset();
            preset.SetType(system.Content, system.Content.Frames.Find("fly"));
            preset.SetElementCount(system.Content, 4);
            Assert.Equal(new[] { "top", "top", "sub", "sub" }, preset.Elements.Select(element => element.GetTypeName()));
            Assert.Equal(new[] { 2, 2, 1, 1 }, preset.Elements.Select(element => element.GetInputCount()));
            preset.Elements[0].SetFilter(1, "lfEq");
            preset.Elements[0].SplayAngle = 2.5;
            var written = new S3.SystemDocument();
            preset.Write(written);
            var loaded = new S3.SystemDocument(true);
            loaded.Load(written.ToArray());
            var read = new Preset();
            read.Read(loaded);
            Assert.Equal("fly", read.GetTypeKey());
            Assert.Equal(new[] { "lfEq", "sub" }, new[] { read.Elements[0].GetFilter(1), read.Elements[3].GetTypeName() });
            Assert.Equal(2.5, read.Elements[0].SplayAngle);
        }

        [Fact]
        public void DefinitionWithoutLicenceOrWithBrokenLinesIsRefused()
        {
            // A plain definition carries no vendor verdict: whatever it says, it is not authorized.
            eaba.License system = ReadDefinition("Authorized=true\n");
            Assert.False(system.IsAuthorized);
            Assert.Null(system.LicenseData);
            Assert.False(system.HasLevel(LicenseFlags.LicenseLevel.Trial));
            Assert.Throws<InvalidDataException>(() => ReadDefinition("Connection=top;bi;hf:hfEq\n"));
            Assert.Throws<InvalidDataException>(() => ReadDefinition("Licence=Gold\n"));
            Assert.Throws<InvalidDataException>(() => ReadDefinition("BoxType=top\n"));
        }

        [Fact]
        public void LineArrayIsHungFromItsSystemAndPlacedAndFed()
        {
            eaba.License system = ReadDefinition("BoxType=top;Top;hf,lf\nBoxType=sub;Sub;in\nMesh=top;0 0 0,0.5 0 0,0.5 0 -0.4;1 2,2 3,3 1\nMesh=sub;0 0 0,0 0 -0.6;1 2\n"
                + "Coverage=top;90;10\nConnection=top;bi;hf:hfEq,lf+hf:lfEq\nFilter=hfEq;HF;flat:Flat,cut:Cut:-6\nFrame=fly;Fly bar;top,top,sub\n");
            LinearraySource array = new LinearrayBlock(system).CreateSource();
            IList<TimedSample> elements = array.Definition.Layout.Elements;
            Assert.Equal(new[] { "top", "top", "sub" }, elements.Select(element => element.Definition.Name));
            Assert.Equal(new[] { 0, -0.4, -0.8 }, elements.Select(element => Math.Round(element.Position[2], 9)));
            Assert.Equal(1.4, array.Definition.Height, 9);
            Assert.Equal(90, elements[0].Definition.HorizontalAngle);
            Assert.Equal("fly", array.Definition.Layout.Rigging.Frame.Name);

            array.Parameters.Apply(new[] { array.Definition.WithPosition(new s3.Point3D(1, 2, 3)), array.Definition.WithOrientation(new s3.Vector3(0.1, 0.2, 0)) });
            SourcePlacement placement = array.Parameters.GetCollection<SourcePlacement>().GetItems().Single();
            Assert.Equal(new[] { 2, 0.2 }, new[] { placement.Position[1], array.Definition.Layout.Orientation[1] });

            SampleFilterBank inputs = elements[0].FilterBank;
            Assert.Equal("bi", inputs.Configuration.Path);
            Assert.Equal(new[] { 1, 2 }, inputs.Sets.Select(set => set.Routing.Targets.Count));
            var changes = new List<SampleChange>();
            elements[0].Changed += changes.Add;
            InputFilter cut = inputs.Sets[0].Input.Filters["cut"];
            array.Parameters.Apply(inputs.Sets[0].Filter.ChangeTo(cut));
            Assert.Same(cut, inputs.Sets[0].Filter.Selected);
            Assert.Equal(new[] { SampleChange.boli }, changes.ToArray());
            // The second input's library entry is missing: it offers no filter to set.
            Assert.Throws<ArgumentException>(() => inputs.Sets[1].Filter.ChangeTo(cut));

            var copy = (LinearraySource)array.Clone();
            array.Parameters.Apply(new[] { elements[0].WithPosition(new s3.Point3D(0, 0, 5)), array.Definition.WithoutElement(0) });
            Assert.Equal(new[] { 2, 1 }, array.Definition.GetOutputs().Select(outputs => outputs.Count));
            Assert.Equal(new[] { 2, 2, 1 }, copy.Definition.GetOutputs().Select(outputs => outputs.Count));
            Assert.Equal(new[] { 0d, 2 }, new[] { copy.Definition.Elements[0].Position[2], copy.Parameters.GetCollection<SourcePlacement>().GetItems().Single().Position[1] });
            Assert.Same(cut, copy.Definition.Elements[0].FilterBank.Sets[0].Filter.Selected);
        }

        [Fact]
        public void FilterBankGainBecomesTransferFunction()
        {
            eaba.License system = ReadDefinition("Filter=eq;EQ;boost:Boost:6\n");
            var converter = new SignalProcS3ToS4Converter();
            Signals.TransferFunction function = converter.Convert(new ExtractTransferFunctionFromGenericFilterBank().Extract(system.Content.LibraryEntries[0].Parameters[0].FilterBank));
            Assert.Equal(241, function.Context.Count);
            Assert.Equal(Math.Pow(10, 6 / 20.0), function[120].Magnitude, 2);
        }
    }
}
