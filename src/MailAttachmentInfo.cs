/// <summary>
/// One attachment of a mail: what kind (diamonds, money, oil, props, chips, ...), how many, and
/// for props and chips the template id.
/// </summary>
public class MailAttachmentInfo
{
    public MailAttachmentType AttachmentType { get; set; }

    public int Num { get; set; }

    /// <summary>
    /// The t_item_templete id of a Props attachment or the t_chip_templete id of a Chip attachment.
    /// </summary>
    public int PropID { get; set; }
}
