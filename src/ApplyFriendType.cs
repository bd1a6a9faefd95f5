/// <summary>
/// The answer sent with DealApplyFriend to a friend request.
/// </summary>
public enum ApplyFriendType
{
    AGREE_FRIEND = 1,
    REFUSE_FRIEND = 2
}
