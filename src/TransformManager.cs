/*
 * Runs an item-placing screen in one of two modes, chosen by MainController.isModeGohan: the
 * player drags item sprites from a five-slot scrolling palette onto a canvas. Start shows the
 * mode's rule panel, and StartTransform switches to the editing canvas, empties putObjects, fills
 * the palette and sets isStart, which every input handler and Update require. A tap on a palette
 * slot spawns a copy through MoveItem, and Update then drags it with the pointer. On release
 * Update either keeps it in putObjects or destroys it and shows its slot again. SelectOK scores 5
 * to 10 placed items with CheckResult, records the outcome in PlayerPrefs, saves part of the
 * screen as a PNG and loads EndingScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class TransformManager : MonoBehaviour
{
    /// <summary>
    /// Items placed on the canvas. Entries are added only in Update's drop branch, and only when no
    /// entry has the same item_id, so ids in the list are distinct. Objects destroyed after
    /// placement compare equal to null, and several methods prune those entries before counting.
    /// </summary>
    public List<GameObject> putObjects;

    /// <summary>
    /// Converts the pointer to world space while dragging; getClickObject uses Camera.main instead.
    /// </summary>
    public Camera mainCamera;
    public Sprite Back_Gohan;
    public Sprite Back_Pan;
    public GameObject BackImg;

    /// <summary>
    /// Both arrays are indexed by item id. LoadFlameItems reads up to index current_Position + 4
    /// with current_Position at most 15, so each array needs at least 20 sprites.
    /// </summary>
    public Sprite[] gohan_items;
    public Sprite[] pan_items;

    /// <summary>
    /// The five palette slots show item ids current_Position to current_Position + 4 in order. A
    /// slot's red channel is 1 when the item is unlocked, and the TapItem handlers test exactly
    /// that.
    /// </summary>
    public GameObject ItemA;
    public GameObject ItemB;
    public GameObject ItemC;
    public GameObject ItemD;
    public GameObject ItemE;

    public GameObject CanvasTransform;
    public GameObject CanvasRule;


    public GameObject RuleImg;

    public GameObject RuleFood_Gohan;
    public GameObject RuleFood_Pan;
    public GameObject RuleText;

    public Sprite RuleImg_Pan;
    public Sprite RuleImg_Gohan;
    public Sprite RuleText_Pan;
    public Sprite RuleText_Gohan;

    public GameObject CanvasShowImg;
    public GameObject ResultImage;
    
    public GameObject CharaImg;
    public Sprite Chara_Pan;
    public Sprite Chara_Gohan;

    //ドラッグ処理用
    public GameObject moveObj;
    /// <summary>
    /// Cloned by MoveItem; the clone needs an Image and a MovingObject component.
    /// </summary>
    public GameObject movePrefab;
    /// <summary>
    /// Item id of the object being dragged. It is compared with current_Position + 0..4 to find
    /// which palette slot to hide or show again.
    /// </summary>
    int current_Moving_type;
    /// <summary>
    /// True from pickup until the mouse button is released. While it is set, Update does not look
    /// for new clicks and the TapItem handlers do nothing.
    /// </summary>
    public bool isMoving;

    public bool isStart;

    /// <summary>
    /// Set by SelectLeft and SelectRight before LoadFlameItems and cleared at the end of
    /// LoadFlameItems.
    /// </summary>
    bool isLoading;
    /// <summary>
    /// Item id shown in slot A. SelectLeft and SelectRight keep it within 0..15, so the palette
    /// reaches ids 0 to 19.
    /// </summary>
    int current_Position;
    
    GameObject SoundManager;

    void Start()
    {
        // The BGM call, and each sound effect later, is skipped when no object tagged "Sound"
        // exists.
        SoundManager = GameObject.FindGameObjectWithTag("Sound");

        if(SoundManager!=null)
        {
        SoundManager.GetComponent<SoundManager>().PlayBGM(2);
        }
        // Until StartTransform runs, isStart stays false, so Update and every button handler
        // return at once.
        CanvasTransform.SetActive(false);
        CanvasRule.SetActive(true);
        
        ShowRule();
    }

    /// <summary>
    /// Sets the rule panel's picture, food object and text for the current mode; the other mode's
    /// food object is hidden.
    /// </summary>
    void ShowRule()
    {
        if(MainController.isModeGohan)
        {
            RuleImg.GetComponent<Image>().sprite = RuleImg_Gohan;
            RuleFood_Gohan.SetActive(true);
            RuleFood_Pan.SetActive(false);
            RuleText.GetComponent<Image>().sprite = RuleText_Gohan;
        }
        else
        {
            RuleImg.GetComponent<Image>().sprite = RuleImg_Pan;
            RuleFood_Gohan.SetActive(false);
            RuleFood_Pan.SetActive(true);
            RuleText.GetComponent<Image>().sprite = RuleText_Pan;
        }
    }

    /// <summary>
    /// In gohan mode PutAreaCheck refuses drops inside this rectangle. CaptureArea gives the size
    /// and offset of the region captureScreen saves.
    /// </summary>
    public GameObject FaceArea;
    public GameObject CaptureArea;

    /// <summary>
    /// Its alpha, set by CheckButtleOK, signals whether SelectOK will accept the current number of
    /// items.
    /// </summary>
    public GameObject OKButton;

    /// <summary>
    /// Called from the rule screen to begin editing. It sets the mode's background and character,
    /// replaces putObjects with an empty list, fills the palette, swaps the canvases and enables
    /// input. The final CheckButtleOK dims the OK button, because zero items is outside 5..10.
    /// </summary>
    public void StartTransform()
    {
        if(SoundManager!=null)
        {
            SoundManager.GetComponent<SoundManager>().PlaySE(1);
        }

        if(MainController.isModeGohan)
        {
            BackImg.GetComponent<Image>().sprite = Back_Gohan;
            CharaImg.GetComponent<Image>().sprite = Chara_Gohan;
        }
        else
        {
            BackImg.GetComponent<Image>().sprite = Back_Pan;
            CharaImg.GetComponent<Image>().sprite = Chara_Pan;
        }

        // Any earlier placements are forgotten here, so LoadFlameItems shows all five slots.
        putObjects = new List<GameObject>();

        LoadFlameItems();

        CanvasRule.SetActive(false);
        CanvasTransform.SetActive(true);

        isStart = true;

        CheckButtleOK();
    }

    /// <summary>
    /// Prunes destroyed entries, then shows the OK button fully opaque only for 5 to 10 placed
    /// items, the same bounds SelectOK checks. For example, 4 or 11 items give alpha 100/255 and 5
    /// gives 1.
    /// </summary>
    void CheckButtleOK()
    {
        // Destroyed objects compare equal to null and are removed so the count covers only
        // existing items.
        for (int i = 0; i < putObjects.Count; i++)
        {
            if(putObjects[i]==null)
            {
                putObjects.Remove(putObjects[i]);
            }
        }

        if(4<putObjects.Count  && putObjects.Count<11)
        {
            OKButton.GetComponent<Image>().color = new Color(1,1,1,1);
        }
        else
        {
            OKButton.GetComponent<Image>().color = new Color(1,1,1,100/255f);
        }
    }

    /// <summary>
    /// Has two states. When not dragging, it looks for a click on a placed item to pick up again.
    /// When dragging, the object follows the pointer until release, and release decides whether it
    /// stays.
    /// </summary>
    void Update()
    {
        if(!isStart)
        {
            return;
        }
        //ドラッグ
        if (isMoving)
        {
            // The z component of the world point is dropped; the object moves in the x/y plane
            // only.
            Vector2 movepos = new Vector2(mainCamera.ScreenToWorldPoint(Input.mousePosition).x, mainCamera.ScreenToWorldPoint(Input.mousePosition).y);

            if (Input.GetMouseButtonUp(0))
            {
                isMoving = false;
                // A drop outside the allowed area destroys the object, drops its id from
                // putObjects and shows its palette slot again if the id is in the current window.
                // For example, with current_Position 3, id 5 matches 3 + 2 and ItemC reappears. An
                // id outside the window gets no slot now; LoadFlameItems shows it after scrolling,
                // because the id is no longer in putObjects.
                if (!PutAreaCheck(movepos))
                {
                    int item_id = moveObj.GetComponent<MovingObject>().item_id;
                    Destroy(moveObj);
                    // Removes the list entry carrying the dropped object's id.
                    for (int k = 0; k < putObjects.Count; k++)
                    {
                        if (putObjects[k].GetComponent<MovingObject>().item_id == item_id
                            ||putObjects[k]==null)
                        {
                            putObjects.Remove(putObjects[k]);
                        }
                    }
                    if (current_Moving_type == current_Position )
                    {
                        ItemA.SetActive(true);
                    }
                    else if (current_Moving_type == current_Position + 1)
                    {
                        ItemB.SetActive(true);
                    }
                    else if (current_Moving_type == current_Position + 2)
                    {
                        ItemC.SetActive(true);
                    }
                    else if (current_Moving_type == current_Position + 3)
                    {
                        ItemD.SetActive(true);
                    }
                    else if (current_Moving_type == current_Position + 4)
                    {
                        ItemE.SetActive(true);
                    }

                }
                else
                {

                    // Sound effect 28 marks an accepted drop.
                    if(SoundManager!=null)
                    {
                        SoundManager.GetComponent<SoundManager>().PlaySE(28);
                    }
                 for (int k = 0; k < putObjects.Count; k++)
                    {
                        if (putObjects[k]==null)
                        {
                            putObjects.Remove(putObjects[k]);
                        }
                    }
           
                    // An item picked up from the canvas is already in putObjects, so the object is
                    // added only when its id is missing; moving a placed item keeps its single
                    // entry.
                    bool dup = false;
                    int item_id = moveObj.GetComponent<MovingObject>().item_id;
                    for (int k = 0; k < putObjects.Count; k++)
                    {
                        if (putObjects[k].GetComponent<MovingObject>().item_id == item_id)
                        {
                            dup = true;
                        }
                    }
                    if (!dup)
                    {
                        putObjects.Add(moveObj);
                    }
                }
                // Runs after both outcomes so the OK button follows the new count.
                CheckButtleOK();
            }
            else if (Input.GetMouseButton(0)&& moveObj != null)
            {
                moveObj.transform.position = movepos;
            }
        }
        else
        {
            // Null unless the button went down this frame over a 2D collider.
            GameObject go = getClickObject();
            if (go != null)
            {
                // Only objects tagged "MoveObj" can be picked up again. Their id goes into
                // current_Moving_type so that a rejected drop later reopens the right palette
                // slot.
                if (go.tag == "MoveObj")
                {
                    Debug.Log("タップ!");
                    moveObj = go;
                    current_Moving_type = moveObj.GetComponent<MovingObject>().item_id;
                    isMoving = true;
                }
            }
        }
    }

    /// <summary>
    /// Accepts a drop only when the world point lies in x from -2.8 to 2.8 and y from -2.8 to 2.
    /// For example, (0, 2.5) is rejected. In gohan mode it also rejects a drop when moveObj's local
    /// position is strictly inside FaceArea's rectangle; that test uses moveObj itself, not v.
    /// </summary>
    bool PutAreaCheck(Vector2 v)
    {
        if (v.y > 2f || v.y < -2.8f || v.x < -2.8f || v.x > 2.8f)
        {
            return false;
        }

        if(MainController.isModeGohan)
        {
            // Rectangle edges are local position plus or minus half of sizeDelta, truncated to
            // int. For example, FaceArea at (0, 100) with size (200, 150) gives left -100, right
            // 100, bottom 25 and top 175, so an item at (50, 80) is refused.
            int left = (int)FaceArea.GetComponent<RectTransform>().localPosition.x - (int)FaceArea.GetComponent<RectTransform>().sizeDelta.x / 2;
            int right = (int)FaceArea.GetComponent<RectTransform>().localPosition.x + (int)FaceArea.GetComponent<RectTransform>().sizeDelta.x / 2;
            int bottom = (int)FaceArea.GetComponent<RectTransform>().localPosition.y - (int)FaceArea.GetComponent<RectTransform>().sizeDelta.y / 2;
            int top = (int)FaceArea.GetComponent<RectTransform>().localPosition.y + (int)FaceArea.GetComponent<RectTransform>().sizeDelta.y / 2;
            if (moveObj.GetComponent<RectTransform>().localPosition.x > left && moveObj.GetComponent<RectTransform>().localPosition.x < right)
            {
                if (moveObj.GetComponent<RectTransform>().localPosition.y > bottom && moveObj.GetComponent<RectTransform>().localPosition.y < top)
                {
                    return false;
                }
            }
        }        

        return true;
    }

    //クリックしたGameObjectを取得します。
    GameObject getClickObject()
    {
        GameObject result = null;
        if (Input.GetMouseButtonDown(0))
        {
            // The pointer position is converted with Camera.main, and OverlapPoint returns one
            // collider at that point.
            Vector2 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);
            if (collition2d)
            {
                result = collition2d.transform.gameObject;
            }
        }
        return result;
    }

    /// <summary>
    /// The caller must set current_Moving_type first. The matching palette slot is hidden and a
    /// clone of movePrefab is created under the editing canvas with that item's sprite and id.
    /// Setting isMoving hands the clone to Update, which drags it while the button is held.
    /// </summary>
    void MoveItem()
    {
        Debug.Log("アイテムタップ");
        isMoving = true;
        if(current_Moving_type==current_Position)
        {
            ItemA.SetActive(false);
        }
        else if(current_Moving_type==current_Position+1)
        {
            ItemB.SetActive(false);
        }
        else if(current_Moving_type==current_Position+2)
        {
            ItemC.SetActive(false);
        }
        else if(current_Moving_type==current_Position+3)
        {
            ItemD.SetActive(false);
        }
        else if(current_Moving_type==current_Position+4)
        {
            ItemE.SetActive(false);
        }

        moveObj = Instantiate(movePrefab);
        // Reparenting this way keeps the world transform, so the local scale is reset to 1 to
        // match the canvas.
        moveObj.transform.parent = CanvasTransform.transform;
        moveObj.transform.localScale = new Vector3(1,1,1);
        moveObj.SetActive(true);

        if(MainController.isModeGohan)
        {
            moveObj.GetComponent<Image>().preserveAspect = true;
            moveObj.GetComponent<Image>().sprite = gohan_items[current_Moving_type];
            moveObj.GetComponent<MovingObject>().item_id = current_Moving_type;

        }
        else
        {
            moveObj.GetComponent<Image>().preserveAspect = true;
            moveObj.GetComponent<Image>().sprite = pan_items[current_Moving_type];
            moveObj.GetComponent<MovingObject>().item_id = current_Moving_type;
        }
        // Sizes the Image to the sprite's pixel size; preserveAspect was set above.
        moveObj.GetComponent<Image>().SetNativeSize();
    }


    /// <summary>
    /// Picks up the item in slot A, id current_Position. This needs fewer than 11 placed items, no
    /// drag in progress and an unlocked slot. A locked slot has red 0.2353 from LoadFlameItems and
    /// fails the test. With 10 already placed, one more can still be taken, giving 11, which dims
    /// the OK button.
    /// </summary>
    public void TapItem_A()
    {   
        if(!isStart)
        {
            return;
        }

        if (putObjects.Count < 11 && !isMoving)
        {
            if(ItemA.GetComponent<Image>().color.r==1)
            {
                current_Moving_type = current_Position;
                MoveItem();
            }
        }
    }

    /// <summary>
    /// Same rules as TapItem_A for the second slot, id current_Position + 1.
    /// </summary>
    public void TapItem_B()
    {
        if(!isStart)
        {
            return;
        }

        if (putObjects.Count < 11 && !isMoving)
        {
            if(ItemB.GetComponent<Image>().color.r==1)
            {
                current_Moving_type = current_Position + 1;
                MoveItem();
            }
        }
    }

    public void TapItem_C() 
    {
        if(!isStart)
        {
            return;
        }

        if (putObjects.Count < 11 && !isMoving)
        {
            if(ItemC.GetComponent<Image>().color.r==1)
            {
                current_Moving_type = current_Position + 2;
                MoveItem();
            }
        }
    }

    public void TapItem_D()
    {
        if(!isStart)
        {
            return;
        }

        if (putObjects.Count < 11 && !isMoving)
        {
            if(ItemD.GetComponent<Image>().color.r==1)
            {
                current_Moving_type = current_Position + 3;
                MoveItem();
            }
        }
    }

    /// <summary>
    /// With current_Position at its maximum of 15, this slot holds id 19, the highest id the
    /// palette reaches.
    /// </summary>
    public void TapItem_E()
    {
        if(!isStart)
        {
            return;
        }

        if (putObjects.Count < 11 && !isMoving)
        {
            if(ItemE.GetComponent<Image>().color.r==1)
            {
                current_Moving_type = current_Position + 4;
                MoveItem();
            }
        }
    }

    /// <summary>
    /// Moves the window one item left. At 0 it stays at 0 but still plays the sound and reloads the
    /// palette.
    /// </summary>
    public void SelectLeft()
    {
        if(!isStart)
        {
            return;
        }

        if(!isLoading)
        {
            if(SoundManager!=null)
            {
                SoundManager.GetComponent<SoundManager>().PlaySE(1);
            }
            isLoading = true;
            current_Position -= 1;
            if(current_Position<0)
            {
                current_Position=0;
            }

            LoadFlameItems();
        }
    }

    /// <summary>
    /// The limit of 15 keeps slot E at index 19 or below.
    /// </summary>
    public void SelectRight()
    {
        if(!isStart)
        {
            return;
        }

        if(!isLoading)
        {
            if(SoundManager!=null)
            {
                SoundManager.GetComponent<SoundManager>().PlaySE(1);
            }
            isLoading = true;
            current_Position +=1;
            if(current_Position>15)
            {
                current_Position=15;
            }

            LoadFlameItems();
        }
    }

    /// <summary>
    /// Works only with 5 to 10 placed items. The result is stored in MainController.ending_type
    /// before the capture starts. BackImg and the OK button are hidden first, so they are not in
    /// the frame the capture reads. The per-mode counter is increased and saved before its value
    /// names the file; for example, a third gohan save writes "customize_g_3.png".
    /// </summary>
    public void SelectOK()
    {
        if(!isStart)
        {
            return;
        }

        if(4<putObjects.Count  && putObjects.Count<11)
        {
            MainController.ending_type = CheckResult();

            if(SoundManager!=null)
            {
                SoundManager.GetComponent<SoundManager>().PlaySE(1);
            }
        
            BackImg.SetActive(false);
            OKButton.SetActive(false);
            if(MainController.isModeGohan)
            {
                int custom_g = PlayerPrefs.GetInt("CUSTOM_G", 0);
                custom_g++;
                PlayerPrefs.SetInt("CUSTOM_G",custom_g);
                StartCoroutine(captureScreen("customize_g_"+custom_g+".png"));
            }
            else
            {
                int custom_p = PlayerPrefs.GetInt("CUSTOM_P", 0);
                custom_p++;
                PlayerPrefs.SetInt("CUSTOM_P",custom_p);
                StartCoroutine(captureScreen("customize_p_"+custom_p+".png"));
            }
        }
    }

    /// <summary>
    /// Win is tested before lose, and any other case is a draw. The return values are 1 for win, 3
    /// for lose and 2 for draw. Each outcome sets its per-mode flag to 1 and the matching _NEW key
    /// to 0.
    /// </summary>
    int CheckResult()
    {
        if(isWin())
        {
            Debug.Log("勝ち！");
            if(MainController.isModeGohan)
            {
                PlayerPrefs.SetInt("WIN_G", 1);
                PlayerPrefs.SetInt("WIN_G_NEW", 0);
            }
            else
            {
                PlayerPrefs.SetInt("WIN_P", 1);
                PlayerPrefs.SetInt("WIN_P_NEW", 0);
            }

            return 1;
         }
        
        if(isLose())
        {
            Debug.Log("負け");
            if(MainController.isModeGohan)
            {
                PlayerPrefs.SetInt("LOSE_G", 1);
                PlayerPrefs.SetInt("LOSE_G_NEW", 0);
            }
            else
            {
                PlayerPrefs.SetInt("LOSE_P", 1);
                PlayerPrefs.SetInt("LOSE_P_NEW", 0);
            }
            return 3;
        }


        Debug.Log("引き分け");
        if(MainController.isModeGohan)
        {
            PlayerPrefs.SetInt("DRAW_G", 1);
            PlayerPrefs.SetInt("DRAW_G_NEW", 0);
        }
        else
        {
            PlayerPrefs.SetInt("DRAW_P", 1);
            PlayerPrefs.SetInt("DRAW_P_NEW", 0);
        }
        return 2;
    }

    /// <summary>
    /// Needs exactly 10 placed items, and every id below must be among them. Ids in putObjects are
    /// distinct, so this means the placement is exactly this set: the ids whose remainder mod 4 is
    /// 2 or 3, which LoadFlameItems numbers as items 3 and 4 of each stage.
    /// </summary>
    bool isWin()
    {
        if(putObjects.Count != 10)
        {
            return false;
        }

        int[] chara_placeObjs={ 2,3,6,7,10,11,14,15,18,19};

        for (int i=0;i<chara_placeObjs.Length;i++)
        {
            if(!checkHaveItem(chara_placeObjs[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Needs exactly 5 placed items, and more than 4 of them must come from this set (ids with
    /// remainder 0 or 1 mod 4), so all 5 must. For example, {0, 1, 4, 5, 8} gives counter 5 and a
    /// loss, while {0, 1, 4, 5, 2} gives 4 and falls through to a draw.
    /// </summary>
    bool isLose()
    {
        if(putObjects.Count!=5)
        {
            return false;
        }
        int[] chara_placeObjs={ 0, 1, 4, 5, 8, 9,12,13,16,17};

        int counter = 0;
        
        for(int i= 0;  i<chara_placeObjs.Length;i++)
        {
            if(checkHaveItem(chara_placeObjs[i]))
            {
                counter++;
            }
        }
        if(counter > 4)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear scan by item_id; returns false on an empty list.
    /// </summary>
    bool checkHaveItem(int itemid)
    {
        for(int i=0;i<putObjects.Count;i++)
        {
            if(putObjects[i].GetComponent<MovingObject>().item_id==itemid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Groups ids in fours: 0–3 give 1, 4–7 give 2, 8–11 give 3 and 12–15 give 4. Every other
    /// value, including the palette's ids 16–19, gives 5.
    /// </summary>
    int getStageNumber(int position)
    {
        if(0<=position && position<=3 )
        {
            return 1;
        }
        else if( 4<=position && position<=7 )
        {
            return 2;
        }
        else if( 8<=position && position<=11 )
        {
            return 3;
        }
        else if( 12<=position && position<=15 )
        {
            return 4;
        }

        return 5;
    }

    /// <summary>
    /// Fills the five slots from the mode's sprite array starting at current_Position and colours
    /// each slot by its PlayerPrefs unlock flag. It then shows all slots and hides those whose id
    /// is already placed. It is called after every change of current_Position and when editing
    /// starts.
    /// </summary>
    void LoadFlameItems()
    {

        if(MainController.isModeGohan)
        {
            ItemA.GetComponent<Image>().sprite = gohan_items[current_Position];
            ItemB.GetComponent<Image>().sprite = gohan_items[current_Position+1];
            ItemC.GetComponent<Image>().sprite = gohan_items[current_Position+2];
            ItemD.GetComponent<Image>().sprite = gohan_items[current_Position+3];
            ItemE.GetComponent<Image>().sprite = gohan_items[current_Position+4];

        }
        else
        {
            ItemA.GetComponent<Image>().sprite = pan_items[current_Position];
            ItemB.GetComponent<Image>().sprite = pan_items[current_Position+1];
            ItemC.GetComponent<Image>().sprite = pan_items[current_Position+2];
            ItemD.GetComponent<Image>().sprite = pan_items[current_Position+3];
            ItemE.GetComponent<Image>().sprite = pan_items[current_Position+4];
        }


        for(int i=current_Position;i<current_Position+5;i++)
        {
            int stegenum = getStageNumber(i);
            // Gives the item's 1-based number within its stage. For example, i = 9 is stage 3 and
            // item 9 − 8 + 1 = 2, read from key "G03_Item_2" in gohan mode. i = 17 is stage 5 and
            // item 2.
            int itemnum = i - (stegenum-1)*4 + 1;
            if(MainController.isModeGohan)
            {
                // A stored value above 0 gives full colour; otherwise the slot gets the dark tint
                // with red 0.2353 that the TapItem handlers refuse.
                if(PlayerPrefs.GetInt("G0"+stegenum+"_Item_"+itemnum,0)>0)
                {
                    if(i==current_Position)
                    {
                        ItemA.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+1)
                    {
                        ItemB.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+2)
                    {
                        ItemC.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+3)
                    {
                        ItemD.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+4)
                    {
                        ItemE.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                }
                else
                {
                    if(i==current_Position)
                    {
                        ItemA.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+1)
                    {
                        ItemB.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+2)
                    {
                        ItemC.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+3)
                    {
                        ItemD.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+4)
                    {
                        ItemE.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                }
            }
            else
            {
                 if(PlayerPrefs.GetInt("P0"+stegenum+"_Item_"+itemnum,0)>0)
                {
                    if(i==current_Position)
                    {
                        ItemA.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+1)
                    {
                        ItemB.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+2)
                    {
                        ItemC.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+3)
                    {
                        ItemD.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                    else if(i==current_Position+4)
                    {
                        ItemE.GetComponent<Image>().color = new Color(1,1,1,1);
                    }
                }
                else
                {
                    if(i==current_Position)
                    {
                        ItemA.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+1)
                    {
                        ItemB.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+2)
                    {
                        ItemC.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+3)
                    {
                        ItemD.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                    else if(i==current_Position+4)
                    {
                        ItemE.GetComponent<Image>().color = new Color(.2353f,.2353f,.2353f,1);
                    }
                }
            }
        }

        // Every slot is shown again first, so a slot hidden for a different id before scrolling
        // reappears unless its new id is placed.
        ItemA.SetActive(true);
        ItemB.SetActive(true);
        ItemC.SetActive(true);
        ItemD.SetActive(true);
        ItemE.SetActive(true);

        for (int k = 0; k < putObjects.Count; k++)
        {
            if(putObjects[k]==null)
            {
                putObjects.Remove(putObjects[k]);
            }
        }

        for(int i=0;i<putObjects.Count;i++)
        {
            if(putObjects[i]!=null)
            {
                if(putObjects[i].GetComponent<MovingObject>().item_id==current_Position)
                {
                    ItemA.SetActive(false);
                }
                else if(putObjects[i].GetComponent<MovingObject>().item_id==current_Position+1)
                {
                    ItemB.SetActive(false);
                }
                else if(putObjects[i].GetComponent<MovingObject>().item_id==current_Position+2)
                {
                    ItemC.SetActive(false);
                }
                else if(putObjects[i].GetComponent<MovingObject>().item_id==current_Position+3)
                {
                    ItemD.SetActive(false);
                }
                else if(putObjects[i].GetComponent<MovingObject>().item_id==current_Position+4)
                {
                    ItemE.SetActive(false);
                }
            }
        }
        isLoading = false;
    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels copies the finished frame. If the screen is
    /// narrower than CaptureArea, the region is a Screen.width square; otherwise it is
    /// CaptureArea's size.
    /// </summary>
    private IEnumerator captureScreen(string filename)
    {
        yield return new WaitForEndOfFrame();
        int cap_width;
        int cap_height;
        if(Screen.width < (int)CaptureArea.GetComponent<RectTransform>().sizeDelta.x)
        {
            cap_width = Screen.width;
            cap_height = Screen.width;
        }
        else
        {
            cap_width = (int)CaptureArea.GetComponent<RectTransform>().sizeDelta.x;
            cap_height = (int)CaptureArea.GetComponent<RectTransform>().sizeDelta.y;
        }
        Texture2D captureTex = new Texture2D(cap_width, cap_height, TextureFormat.RGBA32, false);
        // The region is centred on the screen and shifted by CaptureArea's local position, treated
        // as pixels. For example, on a 1080×1920 screen with an 800×800 area at local (0, 100),
        // the origin is (540 − 400, 960 − 400 + 100) = (140, 660).
        captureTex.ReadPixels(new Rect(Screen.width/2-cap_width/2 + CaptureArea.GetComponent<RectTransform>().localPosition.x , Screen.height/2-cap_height/2 + CaptureArea.GetComponent<RectTransform>().localPosition.y , cap_width, cap_height), 0, 0);
        captureTex.Apply();

        Debug.Log("p x:"+CaptureArea.GetComponent<RectTransform>().position.x);
        Debug.Log("lp x:"+CaptureArea.GetComponent<RectTransform>().localPosition.x);
        Debug.Log("2 p x:"+CaptureArea.GetComponent<RectTransform>().sizeDelta.x);
        Debug.Log("2 lp x:"+CaptureArea.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log("3 lp x:"+Screen.width);
        Debug.Log("3 lp x:"+Screen.height);

        byte[] pngData = captureTex.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture is no longer needed.
        Destroy(captureTex);
        // Saved under Application.persistentDataPath; an existing file with the same name is
        // overwritten by WriteAllBytes.
        string filePath = Path.Combine(Application.persistentDataPath, filename);
        File.WriteAllBytes(filePath, pngData);
        Debug.Log("captured : "+filePath);

        CaptureFinish();
    }

    /// <summary>
    /// Restores the background hidden for the capture, swaps to the image canvas and loads
    /// EndingScene, which reads the ending_type set in SelectOK.
    /// </summary>
    void CaptureFinish()
    {
        BackImg.SetActive(true);
        CanvasTransform.SetActive(false);
        CanvasShowImg.SetActive(true);
        SceneManager.LoadScene("EndingScene");
    }
}
