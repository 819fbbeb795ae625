/// <summary>
/// Writes the player's gold from GameData into the map's gold label.
/// </summary>
public class UI_WorldMap : Singleton<UI_WorldMap>
{
    public UILabel lb_Gold;

    public void MyDataSetting()
    {
        lb_Gold.text = GameManager.Instance.m_GameData.MyGold.ToString();
    }
}
