namespace Net.Model
{
    /// <summary>
    /// Stamina (oil) and coin exchange values per player level.
    /// </summary>
    public class t_level_tili_templete
    {
        public int level;
        public int add_tili;
        public int exchange_coin_base;
    }
}
