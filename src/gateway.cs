using UnityEngine;

public class gateway : MonoBehaviour
{
    // Each theme has its own gateway background.
    public void gatewaybgsetting(int index)
    {
        GetComponent<UISprite>().spriteName = "gateway_" + index;
    }
}
