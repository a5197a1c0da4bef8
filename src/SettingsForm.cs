/*
 * Dialog for editing a copy of the participants in a grid. Edits to name or probability cells are
 * written back into that copy through the cell-changed handler. The add, remove and equal-share
 * actions change the copy first and then rebuild every grid row from it. Save closes with OK, and
 * the caller then reads the edited copy through GetParticipants.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using WindowsFormsApp1.Models;

namespace WindowsFormsApp1
{
    public class SettingsForm : Form
    {
        /// <summary>
        /// A new Participant is created for each entry, so edits never touch the caller's objects.
        /// </summary>
        private List<Participant> participants;
        private DataGridView dataGridView;
        private RadioButton rbCustom;
        private RadioButton rbRandom;
        private Label lblTotal;

        public SettingsForm(List<Participant> existingParticipants)
        {
            // 创建列表和参与者的副本以避免直接修改原始列表
            participants = existingParticipants.Select(p => new Participant(p.Name, p.Probability)).ToList();
            
            InitializeComponent();
            SetupUI();
            LoadParticipants();
        }

        private void InitializeComponent()
        {
            this.Text = "抽奖设置";
            this.Size = new System.Drawing.Size(600, 500);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // 创建控件
            Panel topPanel = new Panel()
            {
                Dock = DockStyle.Top,
                Height = 100,
                BackColor = System.Drawing.Color.FromArgb(240, 245, 255)
            };

            Label lblMode = new Label()
            {
                Text = "概率设置模式：",
                Font = new System.Drawing.Font("微软雅黑", 12, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(20, 20),
                AutoSize = true
            };

            rbCustom = new RadioButton()
            {
                Text = "自定义概率（百分比）",
                Font = new System.Drawing.Font("微软雅黑", 10),
                Location = new System.Drawing.Point(40, 50),
                AutoSize = true,
                Checked = true
            };

            rbRandom = new RadioButton()
            {
                Text = "纯随机（等概率）",
                Font = new System.Drawing.Font("微软雅黑", 10),
                Location = new System.Drawing.Point(200, 50),
                AutoSize = true
            };

            topPanel.Controls.Add(lblMode);
            topPanel.Controls.Add(rbCustom);
            topPanel.Controls.Add(rbRandom);

            Label lblInfo = new Label()
            {
                Text = "请在下方表格中输入参与者信息。概率总和应为100%。",
                Font = new System.Drawing.Font("微软雅黑", 9),
                Location = new System.Drawing.Point(20, 110),
                AutoSize = true
            };

            lblTotal = new Label()
            {
                Text = "总概率: 0%",
                Font = new System.Drawing.Font("微软雅黑", 10, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(450, 110),
                AutoSize = true
            };

            dataGridView = new DataGridView()
            {
                Location = new System.Drawing.Point(20, 140),
                Size = new System.Drawing.Size(550, 250),
                AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                ColumnHeadersHeight = 30
            };

            dataGridView.Columns.Add("name", "参与者名称");
            dataGridView.Columns.Add("probability", "中奖概率 (%)");
            
            dataGridView.Columns[0].Width = 300;
            dataGridView.Columns[1].Width = 150;

            Panel bottomPanel = new Panel()
            {
                Dock = DockStyle.Bottom,
                Height = 60,
                BackColor = System.Drawing.SystemColors.Control
            };

            Button btnAdd = new Button()
            {
                Text = "添加",
                Size = new System.Drawing.Size(80, 30),
                Location = new System.Drawing.Point(20, 15)
            };

            Button btnRemove = new Button()
            {
                Text = "删除",
                Size = new System.Drawing.Size(80, 30),
                Location = new System.Drawing.Point(110, 15)
            };

            Button btnSave = new Button()
            {
                Text = "保存",
                Size = new System.Drawing.Size(80, 30),
                Location = new System.Drawing.Point(400, 15),
                BackColor = System.Drawing.Color.Green,
                ForeColor = System.Drawing.Color.White
            };

            Button btnCancel = new Button()
            {
                Text = "取消",
                Size = new System.Drawing.Size(80, 30),
                Location = new System.Drawing.Point(490, 15),
                BackColor = System.Drawing.Color.Red,
                ForeColor = System.Drawing.Color.White
            };

            // 添加按钮事件
            btnAdd.Click += BtnAdd_Click;
            btnRemove.Click += BtnRemove_Click;
            btnSave.Click += BtnSave_Click;
            btnCancel.Click += BtnCancel_Click;
            rbCustom.CheckedChanged += ProbabilityMode_Changed;
            rbRandom.CheckedChanged += ProbabilityMode_Changed;
            dataGridView.CellValueChanged += DataGridView_CellValueChanged;

            bottomPanel.Controls.Add(btnAdd);
            bottomPanel.Controls.Add(btnRemove);
            bottomPanel.Controls.Add(btnSave);
            bottomPanel.Controls.Add(btnCancel);

            // 添加到窗体
            this.Controls.Add(topPanel);
            this.Controls.Add(lblInfo);
            this.Controls.Add(lblTotal);
            this.Controls.Add(dataGridView);
            this.Controls.Add(bottomPanel);
        }

        private void SetupUI()
        {
            // 设置网格样式
            dataGridView.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.SteelBlue;
            dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
        }

        private void LoadParticipants()
        {
            dataGridView.Rows.Clear();
            foreach (var participant in participants)
            {
                dataGridView.Rows.Add(participant.Name, participant.Probability);
            }
            UpdateTotalProbability();
        }

        private void UpdateTotalProbability()
        {
            int total = participants.Sum(p => p.Probability);
            lblTotal.Text = $"总概率: {total}%";
        }

        private void ProbabilityMode_Changed(object sender, EventArgs e)
        {
            // Both radio buttons raise this handler, but only a switch to random mode acts;
            // switching back to custom keeps the current values.
            if (rbRandom.Checked)
            {
                // 纯随机模式：平均分配概率
                UpdateProbabilitiesForRandomMode();
            }
        }

        private void UpdateProbabilitiesForRandomMode()
        {
            int count = participants.Count;
            if (count > 0)
            {
                // With three participants the base is 33 and the remainder is 1, so the first gets
                // 34 and the others 33, for a total of 100.
                int baseProb = 100 / count;
                int remainder = 100 % count;

                for (int i = 0; i < count; i++)
                {
                    participants[i].Probability = baseProb + (i < remainder ? 1 : 0);
                }
                LoadParticipants();
            }
        }

        private void BtnAdd_Click(object sender, EventArgs e)
        {
            // New entries start at 10, or at their equal share in random mode.
            participants.Add(new Participant("新参与者", 10));
            if (rbRandom.Checked)
                UpdateProbabilitiesForRandomMode();
            LoadParticipants();
        }

        private void BtnRemove_Click(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count > 0)
            {
                // The row index equals the list index because rows are rebuilt in list order and
                // users cannot add rows.
                int selectedIndex = dataGridView.SelectedRows[0].Index;
                participants.RemoveAt(selectedIndex);
                
                if (rbRandom.Checked)
                    UpdateProbabilitiesForRandomMode();
                
                LoadParticipants();
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // This skips header events and any row without a matching list entry.
            if (e.RowIndex >= 0 && e.RowIndex < participants.Count)
            {
                if (e.ColumnIndex == 0) // 姓名列
                {
                    participants[e.RowIndex].Name = dataGridView.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? "";
                }
                else if (e.ColumnIndex == 1) // 概率列
                {
                    // Non-integer text leaves the stored probability unchanged while the cell
                    // shows what was typed.
                    if (int.TryParse(dataGridView.Rows[e.RowIndex].Cells[1].Value?.ToString(), out int probability))
                    {
                        participants[e.RowIndex].Probability = probability;
                    }
                }
                UpdateTotalProbability();
            }
        }

        public List<Participant> GetParticipants()
        {
            // This is the edited copy itself, not a further copy.
            return participants;
        }
    }
}
