/*
 * Tests the settings dialog on its own: it is shown without being modal over a given list, edited
 * through its grid and buttons, and read back through GetParticipants and the label whose text
 * starts with the total prefix. The last two tests instead open the main window and go through the
 * modal dialog, then check the main list after saving or cancelling.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WindowsFormsApp1.Models;
using Xunit;
using static WindowsFormsApp1.Tests.FormHelpers;

namespace WindowsFormsApp1.Tests
{
    public class SettingsFormTests
    {
        private static SettingsForm Open(params Participant[] participants)
        {
            // The dialog gets a fresh list built from the params array.
            var dialog = new SettingsForm(participants.ToList());
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// The total label is found by its text prefix, since it has no name to look it up by.
        /// </summary>
        private static string Total(SettingsForm dialog) => Find<Label>(dialog, l => l.Text.StartsWith("总概率")).Text;

        private static IEnumerable<int> Probabilities(SettingsForm dialog) => dialog.GetParticipants().Select(p => p.Probability);

        [Fact]
        public void AddThenRemove_ChangesTheList()
        {
            using (var dialog = Open(new Participant("甲", 60), new Participant("乙", 40)))
            {
                // Adding appends a default-named row at probability 10, so the total becomes 60 +
                // 40 + 10 = 110.
                ButtonOf(dialog, "添加").PerformClick();
                Assert.Equal("新参与者", dialog.GetParticipants()[2].Name);
                Assert.Equal(10, dialog.GetParticipants()[2].Probability);
                Assert.Equal("总概率: 110%", Total(dialog));

                Grid(dialog).Rows[0].Selected = true;
                // The delete button removes the selected first row, leaving 40 + 10 = 50.
                ButtonOf(dialog, "删除").PerformClick();
                Assert.Equal(new[] { "乙", "新参与者" }, dialog.GetParticipants().Select(p => p.Name));
                Assert.Equal("总概率: 50%", Total(dialog));
            }
        }

        [Fact]
        public void CellEdit_ChangesNameAndProbability_AndIgnoresText()
        {
            using (var dialog = Open(new Participant("甲", 60), new Participant("乙", 40)))
            {
                DataGridView grid = Grid(dialog);
                // Setting a cell's Value directly commits the edit without an editor; column 0
                // holds the name and column 1 the probability as text.
                grid.Rows[0].Cells[0].Value = "丙";
                grid.Rows[0].Cells[1].Value = "30";
                Assert.Equal("丙", dialog.GetParticipants()[0].Name);
                Assert.Equal(new[] { 30, 40 }, Probabilities(dialog));
                Assert.Equal("总概率: 70%", Total(dialog));

                // Text that isn't a number leaves the row's probability at its old 40.
                grid.Rows[1].Cells[1].Value = "abc";
                Assert.Equal(new[] { 30, 40 }, Probabilities(dialog));
            }
        }

        [Fact]
        public void EqualMode_SplitsOneHundredOverTheRows()
        {
            using (var dialog = Open(new Participant("甲", 5), new Participant("乙", 5), new Participant("丙", 5)))
            {
                Find<RadioButton>(dialog, r => r.Text == "纯随机（等概率）").PerformClick();
                // 100 over three rows is 33 each with 1 left over, and the test expects that
                // remainder on the first row, so the rows read 34, 33, 33 and sum to 100.
                Assert.Equal(new[] { 34, 33, 33 }, Probabilities(dialog));
                Assert.Equal("总概率: 100%", Total(dialog));
            }
        }

        [Fact]
        public void Save_HandsTheEditedListToTheMainWindow()
        {
            using (var main = OpenMain())
            {
                InSettings(main, (dialog, grid) =>
                {
                    ButtonOf(dialog, "添加").PerformClick();
                    // The new row comes after the five defaults, at index 5.
                    grid.Rows[5].Cells[0].Value = "孙八";
                    ButtonOf(dialog, "保存").PerformClick();
                });
                Assert.Equal("孙八 (10%)", List(main).Items[5]);
                // Six participants now sum to 100 + 10 = 110.
                Assert.Equal("参与者: 6 人 | 总概率: 110%", main.Controls["lblStats"].Text);
            }
        }

        [Fact]
        public void Cancel_LeavesTheMainWindowsParticipantsAsTheyWere()
        {
            using (var main = OpenMain())
            {
                InSettings(main, (dialog, grid) =>
                {
                    // A number is typed into the first row's name cell and the second row's
                    // probability is changed before the dialog is cancelled.
                    grid.Rows[0].Cells[0].Value = "50";
                    grid.Rows[1].Cells[1].Value = "50";
                    ButtonOf(dialog, "取消").PerformClick();
                });

                // A removal redraws the main list from its participants.
                ListBox list = List(main);
                list.SelectedIndex = 4;
                DoubleClick(list);
                // After removing the fifth entry, the remaining four show their original values
                // and the total drops by 30 to 70, so the cancelled edits never reached the main
                // window.
                Assert.Equal(new[] { "张三 (20%)", "李四 (15%)", "王五 (25%)", "赵六 (10%)" }, list.Items.Cast<string>());
                Assert.Equal("参与者: 4 人 | 总概率: 70%", main.Controls["lblStats"].Text);
            }
        }
    }
}
