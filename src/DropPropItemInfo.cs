    /// <summary>
    /// Plain holder for one drop: a long ID, a prop ID and X/Z coordinates.
    /// </summary>
    public class DropPropItemInfo
    {
        public long DropID { get; set; }

        public int DropPropID { get; set; }

        public float DropX { get; set; }

        public float DropZ { get; set; }
    }
