/*
 * Animates the Text on the same GameObject by adding zero to three dots to the loading text, with
 * the count going up every half second on a two-second loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadTextAnim : MonoBehaviour
{

    float elapsedTime;
    string Loadtext = "配砖宝正在努力加载中";
    void Start()
    {
        // Setting the text in Start makes it show before the first Update.
        this.GetComponent<Text>().text = Loadtext;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;

        if (elapsedTime > 0 && elapsedTime < 0.5f)
        {
            this.GetComponent<Text>().text = Loadtext;
        }

        else if (elapsedTime >= 0.5f && elapsedTime < 1f)
        {
            this.GetComponent<Text>().text = Loadtext + ".";
        }
        else if (elapsedTime >= 1 && elapsedTime < 1.5f)
        {
            this.GetComponent<Text>().text = Loadtext + "..";

        }
        else if (elapsedTime >= 1.5f && elapsedTime < 2f)
        {
            this.GetComponent<Text>().text = Loadtext + "...";
        }
        else if (elapsedTime >= 2)
        {
            // The frame that resets the timer keeps the three dots, and the next frame shows the
            // bare text again.
            elapsedTime = 0;
        }
    }
}
