namespace Net.Model
{
    /// <summary>
    /// When an activity runs. A month or day of 0 means every month or day.
    /// </summary>
    public class t_time_templete
    {
        public int id;
        public sbyte time_type;
        public sbyte from_month;
        public sbyte from_day;
        public sbyte from_hour;
        public sbyte from_minuter;
        public sbyte to_month;
        public sbyte to_day;
        public sbyte to_hour;
        public sbyte to_minuter;
        public string note;
    }
}
