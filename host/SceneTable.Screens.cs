/*
 * Builds the Result, Transform, Ending and Menu scenes by hand. Each one makes a camera and a
 * canvas, adds its manager script, and wires the fields whose parent or position matters. Kit.Fill
 * then fills the remaining empty fields. Fill skips fields that already hold a value, so anything
 * assigned before the Fill call is kept. The Menu scene then reparents frame pieces with Kit.Under
 * once Fill has created them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GohanPanHost
{
    /// <summary>The result, boss transform, ending and collection screens.</summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// A UI child with an Image, placed at the parent's origin with unit scale.
        /// </summary>
        static GameObject Child(GameObject parent, string name) => Kit.Ui(name, parent.transform);

        static void Result()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            var m = Kit.Script<ResultManager>("ResultManager");
            Kit.Fill(m, Maker(canvas, new[] { "ScoreText", "BestScoreText" }, null, "BackImage", "GameOverFace", "CL_Image02"));
        }

        static void Transform()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            var m = Kit.Script<TransformManager>("TransformManager");
            m.mainCamera = Camera.main;
            m.CanvasRule = Kit.Ui("CanvasRule", canvas, typeof(RectTransform));
            m.CanvasTransform = Kit.Ui("CanvasTransform", canvas, typeof(RectTransform));
            // Set through reflection by name, so each of these four must be a public field of
            // TransformManager; each becomes a child of CanvasRule.
            foreach (string rule in new[] { "RuleImg", "RuleFood_Gohan", "RuleFood_Pan", "RuleText" })
                typeof(TransformManager).GetField(rule).SetValue(m, Child(m.CanvasRule, rule));
            string[] items = { "ItemA", "ItemB", "ItemC", "ItemD", "ItemE" };
            for (int i = 0; i < items.Length; i++)
            {
                GameObject slot = Child(m.CanvasTransform, items[i]);
                // Slots sit 200 canvas pixels apart, all at y −750: ItemA at x −400, ItemC at 0
                // and ItemE at 400.
                slot.transform.localPosition = new Vector3(-400 + 200 * i, -750, 0);
                // The pointer handler is bound by name from the slot name's fifth character:
                // "ItemA"[4] is 'A', which gives TapItem_A, so each letter needs a matching method
                // on TransformManager.
                typeof(TransformManager).GetField(items[i]).SetValue(m, slot);
                // A press on a slot picks up its item.
                Kit.OnPointer(slot, EventTriggerType.PointerDown, (Action)Delegate.CreateDelegate(typeof(Action), m, "TapItem_" + items[i][4]));
            }
            m.BackImg = Child(m.CanvasTransform, "BackImg");
            m.CharaImg = Child(m.CanvasTransform, "CharaImg");
            m.OKButton = Child(m.CanvasTransform, "OKButton");
            m.OKButton.transform.localPosition = new Vector3(400, -550, 0);
            // In rice mode items may not be put on the face.
            m.FaceArea = Kit.Ui("FaceArea", m.CanvasTransform.transform, typeof(RectTransform));
            // A 400 by 200 area centred at y 250 spans x −200..200 and y 150..350 in canvas
            // pixels.
            m.FaceArea.transform.localPosition = new Vector3(0, 250, 0);
            ((RectTransform)m.FaceArea.transform).sizeDelta = new Vector2(400, 200);
            m.CaptureArea = Kit.Ui("CaptureArea", m.CanvasTransform.transform, typeof(RectTransform));
            // An 800 by 800 area centred at y 100 spans x −400..400 and y −300..500 in canvas
            // pixels.
            m.CaptureArea.transform.localPosition = new Vector3(0, 100, 0);
            ((RectTransform)m.CaptureArea.transform).sizeDelta = new Vector2(800, 800);
            // The MoveObj tag and the 100 by 100 trigger box are set on the prefab itself.
            m.movePrefab = Engine.Prefab("movePrefab", typeof(RectTransform), typeof(Image), typeof(MovingObject));
            m.movePrefab.tag = "MoveObj";
            Kit.Box<BoxCollider2D>(m.movePrefab, 100, 100, true);
            // The saved picture shows only once the capture is done; no item is dragged at the start.
            m.CanvasShowImg = Kit.Ui("CanvasShowImg", canvas, typeof(RectTransform));
            m.ResultImage = Child(m.CanvasShowImg, "ResultImage");
            m.CanvasShowImg.SetActive(false);
            Func<string, GameObject> make = Maker(canvas, new string[0]);
            // The wrapper returns null for moveObj, so Fill sets nothing for that field, while
            // every other empty object field still gets Maker's object.
            Kit.Fill(m, name => name == "moveObj" ? null : make(name));
        }

        static void Ending()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            // The page image first, so that its FadeController has started when the manager starts.
            GameObject img = Kit.Ui("EndingImg", canvas);
            var fade = img.AddComponent<FadeController>();
            fade.isEnding = true;
            Kit.Fill(fade, null);
            var m = Kit.Script<EndingManager>("EndingManager");
            // Assigned before Fill, so this page with its FadeController is kept instead of being
            // replaced by a Maker object.
            m.EndingImg = img;
            Kit.Fill(m, Maker(canvas, new string[0]));
            // Comes after Fill, which is the step that gives ResultAnim its object in this scene.
            m.ResultAnim.SetActive(false); // the stamp shows on the last page

        }

        static void Menu()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            var m = Kit.Script<MenuManager>("MenuManager");
            GameObject ui = Kit.Ui("CanvasUI", canvas, typeof(RectTransform));
            // These parents are assigned before Fill so that Fill keeps them and the maker below
            // can place children under them.
            m.CanvasUI = ui;
            m.CanvasHint = Kit.Ui("CanvasHint", canvas, typeof(RectTransform));
            m.HintText = Child(m.CanvasHint, "HintText");
            m.Tab_Item = Kit.Ui("Tab_Item", ui.transform, typeof(RectTransform));
            m.Tab_Tyoshoku = Kit.Ui("Tab_Tyoshoku", ui.transform, typeof(RectTransform));
            m.Tab_Henshin = Kit.Ui("Tab_Henshin", ui.transform, typeof(RectTransform));
            m.GohanItems = Kit.Ui("GohanItems", m.Tab_Item.transform, typeof(RectTransform));
            m.PanItems = Kit.Ui("PanItems", m.Tab_Item.transform, typeof(RectTransform));
            m.KakudaiImg = Child(ui, "KakudaiImg");
            m.KakudaiImgContents = Child(m.KakudaiImg, "KakudaiImgContents");
            Kit.Fill(m, name =>
            {
                // Items not yet collected are grey in the scene; the menu lights collected ones.
                if (name.StartsWith("gohan_stageItem") || name.StartsWith("pan_stageItem"))
                {
                    // Items go under GohanItems or PanItems by prefix, so gohan_stageItem01 sits
                    // in GohanItems.
                    GameObject item = Child(name.StartsWith("gohan") ? m.GohanItems : m.PanItems, name);
                    item.GetComponent<Image>().color = Dim;
                    return item;
                }
                // A length of 15 is a bare frame name such as Tyoshoku_Waku01, which goes into
                // Tab_Tyoshoku. Longer names such as Tyoshoku_Waku01_Hatena start under CanvasUI
                // and are moved into their frame below.
                if (name.StartsWith("Tyoshoku_Waku")) return name.Length == 15 ? Child(m.Tab_Tyoshoku, name) : Kit.Ui(name, ui.transform);
                if (name.StartsWith("Henshin_")) return Child(m.Tab_Henshin, name);
                return Kit.Ui(name, ui.transform);
            });
            // A result frame's question mark, hint button and result sit in the frame; so do a
            // transform picture and its button.
            foreach (string w in new[] { "01", "02", "03", "04" })
            {
                // Kit.Under keeps each child's local position numbers and resets its scale to one.
                // Kit.Field fetches the object Fill made for each name.
                string frame = "Tyoshoku_Waku" + w;
                Kit.Under(Kit.Field(m, frame), Kit.Field(m, frame + "_Hatena"), Kit.Field(m, frame + "_Button"), Kit.Field(m, frame + "_Result"));
                Kit.Under(Kit.Field(m, "Henshin_Waku" + w), Kit.Field(m, "Henshin_Img" + w), Kit.Field(m, "Henshin_Button" + w));
            }
        }
    }
}
