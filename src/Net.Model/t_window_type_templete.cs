namespace Net.Model
{
    /// <summary>
    /// Maps a window id to a WindowType.
    /// </summary>
    public class t_window_type_templete
    {
        public int id;

        /// <summary>
        /// WindowType value.
        /// </summary>
        public int window_type;
    }
}
