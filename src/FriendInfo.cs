/// <summary>
/// 好友信息
/// </summary>
public class FriendInfo
{
    public string userId;
    public string nickName;
    public string headId;
    public string level;
    /// <summary>
    /// Stored as text; a value of "0" hides the VIP label.
    /// </summary>
    public string vipLevel;
    public bool isFriend;
}
