
    /// <summary>
    /// Decodes a result int and, on 1, the store's new size, then applies that size to the player's
    /// chip info through ChipLibraryExpand.
    /// </summary>
    public class ScReciveChipExpand : NetMessageCommand
    {
        //0时失败；1：成功
        public int IsSuccess;
        public int ChipExpandCount;

        public override void ReadData()
        {
            base.ReadData();
            IsSuccess = this.ReadInt();
            // Any value other than 1 reads nothing more, so ChipExpandCount stays 0.
            if (IsSuccess == 1)
            {
                ChipExpandCount = this.ReadInt();
            }
        }

        #region INetMessageCommand 成员

        public override bool Execut()
        {
            // A refused extension keeps the store's size (ChipExpandCount is the new size, 0 here).
            if (IsSuccess == 1)
            {
                GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipLibraryExpand(ChipExpandCount);
            }
            return true;
        }

        #endregion
    }
