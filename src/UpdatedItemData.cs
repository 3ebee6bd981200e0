/// <summary>
/// 클라이언트와 서버간의 통신에서 전달되는 아이템 정보
/// </summary>
public class UpdatedItemData
{
    /// <summary>
    /// Item ID and amount as sent between client and server.
    /// </summary>
    public int item;
    public int amount;
}
