/*
 * Keeps game state shared between scenes in static fields, such as the chosen mode, stage, score
 * and ending type that EndingManager reads. Start keeps the first instance alive across scene
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * MainController
 * 役割：シーン間で共有する状態の保持
 */
public class MainController : MonoBehaviour
{
    public static bool isModeGohan = false;//true:ゴハン,false:パンヤ　
    public static bool isChallengeMode = false;//チャレンジモードか
    public static bool PanClearStory = false;//パンヤモードクリアフラグ
    public static bool GohanClearStory = false;//ゴハンモードクリアフラグ
    public static bool isInit = false;
    public static bool isContinue = false;//続きチャレンジか
    public static bool isLaunch = false;//アプリ起動フラグ
    public static List<int> getcards = new List<int>();//集めたカード達
    public static int collection_back_type = 0;
    public static int selectStage = 0;//選択されているステージ
    public static int resultScore = 0;
    /// <summary>
    /// EndingManager treats any value other than 1 or 2 as a loss.
    /// </summary>
    public static int ending_type = 0;//エンディングの種類 0:lose 1:win 2:draw

    /*
     * 【Start】
     * 役割：init動作
     */
    void Start()
    {
        // isInit is static, so only the first instance to run Start calls DontDestroyOnLoad; later
        // instances are not kept across loads.
        if (!isInit)
        {
            DontDestroyOnLoad(this);
            isInit = true;
        }
    }

    void Update()
    {

    }//Update終了
}
