/*
 * One battle map: its scene, thumbnail, mini-map and sound resources, its width, height and
 * top-left corner, and where the flag stands.
 */
namespace Net.Model
{
    /// <summary>
    /// One battle map.
    /// </summary>
    public class t_map_templete
    {
        public int id;
        public string map_name;
        public string res;
        public int battle_mode;
        public string map_thums;
        public string mini_map_res;
        public string BGSound;
        public float map_width;
        public float map_height;
        public float top_left_posx;
        public float top_left_posy;
        /// <summary>
        /// The flag point has only x and z; the radius field sets the flag area around it.
        /// </summary>
        public float flag_position_x;
        public float flag_position_z;

        /// <summary>
        /// Radius of the flag area.
        /// </summary>
        public float radius;
    }
}
