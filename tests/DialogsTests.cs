using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileDialogs;
using s4gwi;
using Xunit;

namespace Tests
{
    public class DialogsTests
    {
        // Answers the modal window titled `title` once `act` succeeds on it, from a timer that runs
        // inside the window's own modal loop; after ten seconds the window is closed instead.
        private static void Answer(string title, Func<Form, bool> act)
        {
            var timer = new Timer { Interval = 100 };
            var deadline = DateTime.Now.AddSeconds(10);
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (form != null && (act(form) || DateTime.Now > deadline && Close(form)))
                    timer.Dispose();
            };
            timer.Start();
        }

        private static bool Close(Form form) { form.Close(); return true; }

        private static bool Click(Form form, string button)
        {
            var found = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
            found?.PerformClick();
            return found != null;
        }

        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void MessageBoxReturnsTheButtonClicked()
        {
            var box = new MessageBoxFactory().CreateMessageBox();
            box.Caption = "Question " + Guid.NewGuid();
            box.Text = "Save changes?";
            box.Buttons = MessageButtonsKind.YesNoCancel;
            box.Icon = MessageIconKind.Warning;
            Answer(box.Caption, f => Click(f, "No"));

            Assert.Equal(MessageResult.No, box.Show());
        }

        [Fact]
        public void OpenDialogShowsTheFilterAndReturnsTheChosenFile()
        {
            var folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
            var factory = new DialogFactory();
            var dialog = factory.Create<IOpenFileDialog>();
            dialog.SetFileTypes(new[] { new FileType("txt", "Text") });
            dialog.SetInitialDirectory(folder);
            dialog.SetTitle("Open " + folder);
            string shownTypes = null;
            Answer("Open " + folder, f =>
            {
                shownTypes = string.Join("|", f.Controls.OfType<ComboBox>().Select(c => c.Text));
                // The dialog starts with no file name; the user types one.
                f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = "notes.txt";
                return Click(f, "Open");
            });

            Assert.True(dialog.Validate());
            Assert.Contains("Text (*.txt)", shownTypes);
            Assert.Equal(new[] { Path.Combine(folder, "notes.txt") }, ((FileDialogBase)dialog).FileNames);
            Assert.Throws<NotImplementedException>(() => factory.Create<FolderDialogBase>());
        }

        [Fact]
        public void SaveDialogReturnsTheNameWithTheSelectedType()
        {
            var folder = NewFolder();
            var table = new FileType("csv", "Table");
            var text = new FileType("txt", "Text");
            var dialog = new SaveFileFactory().CreateSaveFileDialog();
            dialog.SetFileTypes(new[] { table, text });
            dialog.SelectFileType(text);
            dialog.SetAddExtension(true);
            dialog.SetFileName("report");
            dialog.SetInitialDirectory(folder);
            dialog.SetTitle("Save " + folder);
            Answer("Save " + folder, f => Click(f, "Save"));

            Assert.True(dialog.Validate());
            Assert.Equal(Path.Combine(folder, "report.txt"), dialog.SelectedFileName);
            Assert.Same(text, dialog.SelectedFileType);
        }

        [Fact]
        public void ModalHostShowsItsChildAndClosesOnlyOnRequest()
        {
            var host = new ModalHostFactory().CreateModalHost();
            var child = new Panel { Width = 200, Height = 100 };
            var title = "Host " + Guid.NewGuid();
            host.AddChild(child);
            host.SetTitle(title);
            int escapes = 0, ticks = 0;
            bool hosted = false;
            host.EscapePressed += () => escapes++;
            // The first close attempt is turned into EscapePressed; RequestClose then closes.
            Answer(title, f =>
            {
                hosted = child.Parent == f;
                if (ticks++ == 0) { f.Close(); return false; }
                host.RequestClose();
                return true;
            });

            host.ShowModal();

            Assert.True(hosted);
            Assert.Equal(2, escapes);
            Assert.True(child.IsDisposed);
        }
    }
}
