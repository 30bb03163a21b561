using UnityEngine;
using UnityEngine.UI;

public class LoadTextAnim : MonoBehaviour
{

    float shotIndex;
    string Loadtext = "配砖宝正在努力加载中";
    void Start()
    {
        this.GetComponent<Text>().text = Loadtext;
    }

    // Update is called once per frame
    void Update()
    {
        shotIndex += Time.deltaTime;

        // Repeats every 2 seconds: no dots, then one, two and three dots, each for half a second.
        if (shotIndex > 0 && shotIndex < 0.5f)
        {
            this.GetComponent<Text>().text = Loadtext;
        }

        else if (shotIndex >= 0.5f && shotIndex < 1f)
        {
            this.GetComponent<Text>().text = Loadtext + ".";
        }
        else if (shotIndex >= 1 && shotIndex < 1.5f)
        {
            this.GetComponent<Text>().text = Loadtext + "..";

        }
        else if (shotIndex >= 1.5f && shotIndex < 2f)
        {
            this.GetComponent<Text>().text = Loadtext + "...";
        }
        else if (shotIndex >= 2)
        {
            // On the reset frame the three dots stay shown, and the plain text returns on the next
            // frame.
            shotIndex = 0;
        }
    }
}
