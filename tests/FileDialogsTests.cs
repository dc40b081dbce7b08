using System;
using FileDialogs;
using Xunit;

namespace Tests
{
    public class FileDialogsTests
    {
        private class OpenSettings : FileDialogBase
        {
            public override bool Validate() => true;
            public string Shown => Filter + "|" + FileName + "|" + InitialDirectory;
        }

        private class SaveSettings : FileTypeSelector
        {
            public override bool Validate() => true;
            public string Shown => Filter + "|" + FilterIndex + "|" + DefaultExtension;
        }

        [Fact]
        public void OpenDialogBuildsItsFilterFromAllExtensions()
        {
            var dialog = new OpenSettings();
            dialog.SetFileTypes(new[] { new FileType(new[] { "txt", "log" }, "Text"), new FileType("csv") });
            dialog.SetInitialDirectory(@"C:\Data\\");
            dialog.SetInitialDirectory("");

            Assert.Equal(@"Text (*.txt;*.log)|*.txt;*.log|(*.csv)|*.csv||C:\Data", dialog.Shown);
        }

        [Fact]
        public void SaveDialogSelectsAKnownTypeAndRejectsAnOtherOne()
        {
            var text = new FileType(new[] { "txt", "log" }, "Text");
            var csv = new FileType("csv", "Table");
            var dialog = new SaveSettings();
            dialog.SetFileTypes(new[] { text, csv });
            dialog.SelectFileType(csv);

            Assert.Equal("Text (*.txt)|*.txt|Table (*.csv)|*.csv|2|csv", dialog.Shown);
            Assert.Throws<ArgumentException>(() => dialog.SelectFileType(new FileType("csv", "Table")));
        }
    }
}
