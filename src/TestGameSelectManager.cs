using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Debug selector that loads any stage directly with no progress check. It leaves the challenge
/// flag unchanged.
/// </summary>
public class TestGameSelectManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // パンのステージ選択ボタン
    public void PanStageSelectButton(int stageNo)
    {
        Debug.Log("ステージ" + stageNo);
        MainController.selectStage = stageNo;
        MainController.isModeGohan = false;
        SceneManager.LoadScene("PanStage0" + stageNo);
    }

    // ごはんのステージ選択ボタン
    public void GohanStageSelectButton(int stageNo)
    {
        Debug.Log("ステージ" + stageNo);
        MainController.selectStage = stageNo;
        MainController.isModeGohan = true;
        SceneManager.LoadScene("GohanStage0" + stageNo);
    }

}
