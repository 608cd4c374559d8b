/*
 * Shows a paged grid of magic-tree icons and lets the player pick one to display in a detail case.
 * Initialize loads the magic-tree list once, lays out the current page with AlignMagicTreeIcon and
 * then refreshes lock covers with SetCover. Paging and TabOpen re-run the layout, which clears
 * btns and strips every icon and cover, so SetCover has to run again afterwards. Selection always
 * goes through SelectMagic, which looks the button up in btns, moves the single shared indicator
 * onto it and passes the item to the case controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicTree_illtab : MonoBehaviour {
    /// <summary>
    /// Maps item iid to its slot GameObject, for the current page only; it is rebuilt on every
    /// layout.
    /// </summary>
    private Dictionary<int, GameObject> btns = new Dictionary<int, GameObject>();
	public MagicTreeUICallbacks parentCallbacks;

    public GameObject btnsRoot;
    public GameObject firstSelected;
    public CaseController currentSelectedMagictree_;
    private GameObject selectedIndicator;
    public GameObject SelectedIndicatingPrefab;
    public GameObject magicEff_prefab;
    public GameObject iconCoverPrefab;

    public UIButton btn_NextLine;
    public UIButton btn_PrevLine;

    private int nLineIdx = 0;
    /// <summary>
    /// Number of lines visible at once; both paging bounds and MoveToLine's offset use it.
    /// </summary>
    private int DEFAULTLINE = 5;
    private int nMaxLineNum = 0;

    private Dictionary<int, InvItemExt> magicTrees = null;

    private bool initFlag = false;

    /// <summary>
    /// Creates the indicator lazily on first use and then only reparents it, so there is at most
    /// one per tab.
    /// </summary>
    private void SetIndicator(GameObject go) {
        if (selectedIndicator == null) {
            selectedIndicator = (GameObject)Instantiate(SelectedIndicatingPrefab);
            if (AndroidDevice.IsPad) {
                selectedIndicator.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            }
        }
        selectedIndicator.transform.parent = go.transform;
        selectedIndicator.transform.localPosition = Vector3.zero;
    }

    private void Initialize() {
        if (!initFlag) {
            btn_NextLine.AddValueChangedDelegate(OnClick_NextLine);
            btn_PrevLine.AddValueChangedDelegate(OnClick_PrevLine);
            magicTrees = InvenInterface.GetMagicTreeListExt();
            // Rounds up, e.g. 32 trees gives 6 full lines plus 1, so 7 lines.
            nMaxLineNum = magicTrees.Count / 5;
            if ((magicTrees.Count % 5) > 0) {
                nMaxLineNum++;
            }
            AlignMagicTreeIcon(nLineIdx);
            initFlag = true;
        }
        // Runs on every call, so covers track trees opened since the last layout.
        SetCover();
    }

    private void SetCover() {
        foreach (KeyValuePair<int, GameObject> item in btns) {
            bool isOpened = MagicsInventory.instance.IsOpened(item.Key);
            if (isOpened == false) {
                Transform coverTrans = item.Value.transform.FindChild("cover");
                if (coverTrans == null) {
                    GameObject iconCover = (GameObject)Instantiate(iconCoverPrefab);
                    iconCover.transform.parent = item.Value.transform;
                    iconCover.transform.localPosition = Vector3.zero;
                    iconCover.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                    iconCover.name = "cover";
                }
            } else {
                Transform coverTrans = item.Value.transform.FindChild("cover");
                if (coverTrans != null) {
                    // DestroyImmediate rather than Destroy, so a later FindChild("cover") in the
                    // same frame no longer finds it.
                    DestroyImmediate(coverTrans.gameObject);
                }
            }
        }
    }

    private void Click_MagicIcon(IUIObject obj) {
        int iid = (int)((UIButton)obj).Data;
        SelectMagic(iid);
    }

    private void SelectMagic(int iid) {
        GameObject go = btns[iid];
        SetIndicator(go);

        GeneralItem item = MarketDataInterface.GetGeneralItem(iid);
        InvItem mytinvItem = MagicsInventory.instance.GetInvItem(iid);
        // Marks the item as a magic-space item and copies the player's own budget before the case
        // shows it.
        item.space = InvSpace.Magic;
        item.budget = mytinvItem.budget;

        currentSelectedMagictree_.SetItem(item);
		currentSelectedMagictree_.SetDelegate_plant(parentCallbacks.Click_MagicPlant);
    }

    // after opened and selected, trigger the effect
    public void TabOpen(int iid, bool effflag) {
        // Moving the line first matters: on the first call magicTrees is still null, so MoveToLine
        // only sets nLineIdx, and Initialize then lays out that line.
        if (iid != 0 && btns.ContainsKey(iid) == false) {
            Debug.Log("The magic tree is in another page");
            MoveToLine(iid);
        }

        Initialize();

        UIButton btnItem = null;
        // An iid of 0 means no tree was requested, so the first slot's tree is shown instead.
        if (iid == 0) {
            btnItem = firstSelected.transform.GetComponent<UIButton>();
            iid = (int)btnItem.Data;
        }
        SelectMagic(iid);

        // trigger the effect
        if (effflag == true) {
            GameObject go = (GameObject)Instantiate(magicEff_prefab);
            go.transform.position = currentSelectedMagictree_.gameObject.transform
                .position;
            // The burst effect removes itself after 1.3 seconds.
            Destroy(go, 1.3f);
            currentSelectedMagictree_.Trigger_BudgetScaler();
            SoundPoolManager.instance.SoundOneShot("UI_Mix_GetMagicTree");
        }
    }

    private void AlignMagicTreeIcon(int lineIdx) {
        btns.Clear();
        {
            // setup the magic icon pool
            Transform r_btn;
            UIButton btn;
            if (magicTrees == null)
                return;
            if (magicTrees.Count == 0)
                return;

            int btnInv;
            // Always walks the first 25 children of btnsRoot, so it needs at least that many
            // slots.
            for (int i = 0; i < 25; ++i) {
				r_btn = btnsRoot.transform.GetChild(i);
				btn = r_btn.gameObject.GetComponent<UIButton>();
                btnInv = int.Parse(r_btn.name) + lineIdx * 10;

				// Resetting Data and the delegate keeps an empty slot from reporting a tree left
				// over from the previous page.
				btn.Data = 0;
                btn.RemoveValueChangedDelegate(Click_MagicIcon);

				Transform icon_trans =  r_btn.transform.FindChild("icon");
                if(icon_trans != null) {
                    DestroyImmediate(icon_trans.gameObject);
                }

                Transform cover_trans = r_btn.transform.FindChild("cover");
                if (cover_trans != null) {
                    DestroyImmediate(cover_trans.gameObject);
                }

                if (magicTrees.ContainsKey(btnInv)) {
                    InvItemExt invItem = magicTrees[btnInv];
                    btn.Data = invItem.iid;
                    // Disabled trees still get an icon and a btns entry but stay unclickable.
                    if (invItem.IsEnabled) {
                        btn.SetValueChangedDelegate(Click_MagicIcon);
                    } 

                    UIImageLabel iconLabel = IconPool.instance.GetIcon_MagicTree(invItem.iid);
                    if (iconLabel != null) {
                        if (AndroidDevice.IsPad) {
                            iconLabel.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                        } else {
                            iconLabel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                        }

                        iconLabel.name = "icon";
                        iconLabel.transform.parent = r_btn.gameObject.transform;
                        iconLabel.transform.localPosition = Vector3.zero;
                    }

                    btns.Add(invItem.iid, r_btn.gameObject);
				}
			}
		}
    }

    private void MoveToLine(int iid) {
        // Takes the tree's MarketSorting value, divides by 10 and subtracts 5, clamped at 0. For
        // example, sorting 73 gives 7 - 5 = 2.
        nLineIdx = (int.Parse(MarketDataInterface.GetGeneralItem(iid).database("MarketSorting")) / 10) - DEFAULTLINE;
        if (nLineIdx < 0) {
            nLineIdx = 0;
        }
        AlignMagicTreeIcon(nLineIdx);
    }

    private void OnClick_NextLine(IUIObject obj) {
        Debug.Log("Illustrated book - nextPage");
        // Allows moving only while a further line exists past the 5 visible ones, e.g. with 7
        // lines nLineIdx stops at 2.
        if (DEFAULTLINE + nLineIdx < nMaxLineNum) {
            nLineIdx++;
            AlignMagicTreeIcon(nLineIdx);
            SetCover();

            // After paging, the selection jumps to whatever tree now sits in the first slot.
            UIButton btnItem = firstSelected.transform.GetComponent<UIButton>();
            SelectMagic((int)(btnItem.Data));
        }
    }

    private void OnClick_PrevLine(IUIObject obj) {
        Debug.Log("Illustrated book - prevPage");
        if (nLineIdx > 0) {
            nLineIdx--;
            AlignMagicTreeIcon(nLineIdx);
            SetCover();

            UIButton btnItem = firstSelected.transform.GetComponent<UIButton>();
            SelectMagic((int)(btnItem.Data));
        }
    }
}
