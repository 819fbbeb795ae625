/// <summary>
/// A popup whose label shows the given notice text.
/// </summary>
public class NoticePop : Parent_Pop
{
    public UILabel lb_Notice;

    public void notice_setting(string text, System.Action onOk)
    {
        lb_Notice.text = text;
    }
}
