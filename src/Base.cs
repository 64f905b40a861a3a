/*
 * Scores a flag capture when a flag of another team enters this base's trigger. It bumps this
 * base's team count in the shared GameManager score list, passes both totals to the score update,
 * slides the team's capture banner in and back out, and spawns a particle effect at the flag. Once
 * either team's count reaches the GameConstants win threshold, SetWinnerTeam records the winner
 * and the UI is told the game is done. Otherwise the flag is detached from its carrier and put
 * back on its own team's spawn point.
 */
using UnityEngine;
using DG.Tweening;
public class Base : MonoBehaviour
{
    /// <summary>
    /// Used as an index into scoreFlagCaptureList and to pick the banner, so each base needs 0 or
    /// 1; the default -1 would index out of range on a capture.
    /// </summary>
    public int teamNumber = -1;
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // Any collider whose name contains "flag" passes here; the null test on the Flag component
        // below filters out ones that have no Flag.
        if(other.name.Contains("flag"))
        {
            Flag flag = other.GetComponent<Flag>();
            // A team's own flag entering its own base scores nothing.
            if (flag && teamNumber != flag.teamNumber )
            {
                // When the flag being scored belongs to the local player's team, the flag
                // indicator arrow is hidden.
                if (flag.teamNumber == GameManager.Instance.playerController.playerStats.teamNumber)
                {
                    GameManager.Instance.inGameUIManager.AnimateFlagIndicatorArrow(false);
                }

                GameManager.Instance.scoreFlagCaptureList[teamNumber]++;

                // Both totals are passed, team 0 first, even though only this base's count
                // changed.
                GameManager.Instance.flagCaptureControllerAndUpdate(GameManager.Instance.scoreFlagCaptureList[0], GameManager.Instance.scoreFlagCaptureList[1]);

                if(teamNumber == 0)
                {
                    // DOKill stops any unfinished slide so a quick second capture does not stack
                    // tweens. The banner goes to x=50 over 0.3 s, then after a 1 s delay back to
                    // -225 over 0.3 s.
                    GameManager.Instance.inGameUIManager.team1FlagCaptureImage.transform.DOKill();
                    GameManager.Instance.inGameUIManager.team1FlagCaptureImage.transform.DOLocalMoveX(50, 0.3f);
                    GameManager.Instance.inGameUIManager.team1FlagCaptureImage.transform.DOLocalMoveX(-225, .3f).SetDelay(1.0f);
                }
                else if(teamNumber == 1)
                {
                    // Mirror of the team 0 banner: it slides to x=-50, then back to 225.
                    GameManager.Instance.inGameUIManager.team2FlagCaptureImage.transform.DOKill();
                    GameManager.Instance.inGameUIManager.team2FlagCaptureImage.transform.DOLocalMoveX(-50, 0.3f);
                    GameManager.Instance.inGameUIManager.team2FlagCaptureImage.transform.DOLocalMoveX(225, .3f).SetDelay(1.0f);
                }

                Instantiate(GameManager.Instance.flagCaptureParticlePrefab, flag.transform.position, Quaternion.Euler(-90, 0, 0));

                if (GameConstants.Instance.CaptureFlagWinTreshold <= GameManager.Instance.scoreFlagCaptureList[0] ||
                    GameConstants.Instance.CaptureFlagWinTreshold <= GameManager.Instance.scoreFlagCaptureList[1])
                {
                    SetWinnerTeam();
                
                    GameManager.Instance.inGameUIManager.GameDone(1f);

                }
                else
                { 
                    // Unparenting first stops the flag following its carrier before it is moved
                    // home.
                    flag.transform.parent = null;
                    flag.transform.position = GameManager.Instance.flagSpawnPointArray[flag.teamNumber].position;
                }
                
                   
            }
            
        }
    }

    /// <summary>
    /// Team 0 is tested first; winnerTeam is left unchanged when neither count has reached the
    /// threshold.
    /// </summary>
    void SetWinnerTeam()
    {
        // The winner is the team that reached the win threshold checked above.
        if(GameManager.Instance.scoreFlagCaptureList[0] >= GameConstants.Instance.CaptureFlagWinTreshold)
        {
            GameManager.Instance.winnerTeam = 0;
        }
        else if (GameManager.Instance.scoreFlagCaptureList[1] >= GameConstants.Instance.CaptureFlagWinTreshold)
        {
            GameManager.Instance.winnerTeam = 1;
        }
    }

    public void RestartGame()
    {
        Debug.Log(GameManager.Instance.oppManager.players.Count);
        for (int i = 0; i < GameManager.Instance.oppManager.players.Count; i++)
        {

        }
    }
}
