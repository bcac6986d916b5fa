/*
 * Holds a play-phase enum and handles two scene exits: back to stage selection, which first
 * removes the copied objects, and to the result screen on game over. Both exits reset
 * MainController.isContinue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public enum GAME_MODE { 
        RULE,//ルールセリフ中
        PLAY,//スイカ割り中
        CLEAR,//クリアセリフ中
        GAMEOVER,
    };
    public GAME_MODE gameMode;

    void Start()
    {
        
    }

    void Update()
    {

    }//Update終了


    /*
    * 【PushBackSelectButton】
    * 役割：ステージ選択への押下処理
    * 引数なし
    * 戻り値：なし
    */
    public void PushBackSelectButton()
    {
        Debug.Log("PushBack");

        /*タグ取得して、Objのコピー達を削除する*/
        if (GameObject.FindGameObjectWithTag("CopyObj") != null)
        {
            foreach (Transform child in GameObject.FindGameObjectWithTag("CopyObj").transform)
            {
                Destroy(child.gameObject);
            }
        }
        // Looks up the Sound-tagged object's SoundManager with no null check.
        GameObject.FindGameObjectWithTag("Sound").GetComponent<SoundManager>().PlaySE(1);

        MainController.isContinue = false;
        SceneManager.LoadScene("SelectStageScene");//シーン遷移
    }

    public void GameOver()
    {
        MainController.isContinue = false;
        SceneManager.LoadScene("ResultScene");//シーン遷移
    }
}
