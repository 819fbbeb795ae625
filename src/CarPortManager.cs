/// <summary>
/// Sets the truck sprite to foodtruck_ plus the saved truck number.
/// </summary>
public class CarPortManager : Singleton<CarPortManager>
{
    public UISprite m_FoodTruck;

    public void MyFoodTruckSetting()
    {
        m_FoodTruck.spriteName = "foodtruck_" + GameManager.Instance.m_GameData.MyFoodTruck;
    }
}
