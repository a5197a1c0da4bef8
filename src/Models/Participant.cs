namespace WindowsFormsApp1.Models
{
    /// <summary>
    /// 参与者模型类
    /// </summary>
    public class Participant
    {
        /// <summary>
        /// 参与者姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参与者中奖概率（百分比）
        /// </summary>
        public int Probability { get; set; }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public Participant()
        {
            // Defaults give an empty name and a weight of zero, which adds no entries to the draw
            // pool.
            Name = string.Empty;
            Probability = 0;
        }

        /// <summary>
        /// 带参数的构造函数
        /// </summary>
        public Participant(string name, int probability)
        {
            Name = name;
            Probability = probability;
        }

        /// <summary>
        /// 重写ToString方法，方便显示
        /// </summary>
        public override string ToString()
        {
            // Displayed in the main list as, for example, "Name (20%)". When totals are not 100,
            // the number acts as a weight.
            return $"{Name} ({Probability}%)";
        }
    }
}
