/*
 * Runs a weighted prize draw. Participants live in a list, and pressing start turns that list into
 * a pool holding each participant once per probability point. A 50 ms timer then shows random
 * names from the pool until stop makes a final independent pick from it. Controls are created by
 * name and later found again through the form's Controls indexer, so each lookup depends on the
 * names set when the controls are built. The participant list can only be edited through
 * double-click removal or the settings dialog, and both are refused while a draw runs because the
 * pool was built from the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using WindowsFormsApp1.Models;

namespace WindowsFormsApp1
{
    public class MainForm : Form
    {
        /// <summary>
        /// Master list shown in the list box and used to build the draw pool; the settings dialog
        /// can replace the whole instance.
        /// </summary>
        private List<Participant> participants = new List<Participant>();
        /// <summary>
        /// Rebuilt on every start: with weights 20, 15, 25, 10 and 30 it holds 100 entries, so the
        /// participant weighted 30 wins 30 times in 100.
        /// </summary>
        private List<Participant> lotteryCandidates = new List<Participant>();
        /// <summary>
        /// One generator serves both the rolling display and the final pick.
        /// </summary>
        private Random random = new Random();
        private Timer lotteryTimer = new Timer();
        /// <summary>
        /// True between start and stop; blocks removal and settings, and makes stop a no-op
        /// otherwise.
        /// </summary>
        private bool isLotteryRunning = false;

        public MainForm()
        {
            // Controls must exist before SetupUI and UpdateParticipantsList look them up by name.
            InitializeComponent();
            SetupUI();
            SetupTimer();
            LoadDefaultParticipants();
        }

        private void InitializeComponent()
        {
            this.Text = "抽奖小工具";
            this.Size = new System.Drawing.Size(800, 600);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.BackColor = System.Drawing.Color.FromArgb(240, 245, 255);

            // 创建控件
            Label lblTitle = new Label()
            {
                Text = "🎯 抽奖小工具 🎯",
                Font = new System.Drawing.Font("微软雅黑", 24, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.FromArgb(0, 100, 200),
                Location = new System.Drawing.Point(200, 20),
                Size = new System.Drawing.Size(400, 50),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };

            Label lblResult = new Label()
            {
                Name = "lblResult",
                Text = "点击【开始抽奖】按钮开始",
                Font = new System.Drawing.Font("微软雅黑", 20, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(100, 100),
                Size = new System.Drawing.Size(600, 100),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(255, 255, 200),
                BorderStyle = BorderStyle.FixedSingle,
                ForeColor = System.Drawing.Color.FromArgb(50, 50, 50)
            };

            Label lblList = new Label()
            {
                Text = "参与者列表：",
                Font = new System.Drawing.Font("微软雅黑", 12, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(50, 220),
                Size = new System.Drawing.Size(150, 30),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft
            };

            ListBox listParticipants = new ListBox()
            {
                Name = "listParticipants",
                Font = new System.Drawing.Font("微软雅黑", 11),
                Location = new System.Drawing.Point(50, 250),
                Size = new System.Drawing.Size(700, 200),
                BackColor = System.Drawing.Color.White,
                BorderStyle = BorderStyle.Fixed3D
            };

            Label lblStatus = new Label()
            {
                Name = "lblStatus",
                Text = "就绪",
                Font = new System.Drawing.Font("微软雅黑", 10),
                Location = new System.Drawing.Point(50, 460),
                Size = new System.Drawing.Size(200, 30),
                ForeColor = System.Drawing.Color.Gray
            };

            Label lblStats = new Label()
            {
                Name = "lblStats",
                Text = "参与者: 0 人 | 总概率: 0%",
                Font = new System.Drawing.Font("微软雅黑", 10),
                Location = new System.Drawing.Point(300, 460),
                Size = new System.Drawing.Size(200, 30),
                ForeColor = System.Drawing.Color.Gray
            };

            Button btnStart = new Button()
            {
                Name = "btnStart",
                Text = "🎰 开始抽奖",
                Font = new System.Drawing.Font("微软雅黑", 14, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(150, 500),
                Size = new System.Drawing.Size(150, 50),
                BackColor = System.Drawing.Color.FromArgb(76, 175, 80),
                ForeColor = System.Drawing.Color.White,
                FlatStyle = FlatStyle.Flat
            };
            btnStart.FlatAppearance.BorderSize = 0;

            Button btnStop = new Button()
            {
                Name = "btnStop",
                Text = "⏹️ 停止",
                Font = new System.Drawing.Font("微软雅黑", 14, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(325, 500),
                Size = new System.Drawing.Size(150, 50),
                BackColor = System.Drawing.Color.FromArgb(244, 67, 54),
                ForeColor = System.Drawing.Color.White,
                FlatStyle = FlatStyle.Flat,
                Enabled = false
            };
            btnStop.FlatAppearance.BorderSize = 0;

            Button btnSettings = new Button()
            {
                Name = "btnSettings",
                Text = "⚙️ 设置",
                Font = new System.Drawing.Font("微软雅黑", 14, System.Drawing.FontStyle.Bold),
                Location = new System.Drawing.Point(500, 500),
                Size = new System.Drawing.Size(150, 50),
                BackColor = System.Drawing.Color.FromArgb(33, 150, 243),
                ForeColor = System.Drawing.Color.White,
                FlatStyle = FlatStyle.Flat
            };
            btnSettings.FlatAppearance.BorderSize = 0;

            // 添加到窗体
            this.Controls.Add(lblTitle);
            this.Controls.Add(lblResult);
            this.Controls.Add(lblList);
            this.Controls.Add(listParticipants);
            this.Controls.Add(lblStatus);
            this.Controls.Add(lblStats);
            this.Controls.Add(btnStart);
            this.Controls.Add(btnStop);
            this.Controls.Add(btnSettings);
        }

        private void SetupUI()
        {
            // 按钮事件
            Button btnStart = this.Controls["btnStart"] as Button;
            // These lookups return only controls whose Name matches a name set in
            // InitializeComponent.
            Button btnStop = this.Controls["btnStop"] as Button;
            Button btnSettings = this.Controls["btnSettings"] as Button;
            ListBox listParticipants = this.Controls["listParticipants"] as ListBox;

            btnStart.Click += BtnStart_Click;
            btnStop.Click += BtnStop_Click;
            btnSettings.Click += BtnSettings_Click;

            // 集合列表事件
            listParticipants.DoubleClick += (sender, e) =>
            {
                // The list box index equals the participants index because UpdateParticipantsList
                // adds items in list order.
                if (listParticipants.SelectedIndex != -1 && !isLotteryRunning)
                {
                    participants.RemoveAt(listParticipants.SelectedIndex);
                    UpdateParticipantsList();
                }
            };
        }

        private void SetupTimer()
        {
            // A 50 ms interval gives about 20 name changes per second.
            lotteryTimer.Interval = 50;
            lotteryTimer.Tick += LotteryTimer_Tick;
        }

        private void LoadDefaultParticipants()
        {
            participants.Add(new Participant("张三", 20));
            participants.Add(new Participant("李四", 15));
            participants.Add(new Participant("王五", 25));
            participants.Add(new Participant("赵六", 10));
            participants.Add(new Participant("钱七", 30));

            UpdateParticipantsList();
        }

        private void UpdateParticipantsList()
        {
            ListBox listParticipants = this.Controls["listParticipants"] as ListBox;
            Label lblStats = this.Controls["lblStats"] as Label;

            listParticipants.Items.Clear();
            foreach (var participant in participants)
            {
                listParticipants.Items.Add(participant.ToString());
            }

            // The sum is only displayed and need not be 100; a negative value lowers it here but
            // adds no pool entries.
            int totalProbability = participants.Sum(p => p.Probability);
            lblStats.Text = $"参与者: {participants.Count} 人 | 总概率: {totalProbability}%";
        }

        private void BtnStart_Click(object sender, EventArgs e)
        {
            // Both checks run before any state changes, so the buttons stay as they were when the
            // draw is refused.
            if (participants.Count == 0)
            {
                MessageBox.Show("请先添加参与者！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // With every probability at zero or below the pool stays empty and no winner can be
            // drawn, so no draw starts.
            if (!participants.Any(p => p.Probability > 0))
            {
                MessageBox.Show("请先设置参与者的中奖概率！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Button btnStart = this.Controls["btnStart"] as Button;
            Button btnStop = this.Controls["btnStop"] as Button;
            Label lblStatus = this.Controls["lblStatus"] as Label;

            isLotteryRunning = true;
            btnStart.Enabled = false;
            btnStop.Enabled = true;
            lblStatus.Text = "抽奖进行中...";

            // 构建候选池（按概率重复）
            lotteryCandidates.Clear();
            foreach (var participant in participants)
            {
                // The loop runs Probability times, so zero or negative values put the participant
                // in the pool zero times.
                for (int i = 0; i < participant.Probability; i++)
                {
                    lotteryCandidates.Add(participant);
                }
            }

            // This is a Windows Forms timer, so ticks run on the UI thread and can update labels
            // directly.
            lotteryTimer.Start();
        }

        private void BtnStop_Click(object sender, EventArgs e)
        {
            StopLottery();
        }

        private void StopLottery()
        {
            // The guard ends the method early when no draw is running.
            if (!isLotteryRunning || lotteryCandidates.Count == 0) return;

            Button btnStart = this.Controls["btnStart"] as Button;
            Button btnStop = this.Controls["btnStop"] as Button;
            Label lblStatus = this.Controls["lblStatus"] as Label;
            Label lblResult = this.Controls["lblResult"] as Label;

            // The timer stops before the winner is written so that no later tick overwrites the
            // result.
            lotteryTimer.Stop();
            isLotteryRunning = false;
            btnStart.Enabled = true;
            btnStop.Enabled = false;

            // 最终抽奖
            int finalIndex = random.Next(0, lotteryCandidates.Count);
            Participant winner = lotteryCandidates[finalIndex];

            lblResult.Text = "🎉 恭喜！\n" + winner.Name + " 🎉";
            lblResult.BackColor = System.Drawing.Color.FromArgb(255, 193, 7);
            lblStatus.Text = "抽奖完成！";

            System.Media.SystemSounds.Exclamation.Play();
        }

        private void LotteryTimer_Tick(object sender, EventArgs e)
        {
            Label lblResult = this.Controls["lblResult"] as Label;

            // 随机选择一个候选人显示
            if (lotteryCandidates.Count > 0)
            {
                int randomIndex = random.Next(0, lotteryCandidates.Count);
                Participant randomParticipant = lotteryCandidates[randomIndex];
                
                // Each tick also gives the result label one of these four background colours at
                // random.
                System.Drawing.Color[] colors = new System.Drawing.Color[]
                {
                    System.Drawing.Color.FromArgb(255, 235, 156),
                    System.Drawing.Color.FromArgb(179, 229, 252),
                    System.Drawing.Color.FromArgb(200, 230, 201),
                    System.Drawing.Color.FromArgb(255, 224, 178)
                };
                
                lblResult.Text = randomParticipant.Name;
                lblResult.BackColor = colors[random.Next(0, colors.Length)];
            }
        }

        private void BtnSettings_Click(object sender, EventArgs e)
        {
            // Settings are blocked during a draw, like removal, because the pool was built from
            // this list at start.
            if (isLotteryRunning) return;

            // The dialog edits its own copy of the list, so cancelling leaves this list unchanged.
            SettingsForm settingsForm = new SettingsForm(participants);
            if (settingsForm.ShowDialog() == DialogResult.OK)
            {
                // On OK the edited copy becomes the master list and the display and totals are
                // refreshed.
                participants = settingsForm.GetParticipants();
                UpdateParticipantsList();
            }
        }
    }
}
