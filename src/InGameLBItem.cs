/*
 * Fills one in-game leaderboard row with rank, name and score text. The local player's row gets
 * its own background sprite, and team modes tint all three texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameLBItem : MonoBehaviour {

	public Text rankText,nameText,scoreText;
    public Image itemBg;
    public Sprite defaultBg,playerBg;
    void Start () {
		
	}
	
	public void UpdateTexts(string rank,string name, string score, bool isPlayer, int teamNumber)
    {
        rankText.text = rank;
        nameText.text = name;
        scoreText.text = score;
        if(isPlayer)
        {
            itemBg.sprite = playerBg;
        }
        else
        {
            itemBg.sprite = defaultBg;
        }

        // A team number of -1 means no team, and then the text colours are left as they are.
        // Otherwise the number indexes GameManager's teamColor array.
        if (teamNumber > -1)
        {
            rankText.color = nameText.color = scoreText.color = GameManager.Instance.teamColor[teamNumber];
        }
    }
}
