namespace Net.Model
{
    /// <summary>
    /// A national flag a player can pick.
    /// </summary>
    public class t_national_flag_templete
    {
        public int id;
        public string national_flag_res;
    }
}
