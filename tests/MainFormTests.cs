/*
 * Drives the main window through the tests' form helpers: it presses buttons by control name,
 * reads label texts, and checks which of the start and stop buttons is enabled. Each draw is a
 * start click followed by a stop click, and the result label holds the winner's name on its second
 * line. The settings dialog is modal, so its work is queued with InSettings before the button is
 * pressed. That work runs inside the dialog's loop and must close the dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static WindowsFormsApp1.Tests.FormHelpers;

namespace WindowsFormsApp1.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void Start_ListsTheFiveDefaultParticipants()
        {
            using (var main = OpenMain())
            {
                // The five defaults add up to 100 (20+15+25+10+30), so the stats label reports
                // five participants and 100%.
                Assert.Equal(new[] { "张三 (20%)", "李四 (15%)", "王五 (25%)", "赵六 (10%)", "钱七 (30%)" },
                    List(main).Items.Cast<string>());
                Assert.Equal("参与者: 5 人 | 总概率: 100%", main.Controls["lblStats"].Text);
            }
        }

        [Fact]
        public void Draw_StartThenStop_ShowsAWinnerFromTheList()
        {
            using (var main = OpenMain())
            {
                Click(main, "btnStart");
                Assert.False(main.Controls["btnStart"].Enabled);
                Assert.True(main.Controls["btnStop"].Enabled);
                Assert.Equal("抽奖进行中...", main.Controls["lblStatus"].Text);

                Click(main, "btnStop");
                string[] names = { "张三", "李四", "王五", "赵六", "钱七" };
                // The result label is a fixed first line, a newline, then the name followed by "
                // 🎉", so any one of the five defaults passes.
                Assert.Contains(main.Controls["lblResult"].Text, names.Select(n => "🎉 恭喜！\n" + n + " 🎉"));
                Assert.Equal("抽奖完成！", main.Controls["lblStatus"].Text);
                Assert.True(main.Controls["btnStart"].Enabled);
                Assert.False(main.Controls["btnStop"].Enabled);
            }
        }

        [Fact]
        public void Draw_ParticipantWithZeroProbabilityNeverWins_AndAllZeroStartsNoDraw()
        {
            using (var main = OpenMain())
            {
                InSettings(main, (dialog, grid) =>
                {
                    // Cell 1 is the probability column; the first four rows go to "0" and the
                    // fifth keeps its 30.
                    for (int row = 0; row < 4; row++)
                        grid.Rows[row].Cells[1].Value = "0";
                    ButtonOf(dialog, "保存").PerformClick();
                });

                // Fifty draws in a row all have to land on the fifth participant, the only one
                // whose weight is above zero.
                for (int draw = 0; draw < 50; draw++)
                {
                    Click(main, "btnStart");
                    Click(main, "btnStop");
                    Assert.Equal("🎉 恭喜！\n钱七 🎉", main.Controls["lblResult"].Text);
                }

                // With every probability at zero, Start warns and starts no draw.
                InSettings(main, (dialog, grid) =>
                {
                    // Zeroing the last row leaves every probability at zero.
                    grid.Rows[4].Cells[1].Value = "0";
                    ButtonOf(dialog, "保存").PerformClick();
                });
                bool warned = false;
                // The warning is a modal box, so its handler is queued before the click and closes
                // the box from inside the box's loop.
                EventHandler pending = WhenShown(f => f.Text == "提示", f => { warned = true; f.Close(); });
                Click(main, "btnStart");
                // If no box appeared, the handler would stay on Application.Idle and fire in later
                // tests; removing a handler that has already run does nothing.
                Application.Idle -= pending;
                Assert.True(warned);
                Assert.True(main.Controls["btnStart"].Enabled);
                Assert.False(main.Controls["btnStop"].Enabled);
            }
        }

        [Fact]
        public void Settings_DuringADraw_CannotChangeTheListTheWinnerComesFrom()
        {
            using (var main = OpenMain())
            {
                Click(main, "btnStart");
                EventHandler pending = InSettings(main, (dialog, grid) =>
                {
                    // Selecting row 0 and deleting it five times empties the five-row grid before
                    // saving.
                    for (int row = 0; row < 5; row++)
                    {
                        grid.Rows[0].Selected = true;
                        ButtonOf(dialog, "删除").PerformClick();
                    }
                    ButtonOf(dialog, "保存").PerformClick();
                });
                // The dialog may not open during a draw, so the pending handler is dropped either
                // way.
                Application.Idle -= pending;

                Click(main, "btnStop");
                // Takes the second line and strips the trailing marker, so a result of "🎉 恭喜！\nX
                // 🎉" yields "X".
                string winner = main.Controls["lblResult"].Text.Split('\n')[1].Replace(" 🎉", "");
                // Passes only if the winner still has a "name (" entry in the main list.
                Assert.Contains(List(main).Items.Cast<string>(), item => item.StartsWith(winner + " ("));
            }
        }

        [Fact]
        public void DoubleClick_RemovesTheEntry_ButNotDuringADraw()
        {
            using (var main = OpenMain())
            {
                ListBox list = List(main);
                // Removing the second entry (15%) leaves four participants with a total of 100 -
                // 15 = 85.
                list.SelectedIndex = 1;
                DoubleClick(list);
                Assert.DoesNotContain("李四 (15%)", list.Items.Cast<string>());
                Assert.Equal("参与者: 4 人 | 总概率: 85%", main.Controls["lblStats"].Text);

                Click(main, "btnStart");
                list.SelectedIndex = 0;
                // While a draw runs, the double-click removes nothing and the count stays at 4.
                DoubleClick(list);
                Assert.Equal(4, list.Items.Count);
                // The timer outlives the form, so the draw is stopped before the test ends.
                Click(main, "btnStop");
            }
        }
    }
}
