/*
 * Plays the box-opening animation and blocks touch in openAniSetting; ChangeGoldBox then shows the
 * open box, restores touch and destroys this closed box.
 */
using UnityEngine;

public class GoldBox : MonoBehaviour {

    public UISprite OpenGoldBox;

    public void ChangeGoldBox()
    {
        GetComponent<Animator>().SetBool("BOX_OPEN", false);
        this.gameObject.SetActive(false);
        OpenGoldBox.gameObject.SetActive(true);

        Debug.Log("ChangeGoldBox::::::::::::::::::");
        GameManager.Instance.m_isTouch = true;
        Destroy(this.gameObject);
    }

    public void openAniSetting()
    {
        GetComponent<Animator>().SetBool("BOX_OPEN", true);
        GameManager.Instance.m_isTouch = false;
        
        // Moves the box under the stage manager's parent while keeping its world position, then
        // gives the sprite its own panel at depth 5.
        this.transform.SetParent(StageItemManager.Instance.transform.parent, true);

        UISprite sprite = this.GetComponent<UISprite>();

        if (sprite != null)
        {
            sprite.RemoveFromPanel();
            sprite.CreatePanel();
            sprite.depth = 5;
        }
    }
}
